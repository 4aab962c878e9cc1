/*
 * Loads saved players from a JSON file in persistent storage into a dictionary keyed by name, then
 * lets the user type a name and creates or reuses that player's record. When a name is entered, it
 * updates the consecutive-login day count and hands the same Player object to RankControl,
 * StartGameControl and ResultControl, which change it in place. SavePlayersData writes every
 * record back to the file. A coroutine started in Start re-checks the login date once a minute
 * while a player is active. Logout does the same check once and then clears the active player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class LoginControl : MonoBehaviour {
    [Serializable]
    public class Player {
        public string name = "";
        public int gamesCount = 0;
        public int winGamesCount = 0;
        public int rankCode = 0;
        public int starsCount = 0;
        public int continueLoginDaysCount = 1;
        /// <summary>
        /// The date is kept as a culture-dependent short date string and parsed back with
        /// Convert.ToDateTime, so writing and reading both go through the current culture.
        /// </summary>
        public string lastLoginDate = DateTime.Today.ToShortDateString();
        public long targetTicks = DateTime.Now.Ticks;
        public int playGyroIndex = 0;
        public List<bool> gyroUnlocksList = new List<bool>();
        public Player(string name) {
            this.name = name;
            // Builds exactly 12 flags: index 0 is unlocked and the rest are locked. The analytics
            // event fires only for index 0, once per newly created player.
            for(int i = 0; i < 12; i++) {
                if(i == 0) {
                    this.gyroUnlocksList.Add(true);
                    Umeng.Analytics.Event("Gyro" + i + "Unlock");
                }else {
                    this.gyroUnlocksList.Add(false);
                }
            }
        }
    }
    [Serializable]
    class PlayerInfo {
        public List<Player> playersList = new List<Player>();
        public PlayerInfo(List<Player> playersList) {
            this.playersList = playersList;
        }
    }
    private string playerPath;
    /// <summary>
    /// Keyed by player name. Start fills it with Add, so two saved records with the same name would
    /// throw there.
    /// </summary>
    private Dictionary<string, Player> playersDic = new Dictionary<string, Player>();
    /// <summary>
    /// The active player: null until the enter button accepts a name, and set back to null by
    /// Logout.
    /// </summary>
    private Player player;
    private long startLostFocusTicks;
    private CanvasGroup canvasGroup;
    public Button quitButton, settingButton;
    public SettingControl settingControl;
    public InputField playerNameInputField;
    public Button enterGameButton;
    public InputNameTipsControl inputNameTipsControl;
    public StartGameControl startGameControl;
    public GyroBaseControl gyroBaseControl;
    public ResultControl resultControl;
    public ADControl aDControl;
    void Start() {
        // The engine forbids reading persistentDataPath while it constructs the component.
        playerPath = Application.persistentDataPath + "/player.json";
        //加载玩家数据
        if(File.Exists(playerPath)) {
            PlayerInfo playerInfo = JsonUtility.FromJson<PlayerInfo>(File.ReadAllText(playerPath));
            if(playerInfo != null) {
                foreach(Player player in playerInfo.playersList) {
                    playersDic.Add(player.name, player);
                }
            }
        }else {
            // The stream is closed at once so that no file handle stays open for later writes.
            FileStream fs = File.Create(playerPath);
            fs.Close();
        }

        canvasGroup = GetComponent<CanvasGroup>();

        quitButton.onClick.AddListener(() => {
            Application.Quit();
        });
        settingButton.onClick.AddListener(() => {
            settingControl.Show();
        });

        //输入框数据处理
        if(PlayerPrefs.HasKey("playerName")) {
            playerNameInputField.text = PlayerPrefs.GetString("playerName");
        }
        enterGameButton.onClick.AddListener(() => {
            // Only an exactly empty string is rejected, so a name made of spaces passes.
            if(playerNameInputField.text == "") {
                inputNameTipsControl.Show();
            }else {
                string playerName = playerNameInputField.text;
                PlayerPrefs.SetString("playerName", playerName);
                // An existing record is reused, so a returning name keeps its stats. The
                // dictionary entry is the very object the other controls receive.
                if(!playersDic.ContainsKey(playerName)) {
                    playersDic.Add(playerName, new Player(playerName));
                }
                player = playersDic[playerName];

                DateTime lastLoginDate = Convert.ToDateTime(player.lastLoginDate);
                // Whole-day difference between today and the stored date. For example, last login
                // yesterday gives 1 and the count goes up by one. Three days ago gives 3 and the
                // count resets to 1. The same day (0) leaves the count unchanged.
                int days = DateTime.Today.Subtract(lastLoginDate).Days;
                if(days == 1) {
                    player.continueLoginDaysCount++;
                }else if(days > 1) {
                    player.continueLoginDaysCount = 1;
                }
                // Stamping today means entering again on the same day gives 0 days and does not
                // count twice.
                player.lastLoginDate = DateTime.Today.ToShortDateString();

                // All three receive the same Player object, so their changes end up in what
                // SavePlayersData writes.
                RankControl.Init(player);
                startGameControl.Show(player);
                resultControl.Init(player, aDControl);

                Umeng.Analytics.Event("EnterUserName");
            }
        });

        // Started once and never stopped, so it runs for the lifetime of this component.
        StartCoroutine(UpdateContinueLoginDaysCount());
    }

    void Update() {
        
    }
    public void Open() {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }
    public void Close() {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
    }
    public void SavePlayersData() {//保存玩家数据
        List<Player> playersList = new List<Player>();
        foreach(KeyValuePair<string, Player> pair in playersDic) {
            playersList.Add(pair.Value);
        }
        PlayerInfo playerInfo = new PlayerInfo(playersList);
        File.WriteAllText(playerPath, JsonUtility.ToJson(playerInfo));
    }
    /// <summary>
    /// Counts only when exactly one day has passed since the stamped date, which covers crossing
    /// midnight during a session. It then clears player, so the minute check in the coroutine stops
    /// acting.
    /// </summary>
    public void Logout() {//打完一局后，体力连登计数加一
        if(player != null) {
            DateTime lastLoginDate = Convert.ToDateTime(player.lastLoginDate);
            if(DateTime.Today.Subtract(lastLoginDate).Days == 1) {
                player.continueLoginDaysCount++;
                gyroBaseControl.ChangeProgressByContinueLoginDaysCount();
                player.lastLoginDate = DateTime.Today.ToShortDateString();
                SavePlayersData();
            }
            player = null;
        }
    }
    private IEnumerator UpdateContinueLoginDaysCount() {//每分钟检查是否需要增加体力连登次数
        // Never exits. It waits 60 real seconds between checks, so changing Time.timeScale does
        // not slow it.
        while(true) {
            if(player != null) {
                DateTime lastLoginDate = Convert.ToDateTime(player.lastLoginDate);
                // Same one-day rule as Logout. Restamping today's date limits it to at most one
                // increment per calendar day.
                if(DateTime.Today.Subtract(lastLoginDate).Days == 1) {
                    player.continueLoginDaysCount++;
                    gyroBaseControl.ChangeProgressByContinueLoginDaysCount();
                    player.lastLoginDate = DateTime.Today.ToShortDateString();
                    SavePlayersData();
                }
            }
            yield return new WaitForSecondsRealtime(60);
        }
    }
}
