/*
 * Tip dialog that fades in on Show and fades back out when its confirm button is pressed, using
 * one reusable 0.5 s fade tween. It catches clicks only from Show until the fade-out ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InputNameTipsControl : MonoBehaviour {
    private CanvasGroup canvasGroup;
    private Tweener canvasGroupFadeTweener;
    public Button confirmButton;

    void Start () {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        canvasGroupFadeTweener = canvasGroup.DOFade(1, 0.5f).SetAutoKill(false).Pause();//1淡入时间
        canvasGroupFadeTweener.OnStepComplete(() => {
            if (canvasGroupFadeTweener.isBackwards) {
                canvasGroup.blocksRaycasts = false;
            }
        });
        confirmButton.onClick.AddListener(() => {
            canvasGroupFadeTweener.PlayBackwards();
        });
    }

    void Update () {
		
	}

    public void Show() {
        canvasGroup.blocksRaycasts = true;
        canvasGroupFadeTweener.PlayForward();
    }
}
