// Stand-in for the Firebase Unity SDK's app check and Remote Config client, written from what
// the game calls. The remote server is replaced by a local JSON file of key to value, named by the
// environment variable REMOTE_CONFIG_FILE; a fetch reads it at once. No setting, no file, or a file
// that does not parse is a failed fetch.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public static class FirebaseApp
    {
        /// <summary>Nothing to fix here: the dependencies are always available.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    /// <summary>The game names this namespace but calls nothing in it.</summary>
    public static class FirebaseAnalytics
    {
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
    }

    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        /// <summary>Zero when the value is missing or not a number.</summary>
        public double DoubleValue
        {
            get
            {
                double value;
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public string StringValue
        {
            get { return text ?? string.Empty; }
        }
    }

    public static class FirebaseRemoteConfig
    {
        public const string ServerFileVariable = "REMOTE_CONFIG_FILE";

        static Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> active = new Dictionary<string, string>();
        static Dictionary<string, string> fetched;

        public static ConfigInfo Info { get; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in values)
                defaults[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>Reads the server file; the task is complete when this returns.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            try
            {
                string path = Environment.GetEnvironmentVariable(ServerFileVariable);
                Dictionary<string, string> values = new Dictionary<string, string>();
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                        values[property.Name] = property.Value.ValueKind == JsonValueKind.String
                            ? property.Value.GetString() : property.Value.GetRawText();
                }
                fetched = values;
                Info.LastFetchStatus = LastFetchStatus.Success;
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is JsonException || e is InvalidOperationException || e is UnauthorizedAccessException)
            {
                Info.LastFetchStatus = LastFetchStatus.Failure;
            }
            return Task.CompletedTask;
        }

        /// <summary>Makes the last fetched values the active ones; false when nothing new was fetched.</summary>
        public static bool ActivateFetched()
        {
            if (fetched == null)
                return false;
            active = fetched;
            fetched = null;
            return true;
        }

        /// <summary>The active value, else the default, else empty (zero as a number).</summary>
        public static ConfigValue GetValue(string key)
        {
            string text;
            if (!active.TryGetValue(key, out text))
                defaults.TryGetValue(key, out text);
            return new ConfigValue(text);
        }
    }
}
