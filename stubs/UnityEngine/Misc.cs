// Stand-in for Unity's Time (simulated, advanced by Engine), PlayerPrefs (a JSON file under
// Application.persistentDataPath), Camera, Screen and the blank rendering parts (Sprite,
// SpriteRenderer, TextMesh, ParticleSystem): nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;

        public static float time
        {
            get { return (float)Engine.s_Time; }
        }

        public static float realtimeSinceStartup
        {
            // This is simulated time, the same as Time.time, unlike Unity, where it counts real
            // seconds.
            get { return (float)Engine.s_Time; }
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "save"; }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static PlayerPrefs()
        {
            Engine.OnReset(() => s_Values = null);
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            float value;
            return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // Only Save writes the file, while Unity also writes PlayerPrefs when the application
            // quits. Engine.Reset drops unsaved values.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>
    /// 100 pixels a world unit, world origin at the screen's centre.
    /// </summary>
    public class Camera : Behaviour
    {
        static Camera s_Main;

        public static Camera main
        {
            get
            {
                if (!s_Main)
                {
                    // Unity returns the camera tagged MainCamera, or null, but here one is made
                    // when none is alive.
                    s_Main = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return s_Main;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * 100 + Screen.width * 0.5f, position.y * 100 + Screen.height * 0.5f, 0);
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule();
        public ShapeModule shape = new ShapeModule();

        public class MainModule
        {
            public float startRotation;
        }

        public class ShapeModule
        {
            public Vector3 rotation;
        }
    }
}
