/*
 * Swaps the sprite of the Image on the same GameObject to onSprite or offSprite each time the
 * Toggle's value changes. The sprite changes only on a value change, so the starting image is
 * whatever was assigned beforehand.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleControl : MonoBehaviour
{
    private Image thisImage;
    private Toggle thisToggle;

    public Sprite onSprite;
    public Sprite offSprite;

    void Awake()
    {
        thisImage = GetComponent<Image>();
        thisToggle = GetComponent<Toggle>();

        thisToggle.onValueChanged.AddListener((isOn) =>
        {
            if (isOn)
            {
                thisImage.sprite = onSprite;
            }
            else
            {
                thisImage.sprite = offSprite;
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
