// The engine's part that a Unity scene file plays: builds the objects under one Canvas and wires
// each script's public fields to the objects named after them, as the editor would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene builds the scene from the layout text, then gives blank art and sizes to the objects.
/// </summary>
public static class Scene {
    // One object a line: its name and components, indented one space a level under its parent.
    // NAME*A-B stands for NAMEA to NAMEB, each with the same children.
    private const string layout = @"
Canvas
 Login CanvasGroup LoginControl
  PlayerNameInputField InputField
  EnterGameButton Button
  QuitButton Button
  SettingButton Button
 StartGame CanvasGroup StartGameControl
  ReturnButton Button
  SettingButton Button
  Rank RankControl
   RankImage*0-6 Image
    LevelText Text
   RankText Text
   StarToggle*0-2 Toggle
  ShowGyroBackgroundImage Image
   ShowGyro*0-11 Image
  AttackBar BarControl
   FillImage Image
  DefenseBar BarControl
   FillImage Image
  HealthBar BarControl
   FillImage Image
  FlashCountDown FlashCountDownControl
   FlashCountText Text
   CountDownText Text
  StartGameButton Button
 GyroBase CanvasGroup GyroBaseControl
  ReturnButton Button
  SettingButton Button
  ScrollRect ScrollRect
   GyroItem0 GyroItemControl
    ShowImage Image
    AttackBar BarControl
     FillImage Image
    DefenseBar BarControl
     FillImage Image
    HealthBar BarControl
     FillImage Image
    PlayButton Button
    LockImage Image
   GyroItem*1-11 GyroItemControl
    ShowImage Image
    AttackBar BarControl
     FillImage Image
    DefenseBar BarControl
     FillImage Image
    HealthBar BarControl
     FillImage Image
    PlayButton Button
    LockImage Image
    UnlockProgressBar ProgressBarControl
     FillImage Image
     ProgressText Text
 MatchGame CanvasGroup MatchGameControl
  ReturnButton Button
  SettingButton Button
  SelfNameText Text
  SelfHeadPhotoImage Image
  QuestionImage Image
  EnemyNameText Text
  EnemyHeadPhotoImage Image
  CountDownText Text
  MatchTipsText Text
 Game CanvasGroup GameControl
  SelfNameText Text
  EnemyNameText Text
  Arena Image
   SelfGyroImage Image
   EnemyGyroImage Image
  SelfHealthBar BarControl
   FillImage Image
  EnemyHealthBar BarControl
   FillImage Image
  SelfEnergyBar BarControl
   FillImage Image
  EnemyEnergyBar BarControl
   FillImage Image
  VirtualJoystick VirtualJoystickControl
   BackgroundImage Image
    HandleImage Image
  SkillButton Button
 Result CanvasGroup ResultControl
  SettingButton Button
  WinTitleImage Image
  LoseTitleImage Image
  GameCountText Text
  WinRateText Text
  RankText Text
  Rank RankControl
   RankImage*0-6 Image
    LevelText Text
   RankText Text
   StarToggle*0-2 Toggle
  ContinueButton Button
  ReplayButton Button
 Reward CanvasGroup RewardControl
  GetFlashButton Button
  CloseButton Button
 InputNameTips CanvasGroup InputNameTipsControl
  ConfirmButton Button
 Setting CanvasGroup SettingControl
  BackgroundMusicToggle Image Toggle ToggleControl
  VibrateToggle Image Toggle ToggleControl
 Launch LaunchControl
  KnowButton Button
AD ADControl
UmengAndroidLifeCycleCallBack UmengAndroidLifeCycleCallBack
BackgroundMusicAudioSource AudioSource
ButtonAudioSource AudioSource";

