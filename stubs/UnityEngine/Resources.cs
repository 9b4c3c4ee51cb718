// Stand-in for the Unity engine's Resources (assets from the Resources folder) and PlayerPrefs (saved settings).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            if (Host.s_assets.TryGetValue(path, out asset)) return asset;
            if (s_loaded.TryGetValue(path, out asset) && asset != null) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            // Only .png, .wav and .guiskin files are looked for here, and a .wav gives an
            // AudioClip with nothing set but its name, unlike Unity, which loads any asset type
            // from Resources and imports the clip's audio data.
            if (File.Exists(file + ".png")) asset = Texture2D.FromPng(File.ReadAllBytes(file + ".png"), name);
            else if (File.Exists(file + ".wav")) asset = new AudioClip { name = name };
            else if (File.Exists(file + ".guiskin")) asset = LoadSkin(File.ReadAllText(file + ".guiskin"), name);
            else return null;
            if (asset != null) s_loaded[path] = asset;
            return asset;
        }

        // A JSON list of custom styles: name, fontSize, alignment, fontStyle, textColor [r, g, b, a], background (texture path).
        static GUISkin LoadSkin(string json, string name)
        {
            GUISkin skin = new GUISkin();
            skin.name = name;
            List<GUIStyle> styles = new List<GUIStyle>();
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                foreach (JsonElement e in doc.RootElement.GetProperty("customStyles").EnumerateArray())
                {
                    GUIStyle style = new GUIStyle();
                    style.name = e.GetProperty("name").GetString();
                    JsonElement v;
                    if (e.TryGetProperty("fontSize", out v)) style.fontSize = v.GetInt32();
                    if (e.TryGetProperty("alignment", out v)) style.alignment = Enum.Parse<TextAnchor>(v.GetString());
                    if (e.TryGetProperty("fontStyle", out v)) style.fontStyle = Enum.Parse<FontStyle>(v.GetString());
                    if (e.TryGetProperty("textColor", out v))
                        style.normal.textColor = new Color(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v[3].GetSingle());
                    if (e.TryGetProperty("background", out v)) style.normal.background = Load(v.GetString()) as Texture2D;
                    styles.Add(style);
                }
            }
            skin.customStyles = styles.ToArray();
            return skin;
        }
    }

    // Values live in memory and in a text file (key=i:123 / key=f:0.5), read on first use.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_prefs;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? "PlayerPrefs.txt" : path;
            }
        }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (s_prefs != null) return s_prefs;
                s_prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return s_prefs;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int eq = line.LastIndexOf('=');
                    if (eq < 0 || line.Length < eq + 3) continue;
                    string key = line.Substring(0, eq), type = line.Substring(eq + 1, 2), value = line.Substring(eq + 3);
                    int i;
                    float f;
                    if (type == "i:" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) s_prefs[key] = i;
                    else if (type == "f:" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) s_prefs[key] = f;
                }
                return s_prefs;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Prefs)
                sb.Append(pair.Key).Append(pair.Value is int ? "=i:" : "=f:").Append(((IFormattable)pair.Value).ToString(null, CultureInfo.InvariantCulture)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        // Called by the host when the run ends, as the engine saves on quit; untouched prefs are left alone.
        internal static void Flush()
        {
            if (s_prefs != null) Save();
        }
    }
}
