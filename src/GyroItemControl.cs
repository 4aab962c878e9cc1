/*
 * One gyro card in the selection list: shows stat bars, lock state and unlock progress, and
 * handles choosing the gyro to play. A static list and playIndex, shared by all cards, let a play
 * click reset the previously chosen card, so only one card at a time shows as chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GyroItemControl : MonoBehaviour {
    public Image showImage;
    public BarControl attackBarControl;
    public BarControl defenseBarControl;
    public BarControl healthBarControl;
    public Button playButton;
    public GameObject lockImageG;
    public ProgressBarControl unlockProgressBarControl;

    private static List<GyroItemControl> gyroItemControlsList = new List<GyroItemControl>();
    /// <summary>
    /// Index of the chosen card, -1 before any choice.
    /// </summary>
    public static int playIndex = -1;

	void Start () {
		
	}
	
	void Update () {
		
	}

    public static void Init(List<GyroItemControl> gyroItemControlsList) {
        GyroItemControl.gyroItemControlsList = gyroItemControlsList;
    }

    /// <summary>
    /// Stats are read as 0–100 and scaled to bar fractions, so attack 60 gives 0.6. The click
    /// handler only switches the choice when a different card is clicked, but the play event is
    /// sent on every click.
    /// </summary>
    public void Init(int index, GyroBaseControl.Gyro selfGyro, StartGameControl startGameControl, int sumProgress) {
        selfGyro.showSprite = showImage.sprite;
        attackBarControl.ChangeValue(selfGyro.attack / 100f);
        defenseBarControl.ChangeValue(selfGyro.defense / 100f);
        healthBarControl.ChangeValue(selfGyro.health / 100f);

        playButton.onClick.AddListener(() => {
            if (index != playIndex) {
                if(playIndex != -1) {
                    gyroItemControlsList[playIndex].SetPlay(false);
                }
                SetPlay(true);
                startGameControl.ShowGyroByIndex(index, selfGyro);
                playIndex = index;
            }
            Umeng.Analytics.Event("Gyro"+index+"Play");
        });

        // The unlock bar is optional; sumProgress becomes its full value.
        if(unlockProgressBarControl != null) {
            unlockProgressBarControl.Init(sumProgress);
        }
    }

    public void SetUnlock(bool isUnlock) {
        if (isUnlock) {
            showImage.color = new Color(1, 1, 1, 1);
            lockImageG.SetActive(false);
        } else {
            showImage.color = new Color(1, 1, 1, 0.2f);
            lockImageG.SetActive(true);
        }
    }

    /// <summary>
    /// A chosen card hides its play button, so it can't be chosen again until another card takes
    /// over.
    /// </summary>
    public void SetPlay(bool isPlay) {
        if (isPlay) {
            playButton.gameObject.SetActive(false);
        } else {
            playButton.gameObject.SetActive(true);
        }
    }

    public void ChangeProgress(int progress) {
        unlockProgressBarControl.ChangeProgress(progress);
    }
}