    /// <summary>
    /// The canvas is the object from the first layout line; Find and Show both work below it.
    /// </summary>
    public static Transform canvas;
    /// <summary>
    /// Every top-level object, from Canvas down to ButtonAudioSource. Lookup searches all of them
    /// when nothing below a script matches.
    /// </summary>
    private static List<Transform> roots;
    /// <summary>
    /// Twelve sprites, Gyro0 to Gyro11. They are shared by the collection images and by every empty
    /// List&lt;Sprite&gt; field, so the same index gives the same sprite everywhere.
    /// </summary>
    private static readonly List<Sprite> gyroSprites = Enumerable.Range(0, 12).Select(i => new Sprite("Gyro" + i)).ToList();

    // The old scene, if any, is thrown away; the player's files are kept in persistentDataPath.
    public static Transform Build(string persistentDataPath) {
        PlayerLoop.Reset();
        Application.persistentDataPath = persistentDataPath;
        System.IO.Directory.CreateDirectory(persistentDataPath);
        // Newlines at both ends are trimmed so that the first line is "Canvas", and "\r" is
        // removed in case the text has CRLF line ends.
        string[] lines = layout.Trim('\r', '\n').Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
        roots = new List<Transform>();
        int next = 0;
        while (next < lines.Length) {
            // Each call takes one top-level line together with its indented block and moves next
            // past that block.
            roots.AddRange(Make(lines, ref next, null));
        }
        canvas = roots[0];
        foreach (Transform t in roots.SelectMany(All)) {
            // Only classes outside any namespace are wired, which excludes the library components
            // such as Button. Wiring waits until the whole scene exists, so a field can name an
            // object in another branch.
            foreach (MonoBehaviour script in t.gameObject.GetComponents<MonoBehaviour>().Where(s => s.GetType().Namespace == null)) {
                Wire(script);
            }
            if (t.GetComponent<Image>() is Image image) {
                // Blank art: the collection's pictures show the tops, a toggle starts on, the rest is named after its object.
                Match gyro = Regex.Match(t.name == "ShowImage" ? t.parent.name : t.name, @"^(GyroItem|ShowGyro)(\d+)$");
                // For example, GyroItem3/ShowImage takes its parent's number and gets Gyro3, and
                // ShowGyro7 gets Gyro7. An object with a ToggleControl gets its onSprite, or a
                // sprite with its own name if onSprite is null. Every other object gets a sprite
                // named after itself.
                image.sprite = gyro.Success ? gyroSprites[int.Parse(gyro.Groups[2].Value)] : t.GetComponent<ToggleControl>()?.onSprite ?? new Sprite(t.name);
            }
        }
        // Sizes and places that the scripts measure, in screen points.
        Rect(Find("StartGame/ShowGyroBackgroundImage"), 400, 0, 300);
        // The arena is 600 points across, so a top can move up to 300 points from the centre, less
        // its own radius.
        Rect(Find("Game/Arena"), 600, 0, 0);
        Rect(Find("Game/VirtualJoystick/BackgroundImage"), 200, 0, -600);
        Find("Game/SkillButton").tag = "SkillButton";
        return canvas;
    }

    /// <summary>
    /// Paths are relative to the canvas, e.g. "Game/Arena". A path that does not exist gives null.
    /// </summary>
    public static GameObject Find(string path) => canvas.Find(path)?.gameObject;

    private static void Rect(GameObject target, float size, float x, float y) {
        // The rect is centred on the object, e.g. a size of 400 spans -200 to 200 on both axes.
        target.transform.rect = new Rect(-size / 2, -size / 2, size, size);
        target.transform.position = new Vector2(x, y);
    }

    /// <summary>
    /// The depth is the number of leading spaces, e.g. "   FillImage" has depth 3.
    /// </summary>
    private static int Depth(string line) => line.Length - line.TrimStart(' ').Length;

