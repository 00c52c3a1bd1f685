using System.Collections.Generic;
using System.Linq;

namespace BlackHole
{
    /// <summary>The holes of the match, as SceneMgr lays them out.</summary>
    public static class PlayerPool
    {
        public static readonly List<BasePlayer> Players = new List<BasePlayer>();

        /// <summary>Best first: by score in mode 1; in mode 2 the holes still in play by hole level, then the eaten ones.</summary>
        public static List<BasePlayer> GetPlayers()
        {
            Players.RemoveAll(p => p == null);
            if (CommonData.GameMode == 2)
                return Players.OrderBy(p => !InPlay(p)).ThenByDescending(p => p.HoleLevel).ToList();
            return Players.OrderByDescending(p => p.Score).ToList();
        }

        public static bool IsPlayer(BasePlayer player)
        {
            return player == SceneMgr.Instance.Player;
        }

        /// <summary>The holes still in play, the player's own included.</summary>
        public static int GetOtherPlayerCount()
        {
            return Players.Count(InPlay);
        }

        public static int GetPlayerRank()
        {
            return 1 + Players.Count(p => InPlay(p) && !IsPlayer(p));
        }

        /// <summary>An eaten hole waits to come back in mode 1; in mode 2 it is put away, out of the match.</summary>
        private static bool InPlay(BasePlayer player)
        {
            return player != null && player.gameObject.activeSelf;
        }
    }
}
