using System.Collections.Generic;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The tab-separated configs under Resources/Config. Each row is kept whole under its column 0,
    /// so the callers' column numbers are the file's.
    /// </summary>
    public static class ConfigMgr
    {
        public static Dictionary<string, string[]> ScoreConfig, SkinConfig, HoleLevelConfig, CameraConfig, UserLevelConfig, RewardXing;
        public static string[] Titles;

        public static void Init()
        {
            ScoreConfig = Load("ScoreConfig");
            SkinConfig = Load("SkinConfig");
            HoleLevelConfig = Load("HoleLevelConfig");
            CameraConfig = Load("CameraConfig");
            UserLevelConfig = Load("UserLevelConfig");
            RewardXing = Load("RewardXing");
            Titles = Lines("Titles").ToArray();
        }

        /// <summary>
        /// The non-empty lines of a config that are not # comments, without their line ends.
        /// </summary>
        public static List<string> Lines(string name)
        {
            var lines = new List<string>();
            foreach (var line in Resources.Load<TextAsset>("Config/" + name).text.Split('\n'))
            {
                string row = line.TrimEnd('\r');
                if (row.Length > 0 && !row.StartsWith("#")) lines.Add(row);
            }
            return lines;
        }

        private static Dictionary<string, string[]> Load(string name)
        {
            var table = new Dictionary<string, string[]>();
            foreach (var row in Lines(name))
            {
                string[] columns = row.Split('\t');
                table[columns[0]] = columns;
            }
            return table;
        }
    }
}
