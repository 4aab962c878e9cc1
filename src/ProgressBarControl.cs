/*
 * A progress bar with a text label, built on BarControl. Init sets the total. ChangeProgress
 * clamps a value to the range 0 to total, prints "value / total" and passes the fraction to
 * ChangeValue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressBarControl : BarControl {
    private Text progressText;
    private int sumProgress;

    protected override void Awake() {
        base.Awake();
        this.progressText = this.transform.Find("ProgressText").GetComponent<Text>();
    }
    void Update() {
    }
    /// <summary>
    /// Must be called before ChangeProgress, which divides by this total.
    /// </summary>
    public void Init(int sumProgress) {//初始化进度条的进度总量
        this.sumProgress = sumProgress;
    }
    public void ChangeProgress(int progress) {//改变进度条的进度
        if(progress < 0) {
            progress = 0;
        }else if(progress > sumProgress) {
            progress = sumProgress;
        }
        progressText.text = progress + " / " + this.sumProgress;
        // For example, progress 30 of 120 shows "30 / 120" and passes 0.25.
        ChangeValue(progress * 1f / this.sumProgress);
    }
}
