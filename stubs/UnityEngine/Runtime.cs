// Stand-in for the Unity engine (UnityEngine): time, files, saved preferences, resources and the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Handheld {
        public static void Vibrate() { Debug.Log("Vibrate"); }
    }

    public static class Application {
        // Set by the host before the scene is built.
        public static string persistentDataPath = ".";
        public static void Quit() { PlayerLoop.Quit(); }
    }

    // Kept as JSON in persistentDataPath, so the values last between starts.
    public static class PlayerPrefs {
        private static string loadedPath;
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        private static Dictionary<string, string> Values {
            get {
                if (loadedPath != FilePath) {
                    loadedPath = FilePath;
                    values = File.Exists(loadedPath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedPath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }
        private static void Set(string key, string value) {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
    }

    // Reads Resources/NAME.json or Resources/NAME.txt beside the program.
    public static class Resources {
        public static T Load<T>(string path) where T : Object {
            foreach (string extension in new[] { ".json", ".txt" }) {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file)) {
                    return new TextAsset(File.ReadAllText(file)) as T;
                }
            }
            return null;
        }
    }

    // Fields are read and written as Unity does, and objects are made without running their constructors.
    public static class JsonUtility {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver {
                Modifiers = {
                    info => {
                        if (info.Kind == JsonTypeInfoKind.Object) {
                            info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
                        }
                    }
                }
            }
        };
        public static T FromJson<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    // With a null camera, as on a Screen Space Overlay canvas, screen and canvas points are the same.
    public static class RectTransformUtility {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.rect.Contains(screenPoint - rect.position);
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint) {
            localPoint = screenPoint - rect.position;
            return true;
        }
    }

    // There is no Java VM here: calls into Java do nothing.
    public class AndroidJavaObject {
        public void Call(string methodName, params object[] args) { }
    }

    public class AndroidJavaProxy {
        public AndroidJavaProxy(string javaInterface) { }
    }
}
