/*
 * Turns pointer input over a joystick background into a handle position and a unit direction
 * vector, which other code reads from the public direction field. Pointer down and drag move the
 * handle to the touch point in the background's local space, with drag clamping it to a circle.
 * Pointer up recenters the handle and zeroes direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualJoystickControl : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private RectTransform thisRectT;

    public RectTransform backgroundImageRectT;
    public RectTransform handleImageRectT;

    private float handleRadius;

    [HideInInspector]
    public Vector2 direction = Vector2.zero;

    // Start is called before the first frame update
    void Start()
    {
        thisRectT = GetComponent<RectTransform>();

        // The clamp radius is half the background width, so a background 200 units wide lets the
        // handle move 100 units from its centre.
        handleRadius = backgroundImageRectT.rect.width / 2;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 position = Vector2.zero;
        // Passing a null camera converts points as for a screen-space overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundImageRectT, eventData.position, null, out position);

        // Unlike in OnDrag, the press position is not clamped, so a press near a corner can put
        // the handle beyond the radius.
        handleImageRectT.localPosition = position;
        direction = position.normalized;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 position = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundImageRectT, eventData.position, null, out position);

        float distance = Vector2.Distance(position, Vector2.zero);
        if (distance > handleRadius)
        {
            // Scales the point back onto the circle: with radius 100, a point at (150, 0) becomes
            // (100, 0).
            position = position * (handleRadius / distance);
        }

        handleImageRectT.localPosition = position;
        direction = position.normalized;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        handleImageRectT.localPosition = Vector2.zero;
        direction = Vector2.zero;
    }
}
