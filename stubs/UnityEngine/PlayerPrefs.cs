// Part of the stand-in for the Unity engine: PlayerPrefs, kept in one JSON file
// ({"ints":{...},"floats":{...},"strings":{...}}) whose path is the PLAYERPREFS_PATH environment
// variable, by default ~/.local/share/badminton/playerprefs.json. The file is read on first use
// and written by Save(), by Engine.ApplicationQuit and when the process exits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where PlayerPrefs calls made off the main thread throw, this stub has no
    /// thread check, and its three dictionaries have no lock.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static Dictionary<string, float> floats;
        static Dictionary<string, string> strings;
        static string path;
        static bool dirty;

        internal static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "badminton", "playerprefs.json");
                return p;
            }
        }

        static void Load()
        {
            if (ints != null) return;
            ints = new Dictionary<string, int>(); floats = new Dictionary<string, float>(); strings = new Dictionary<string, string>();
            path = FilePath;
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
            if (!File.Exists(path)) return;
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(path));
                var root = doc.RootElement;
                if (root.TryGetProperty("ints", out var i)) foreach (var p in i.EnumerateObject()) ints[p.Name] = p.Value.GetInt32();
                if (root.TryGetProperty("floats", out var f)) foreach (var p in f.EnumerateObject()) floats[p.Name] = p.Value.GetSingle();
                if (root.TryGetProperty("strings", out var s)) foreach (var p in s.EnumerateObject()) strings[p.Name] = p.Value.GetString();
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message); }
        }

        static void Remove(string key) { ints.Remove(key); floats.Remove(key); strings.Remove(key); dirty = true; }

        public static void SetInt(string key, int value) { Load(); Remove(key); ints[key] = value; }
        public static void SetFloat(string key, float value) { Load(); Remove(key); floats[key] = value; }
        public static void SetString(string key, string value) { Load(); Remove(key); strings[key] = value ?? ""; }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { Load(); return ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { Load(); return floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { Load(); return strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { Load(); return ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Load(); Remove(key); }
        public static void DeleteAll() { Load(); ints.Clear(); floats.Clear(); strings.Clear(); dirty = true; }

        public static void Save()
        {
            if (ints == null || !dirty) return;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                using var stream = new MemoryStream();
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    w.WriteStartObject("ints"); foreach (var p in ints) w.WriteNumber(p.Key, p.Value); w.WriteEndObject();
                    w.WriteStartObject("floats"); foreach (var p in floats) w.WriteNumber(p.Key, float.IsFinite(p.Value) ? p.Value : 0f); w.WriteEndObject();
                    w.WriteStartObject("strings"); foreach (var p in strings) w.WriteString(p.Key, p.Value); w.WriteEndObject();
                    w.WriteEndObject();
                }
                string tmp = path + ".tmp";
                File.WriteAllBytes(tmp, stream.ToArray());
                File.Move(tmp, path, true);
                dirty = false;
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + path + ": " + e.Message); }
        }
    }
}
