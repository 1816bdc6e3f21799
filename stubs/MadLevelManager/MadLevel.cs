// Stand-in for the level manager: a profile kept in memory for the run, and level loading.
using System.Collections.Generic;
using UnityEngine;

namespace MadLevelManager
{
    public static class MadLevelProfile
    {
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        private static readonly Dictionary<string, bool> booleans = new Dictionary<string, bool>();
        private static readonly HashSet<string> completed = new HashSet<string>();

        /// <summary>Null when the key was never set.</summary>
        public static string GetProfileString(string key)
        {
            string value;
            return strings.TryGetValue(key, out value) ? value : null;
        }

        public static void SetProfileString(string key, string value)
        {
            strings[key] = value;
        }

        public static bool GetProfileBoolean(string key, bool defaultValue)
        {
            bool value;
            return booleans.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetProfileBoolean(string key, bool value)
        {
            booleans[key] = value;
        }

        public static bool IsCompleted(string levelName)
        {
            return completed.Contains(levelName);
        }

        public static void SetCompleted(string levelName, bool value)
        {
            if (value)
                completed.Add(levelName);
            else
                completed.Remove(levelName);
        }
    }

    public static class MadLevel
    {
        public static string currentLevelName { get; set; }

        /// <summary>The scene is loaded by the engine at the end of the frame.</summary>
        public static void LoadLevelByName(string levelName)
        {
            currentLevelName = levelName;
            Engine.LoadScene(levelName);
        }
    }
}
