// Stand-in for the Unity engine's platform services: Screen, Application, Input, PlayerPrefs, JsonUtility, WWW, Social.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
        /// <summary>
        /// These are fixed values here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static NetworkReachability? reachability;
        public static int targetFrameRate;
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".knife-arena");

        // The machine's network state, unless the start program or a test has set it.
        public static NetworkReachability internetReachability
        {
            get => reachability ?? (NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
            set => reachability = value;
        }

        /// <summary>
        /// Here the URL is only printed, while Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[open URL] " + url);
    }

    // The pointer, held and moved by the start program's input.
    public static class Input
    {
        private static bool held, pressed;
        public static Vector3 mousePosition;
        /// <summary>
        /// Here the button number is ignored, so every button reports the one pointer; Unity tracks
        /// each button apart.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => pressed;

        public static void Press(Vector3 position)
        {
            pressed = !held;
            held = true;
            mousePosition = position;
        }

        public static void Release() => held = pressed = false;
        internal static void EndFrame() => pressed = false;
    }

    // Kept in a file under Application.persistentDataPath, read again when that path changes.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions compact = new JsonSerializerOptions { IncludeFields = true };
        private static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        /// <summary>
        /// This uses System.Text.Json with fields included, so private fields marked SerializeField
        /// are skipped and public properties are read and written, the reverse of Unity's
        /// JsonUtility.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, compact);
        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
    }

    // A GET over HttpClient, which honours http_proxy; waited on by a coroutine.
    public class WWW : CustomYieldInstruction
    {
        private readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = Task.Run(async () =>
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
                using HttpResponseMessage response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            });
        }

        public override bool keepWaiting => !download.IsCompleted;
        public string error => !download.IsCompleted ? null : download.IsCompletedSuccessfully ? null : download.Exception?.InnerException?.Message ?? "failed";
        public byte[] bytes => download.IsCompletedSuccessfully ? download.Result : null;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[leaderboard] score " + score + " reported to " + board + " (not signed in)");
            callback(false);
        }

        public static void ShowLeaderboardUI() => Console.WriteLine("[leaderboard] shown (not signed in)");

        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) => callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
