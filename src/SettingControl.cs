/*
 * Runs the settings panel for background music mute and vibration, both saved in PlayerPrefs with
 * 1 (on) as the default. Start wires up the toggles and restores a saved "off" by switching the
 * toggle, which fires its listener. It also adds a click sound to buttons under the canvas except
 * those tagged SkillButton. A click on the panel fades it out, and Show fades it in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class SettingControl : MonoBehaviour, IPointerClickHandler {
    private CanvasGroup canvasGroup;
    private Tweener canvasGroupFadeTweener;
    public Toggle backgroundMusicToggle;
    public AudioSource backgroundMusicAudioSource;
    public Toggle vibrateToggle;
    /// <summary>
    /// Static so it can be read without a reference. It stays true until Start applies a saved 0.
    /// </summary>
    public static bool isVibrate = true;
    public Transform canvasT;
    public AudioSource buttonAudioSource;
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

        //toggle
        backgroundMusicToggle.onValueChanged.AddListener((isOn) => {
            if(isOn == true) {
                PlayerPrefs.SetInt("isPlayBackgroundMusic", 1);
                backgroundMusicAudioSource.mute = false;
            }else {
                PlayerPrefs.SetInt("isPlayBackgroundMusic", 0);
                backgroundMusicAudioSource.mute = true;
            }
        });
        // Setting isOn fires onValueChanged only when the value actually changes. If the toggle
        // starts on, this runs the listener above, which mutes the music and saves 0 again. That
        // is why the listener is registered first.
        if(PlayerPrefs.GetInt("isPlayBackgroundMusic", 1) == 0) {
            backgroundMusicToggle.isOn = false;
        }
        vibrateToggle.onValueChanged.AddListener((isOn) => {
            if(isOn == true) {
                PlayerPrefs.SetInt("isVibrate", 1);
                isVibrate = true;
            }else {
                PlayerPrefs.SetInt("isVibrate", 0);
                isVibrate = false;
            }
        });
        if(PlayerPrefs.GetInt("isVibrate", 1) == 0) {
            vibrateToggle.isOn = false;
        }

        //所有按钮点击后展示音效
        foreach(Button button in canvasT.GetComponentsInChildren<Button>()) {
            if(button.tag != "SkillButton") {
                button.onClick.AddListener(() => {
                    buttonAudioSource.Play();
                });
            }
        }
    }
    void Update() {
        
    }
    public void OnPointerClick(PointerEventData eventData) {
        // Handles a click that reaches this panel. The fade-out runs, and raycast blocking is
        // turned off when it ends.
        canvasGroupFadeTweener.PlayBackwards();
    }
    public void Show() {
        canvasGroup.blocksRaycasts = true;
        canvasGroupFadeTweener.PlayForward();
    }
    public void ReplayBackgroundMusic() {//重播背景音乐
        // Play restarts the clip from its beginning. The mute state set by the toggle still
        // applies.
        backgroundMusicAudioSource.Play();
    }
    public void SetBackgroundMusicMute(bool isMute) {//设置背景音乐是否静音
        backgroundMusicAudioSource.mute = isMute;
    }
}
