// Stand-in for the game engine's input, time, application, settings, log and JSON services
// (Input, KeyCode, Time, Application, QualitySettings, Cursor, Debug, JsonUtility). Own code; the
// start feeds the input and Engine.cs keeps the time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Holds input that the start feeds, and only for one frame, because Engine.Frame calls
    /// EndFrame to clear keys, buttons and scroll. Also gives fixed screen, time and settings
    /// values, and a reflection-based JSON writer and reader over the fields Engine.Serialized
    /// accepts.
    /// </summary>
    public enum KeyCode { None, Space, Escape, A, D, E, R, S, T, V, W, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3];
        static float scroll;
        public static Vector3 mousePosition { get; private set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        public static bool GetMouseButtonDown(int button) => buttons[button];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// GetKey and GetKeyDown agree here: both are true only until the end of the frame in which
        /// a key was pressed. In Unity, GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return scroll;
                // The axis jumps straight to -1, 0 or 1, without the smoothing that Unity's
                // GetAxis applies to keyboard axes.
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }
        static float Axis(KeyCode a, KeyCode b) => keys.Contains(a) || keys.Contains(b) ? 1 : 0;

        // Fed by the start for the next frame.
        public static void PointAt(Vector3 screen) => mousePosition = screen;
        public static void Press(params KeyCode[] pressed) => keys.UnionWith(pressed);
        public static void PressButton(int button) => buttons[button] = true;
        public static void Scroll(float delta) => scroll = delta;
        internal static void EndFrame() { keys.Clear(); Array.Clear(buttons); scroll = 0; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, whereas Unity reports the real window size.
        /// </summary>
        public const int width = 1920, height = 1080;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; } = 1f / Engine.FramesPerSecond;
        public static float time => (float)Engine.time;
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "insect-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Only sets a flag, whereas Unity ends the player.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Real JSON of the public and [SerializeField] fields, as the engine writes them.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                Write(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            using JsonDocument document = JsonDocument.Parse(json);
            return (T)Read(document.RootElement, typeof(T));
        }

        static IEnumerable<FieldInfo> Fields(Type type) =>
            type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Engine.Serialized);

        static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNullValue(); return;
                case string s: writer.WriteStringValue(s); return;
                case bool b: writer.WriteBooleanValue(b); return;
                case Enum e: writer.WriteNumberValue(Convert.ToInt64(e)); return;
                case float f: writer.WriteNumberValue(f); return;
                case double d: writer.WriteNumberValue(d); return;
                case IConvertible c when value.GetType().IsPrimitive: writer.WriteNumberValue(c.ToInt64(CultureInfo.InvariantCulture)); return;
                case IList list:
                    writer.WriteStartArray();
                    foreach (object item in list) Write(writer, item);
                    writer.WriteEndArray();
                    return;
            }
            writer.WriteStartObject();
            foreach (FieldInfo f in Fields(value.GetType()))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                writer.WritePropertyName(f.Name);
                Write(writer, f.GetValue(value));
            }
            writer.WriteEndObject();
        }

        static object Read(JsonElement element, Type type)
        {
            if (type == typeof(string)) return element.ValueKind == JsonValueKind.Null ? null : element.GetString();
            if (type == typeof(bool)) return element.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, element.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                object[] items = element.EnumerateArray().Select(e => Read(e, itemType)).ToArray();
                Array array = Array.CreateInstance(itemType, items.Length);
                Array.Copy(items, array, items.Length);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            object result = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Fields(type))
            {
                if (element.TryGetProperty(f.Name, out JsonElement property)) f.SetValue(result, Read(property, f.FieldType));
                else if (f.GetValue(result) == null && f.FieldType.IsClass && f.FieldType != typeof(string) && f.FieldType.IsDefined(typeof(SerializableAttribute)))
                    f.SetValue(result, Activator.CreateInstance(f.FieldType, true));
            }
            return result;
        }
    }
}
