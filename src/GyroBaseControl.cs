/*
 * Drives the gyro selection panel: Start loads each gyro's stats from the "selfGyro" text asset,
 * gives every item its stats, play handler and unlock target, and sets up a reusable fade. Init
 * then takes the player, works out lock state and progress for three groups of items (login days
 * for items 1–3, games played for 4–6, rank for 7–11) and restores the chosen gyro. Init relies on
 * Start having run, because the play buttons get their listeners there. Each group check writes
 * newly earned unlocks back into the player's list.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GyroBaseControl : MonoBehaviour {
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Built once in Start and reused by Show and Hide; auto-kill is off so the tween survives
    /// reaching either end.
    /// </summary>
    private Tweener canvasGroupFadeTweener;
    public Button returnButton;
    public Button settingButton;
    public SettingControl settingControl;
    public ScrollRect scrollRect;
    public StartGameControl startGameControl;

    /// <summary>
    /// Item views in display order; position i matches entry i of the JSON list, of
    /// unlockSumProgresses and of player.gyroUnlocksList.
    /// </summary>
    public List<GyroItemControl> gyroItemControlsList = new List<GyroItemControl>();

    [System.Serializable]
    public class Gyro {
        [System.NonSerialized]
        public Sprite showSprite;
        public int health;
        public int attack;
        public int defense;
        public int energy;
        public int addEnergyPerSec;

        public Gyro(Sprite showSprite, int health, int attack, int defense, int energy, int addEnergyPerSec) {
            this.showSprite = showSprite;
            this.health = health;
            this.attack = attack;
            this.defense = defense;
            this.energy = energy;
            this.addEnergyPerSec = addEnergyPerSec;
        }
    }

    [System.Serializable]
    private class SelfGyroInfo {
        public List<Gyro> selfGyrosList = new List<Gyro>();
    }

    /// <summary>
    /// Null until Init; the ChangeProgressBy methods do nothing while it is null.
    /// </summary>
    private LoginControl.Player player;

    void Start () {
        canvasGroup = GetComponent<CanvasGroup>();
        // The panel starts hidden and lets clicks through until Show is called.
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        // Paused right after creation so the fade only runs on Show or Hide; 0.5 s is the fade-in
        // time.
        canvasGroupFadeTweener = canvasGroup.DOFade(1, 0.5f).SetAutoKill(false).Pause();//1淡入时间
        // Fires when a play reaches its end; after a backwards play (Hide) the panel is fully
        // transparent, so it stops catching clicks. Forward plays leave raycasts as Show set them.
        canvasGroupFadeTweener.OnStepComplete(() => {
            if (canvasGroupFadeTweener.isBackwards) {
                canvasGroup.blocksRaycasts = false;
            }
        });

        returnButton.onClick.AddListener(() => {
            Hide();
        });

        settingButton.onClick.AddListener(() => {
            settingControl.Show();
        });

        SelfGyroInfo selfGyroInfo = JsonUtility.FromJson<SelfGyroInfo>(Resources.Load<TextAsset>("selfGyro").text);

        // Shares this list with every item so a play click can reset the previously chosen item by
        // index.
        GyroItemControl.Init(gyroItemControlsList);

        // Each loaded entry needs an item and an unlock target at the same index, so the JSON may
        // hold no more entries than either list has (12 targets here).
        for (int i = 0; i < selfGyroInfo.selfGyrosList.Count; ++i) {
            // Energy always starts at 100, whatever the JSON holds.
            selfGyroInfo.selfGyrosList[i].energy = 100;
            gyroItemControlsList[i].Init(i, selfGyroInfo.selfGyrosList[i], startGameControl, unlockSumProgresses[i]);
        }
    }

    void Update () {
		
	}

    public void Show() {
        canvasGroup.blocksRaycasts = true;
        canvasGroupFadeTweener.PlayForward();
        // 1 is the top of the scroll content, so the list reopens at its start.
        scrollRect.verticalNormalizedPosition = 1;
    }

    public void Hide() {
        // Raycasts stay on until the reverse fade completes; the OnStepComplete handler turns them
        // off.
        canvasGroupFadeTweener.PlayBackwards();
    }

    /// <summary>
    /// Unlock target per item index, used as each progress bar's full value; index 0 is 0 because
    /// item 0 is unlocked from Init on. Entries 1–3 match the login-day targets, 4–6 the game
    /// counts and 7–11 the rank codes checked below.
    /// </summary>
    private int[] unlockSumProgresses = new int[] { 0, 2, 3, 7, 5, 10, 20, 7, 10, 13, 16, 19 };

    /// <summary>
    /// Items 1–3 unlock at exactly 2, 3 and 7 consecutive login days. A stored unlock flag keeps an
    /// item open later; otherwise only a call made while the count equals the target unlocks it. On
    /// the first unlock the flag is set and a one-time analytics event is sent. An unlocked bar is
    /// pinned at its target; a locked one shows the raw count.
    /// </summary>
    public void ChangeProgressByContinueLoginDaysCount() {
        if (player != null) {
            for (int i = 1; i <= 3; ++i) {
                switch (i) {
                    case 1:
                        if (player.gyroUnlocksList[i] || player.continueLoginDaysCount == 2) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(2);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.continueLoginDaysCount);
                        }
                        break;
                    case 2:
                        if (player.gyroUnlocksList[i] || player.continueLoginDaysCount == 3) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(3);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.continueLoginDaysCount);
                        }
                        break;
                    case 3:
                        if (player.gyroUnlocksList[i] || player.continueLoginDaysCount == 7) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(7);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.continueLoginDaysCount);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same scheme for items 4–6 with games played: gamesCount 3 leaves item 4 locked with progress
    /// 3 of 5; at exactly 5 it unlocks, sets gyroUnlocksList[4], sends "Gyro4Unlock" once and pins
    /// the bar at 5.
    /// </summary>
    public void ChangeProgressByGamesCount() {
        if (player != null) {
            for (int i = 4; i <= 6; ++i) {
                switch (i) {
                    case 4:
                        if (player.gyroUnlocksList[i] || player.gamesCount == 5) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(5);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.gamesCount);
                        }
                        break;
                    case 5:
                        if (player.gyroUnlocksList[i] || player.gamesCount == 10) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(10);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.gamesCount);
                        }
                        break;
                    case 6:
                        if (player.gyroUnlocksList[i] || player.gamesCount == 20) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(20);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.gamesCount);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same scheme for items 7–11 with rankCode targets 7, 10, 13, 16 and 19; once a flag is set,
    /// the bar stays at its target whatever rankCode becomes.
    /// </summary>
    public void ChangeProgressByRankCode() {
        if (player != null) {
            for (int i = 7; i <= 11; ++i) {
                switch (i) {
                    case 7:
                        if (player.gyroUnlocksList[i] || player.rankCode == 7) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(7);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.rankCode);
                        }
                        break;
                    case 8:
                        if (player.gyroUnlocksList[i] || player.rankCode == 10) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(10);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.rankCode);
                        }
                        break;
                    case 9:
                        if (player.gyroUnlocksList[i] || player.rankCode == 13) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(13);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.rankCode);
                        }
                        break;
                    case 10:
                        if (player.gyroUnlocksList[i] || player.rankCode == 16) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(16);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.rankCode);
                        }
                        break;
                    case 11:
                        if (player.gyroUnlocksList[i] || player.rankCode == 19) {
                            gyroItemControlsList[i].SetUnlock(true);
                            if (!player.gyroUnlocksList[i]) {
                                player.gyroUnlocksList[i] = true;
                                Umeng.Analytics.Event("Gyro" + i + "Unlock");
                            }
                            gyroItemControlsList[i].ChangeProgress(19);
                        } else {
                            gyroItemControlsList[i].SetUnlock(false);
                            gyroItemControlsList[i].ChangeProgress(player.rankCode);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Must run after Start, since it uses the play listeners and unlock bars set up there.
    /// </summary>
    public void Init(LoginControl.Player player) {
        this.player = player;
        // Item 0 has no unlock condition and is always shown unlocked.
        gyroItemControlsList[0].SetUnlock(true);
        ChangeProgressByContinueLoginDaysCount();
        ChangeProgressByGamesCount();
        ChangeProgressByRankCode();
        // If the stored choice differs from the chosen item (playIndex starts at -1, so the first
        // call with a valid index differs), a simulated click selects it and shows it in
        // startGameControl. Otherwise the screen is left as is and the player data, which the
        // checks above may have changed, is saved.
        if (player.playGyroIndex != GyroItemControl.playIndex) {
            gyroItemControlsList[player.playGyroIndex].playButton.onClick.Invoke();
        } else {
            startGameControl.loginControl.SavePlayersData();
        }
    }
}
