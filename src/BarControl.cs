using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bar whose child FillImage is filled in proportion to the value, e.g. 0.75 fills three quarters.
/// </summary>
public class BarControl : MonoBehaviour {
    private Image fillImage;

    protected virtual void Awake() {
        fillImage = transform.Find("FillImage").GetComponent<Image>();
    }
    public void ChangeValue(float value) {//改变进度条的填充量
        fillImage.fillAmount = value;
    }
}