    // Makes the objects of lines[next] and their children; children come before their parent's
    // components, whose Awake may look for them.
    private static List<Transform> Make(string[] lines, ref int next, Transform parent) {
        string[] words = lines[next].Trim().Split(' ');
        // The lines from first up to, but not including, end are this object's whole block: every
        // following line indented deeper than it.
        int depth = Depth(lines[next]), first = ++next, end = first;
        while (end < lines.Length && Depth(lines[end]) > depth) {
            end++;
        }
        Match repeat = Regex.Match(words[0], @"^(\w+)\*(\d+)-(\d+)$");
        // For example, RankImage*0-6 gives the seven names RankImage0 to RankImage6. Each copy
        // gets its own children, made by walking the same block again.
        List<string> names = repeat.Success
            ? Enumerable.Range(int.Parse(repeat.Groups[2].Value), int.Parse(repeat.Groups[3].Value) - int.Parse(repeat.Groups[2].Value) + 1).Select(i => repeat.Groups[1].Value + i).ToList()
            : new List<string> { words[0] };
        List<Transform> made = new List<Transform>();
        foreach (string name in names) {
            GameObject gameObject = new GameObject(name);
            gameObject.transform.parent = parent;
            // Each call moves child past that child's own block, so a new call starts only at a
            // direct child.
            for (int child = first; child < end;) {
                Make(lines, ref child, gameObject.transform);
            }
            foreach (string component in words.Skip(1)) {
                // The component type is found by its simple name. If no type has that name, First
                // throws InvalidOperationException.
                gameObject.AddComponent(typeof(LoginControl).Assembly.GetTypes().First(type => type.Name == component));
            }
            made.Add(gameObject.transform);
        }
        // The caller continues at the first line after this block.
        next = end;
        return made;
    }

    /// <summary>
    /// All lists an object first, then each child's subtree in child order.
    /// </summary>
    private static IEnumerable<Transform> All(Transform t) =>
        new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => All(t.GetChild(i))));

    // The object named after a field: the nearest below the script, else the only one in the scene.
    private static GameObject Lookup(Transform owner, string name) {
        // The search is breadth-first and starts with the owner itself. The first level that
        // contains a match wins, so GyroItem3's script finds its own ShowImage rather than
        // GyroItem0's.
        List<Transform> level = new List<Transform> { owner };
        while (level.Count > 0) {
            Transform found = level.FirstOrDefault(t => t.name == name);
            if (found != null) {
                return found.gameObject;
            }
            level = level.SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild)).ToList();
        }
        // The fallback succeeds only when exactly one object in the whole scene has the name; no
        // match, or two or more, gives null.
        List<Transform> named = roots.SelectMany(All).Where(t => t.name == name).ToList();
        return named.Count == 1 ? named[0].gameObject : null;
    }

    /// <summary>
    /// A GameObject field gets the object itself; any other field gets the object's component of
    /// the field's type.
    /// </summary>
    private static object Value(GameObject target, Type type) =>
        target == null ? null : type == typeof(GameObject) ? target : target.GetComponent(type);

    private static void Wire(MonoBehaviour script) {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            // e.g. settingControl is the object Setting, showGyroGsList the objects ShowGyro0, ShowGyro1...
            string name = Regex.Replace(field.Name, "(Control|RectT|T|G)?(sList)?$", "");
            name = char.ToUpper(name[0]) + name.Substring(1);
            Type type = field.FieldType;
            // Only an empty list is filled. A list field that is null, or that already holds
            // items, is left as it is.
            if (field.GetValue(script) is IList list && list.Count == 0) {
                Type item = type.GetGenericArguments()[0];
                if (item == typeof(Sprite)) {
                    // The sprites are added in order, so index i in the list is Gyro i.
                    gyroSprites.ForEach(sprite => list.Add(sprite));
                } else {
                    // Numbered objects are added starting from 0 and stop at the first missing
                    // number, e.g. ShowGyro0 to ShowGyro11. The number is list.Count, which grows
                    // with each object added.
                    for (GameObject target; (target = Lookup(script.transform, name + list.Count)) != null;) {
                        list.Add(Value(target, item));
                    }
                }
            } else if (type == typeof(Sprite)) {
                // A single Sprite field gets a new sprite named after the field.
                field.SetValue(script, new Sprite(field.Name));
            } else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
                // A name that is not found sets the field to null. Fields of other types, such as
                // numbers or strings, are left untouched.
                field.SetValue(script, Value(Lookup(script.transform, name), type));
            }
        }
    }
}
