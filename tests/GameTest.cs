using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game's statics serve one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, in a new persistentDataPath, and plays it with the
/// example's commands; what the game logs is kept in log.
/// </summary>
public abstract class GameTest : IDisposable {
    protected readonly string save = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest() { Console.SetOut(log); }
    public void Dispose() { Directory.Delete(save, true); }

    // A new start, with the statics a new process would have.
    protected void Start() {
        GyroItemControl.playIndex = -1;
        SettingControl.isVibrate = true;
        Scene.Build(save);
        Run("wait 0.1");
    }
    protected static void Run(params string[] commands) {
        foreach (string command in commands) {
            Commands.Run(command);
        }
    }
    protected static void Login(string name = "Tom") {
        Run("type Login/PlayerNameInputField " + name, "click Login/EnterGameButton", "wait 0.6");
    }
    protected static void StartBattle() {
        Run("click StartGame/StartGameButton");
        while (Alpha("Game") < 1) {
            Run("wait 0.1");
        }
    }
    // A player saved by an earlier start; the fields given replace the ones before them.
    protected void SavePlayer(string fields) {
        File.WriteAllText(Path.Combine(save, "player.json"), "{\"playersList\":[{\"name\":\"Tom\",\"continueLoginDaysCount\":1,\"lastLoginDate\":\""
            + DateTime.Today.ToShortDateString() + "\",\"gyroUnlocksList\":[true,false,false,false,false,false,false,false,false,false,false,false]," + fields + "}]}");
    }
    protected string Saved => File.ReadAllText(Path.Combine(save, "player.json"));
    protected int Logged(string line) => Regex.Matches(log.ToString(), "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    protected static T Get<T>(string path) => Scene.Find(path).GetComponent<T>();
    protected static string Text(string path) => Get<Text>(path).text;
    protected static bool Active(string path) => Scene.Find(path).activeSelf;
    protected static float Alpha(string path) => Get<CanvasGroup>(path).alpha;
    protected static float Fill(string bar) => Get<Image>(bar + "/FillImage").fillAmount;
    protected static string Item(int index, string path) => "GyroBase/ScrollRect/GyroItem" + index + "/" + path;
}
