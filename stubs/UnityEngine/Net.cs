// Engine stand-in (UnityEngine): WWW/WWWForm over HttpClient, PlayerPrefs in a JSON file, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    // A real HTTP request; the URL's scheme and host are replaced by ServerBase.
    public class WWW
    {
        public static string ServerBase { get; set; } = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080";
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        readonly Task task;
        string _text = "", _error;
        public string url { get; }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            var u = new Uri(url);
            this.url = ServerBase.TrimEnd('/') + u.PathAndQuery;
            task = Fetch(form);
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                using var resp = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                var body = await resp.Content.ReadAsStringAsync();
                if (resp.IsSuccessStatusCode) _text = body;
                else _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { _error = e.InnerException?.Message ?? e.Message; }
        }

        internal void Wait() { try { task.Wait(); } catch (Exception) { } }
        public bool isDone => task.IsCompleted;
        public string text => isDone ? _text : "";
        public string error => isDone ? _error : null;
    }

    // Values kept as "i:5", "f:1.5" or "s:text" in a JSON object file, written on every change.
    public static class PlayerPrefs
    {
        static string path = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.json";
        static Dictionary<string, string> data;

        public static string FilePath { get => path; set { path = value; data = null; } }

        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                try { data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : null; }
                catch (Exception e) { Debug.LogError("PlayerPrefs: " + e.Message); }
                return data ??= new Dictionary<string, string>();
            }
        }

        static string Get(string key, char kind) => Data.TryGetValue(key, out var v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;
        static void Set(string key, char kind, string value) { Data[key] = kind + ":" + value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key, 'i'), out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            float.TryParse(Get(key, 'f'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save()
        {
            try
            {
                var dir = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(dir);
                File.WriteAllText(path, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
            }
            catch (Exception e) { Debug.LogError("PlayerPrefs: " + e.Message); }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Sprites: a blank placeholder named after the path's last part; TextAssets: Resources/<path>.txt beside the program.
        public static Object Load(string path, Type systemTypeInstance)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            // A sprite is returned for any path, even one with no asset, where Unity returns null.
            if (systemTypeInstance == typeof(Sprite)) return new Sprite { name = name };
            if (systemTypeInstance == typeof(TextAsset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset { name = name, text = File.ReadAllText(file) } : null;
            }
            // Other asset types always give null here, even where Unity would load an asset.
            return null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }
}
