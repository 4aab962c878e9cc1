/*
 * Shows a panel offering an extra flash in return for watching a rewarded video ad. Start
 * registers a reward callback with ADControl that calls flashCountDownControl.AddFlash. The get
 * button only asks ADControl to show the ad, so the flash is added only when ADControl invokes
 * that callback. Show and Hide play the shared fade tween forward or backward, and raycast
 * blocking is turned off once the fade-out ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RewardControl : MonoBehaviour {
    private CanvasGroup canvasGroup;
    private Tweener canvasGroupFadeTweener;
    public Button getFlashButton;
    public Button closeButton;
    public ADControl aDControl;
    public FlashCountDownControl flashCountDownControl;
    void Start() {
        //init
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        canvasGroupFadeTweener = canvasGroup.DOFade(1, 0.5f).SetAutoKill(false).Pause();
        canvasGroupFadeTweener.OnStepComplete(() => {
            if(canvasGroupFadeTweener.isBackwards) {
                canvasGroup.blocksRaycasts = false;
            }
        });

        //ad
        aDControl.AddRewardAction(() => {
            flashCountDownControl.AddFlash();
        });

        //button
        getFlashButton.onClick.AddListener(() => {
            aDControl.ShowRewardVideoAd();
            Umeng.Analytics.Event("ClickGetFlash");
        });
        closeButton.onClick.AddListener(() => {
            Hide();
        });
    }

    void Update() {
        
    }
    public void Show() {
        canvasGroup.blocksRaycasts = true;
        canvasGroupFadeTweener.PlayForward();
    }
    public void Hide() {
        canvasGroupFadeTweener.PlayBackwards();
    }
}
