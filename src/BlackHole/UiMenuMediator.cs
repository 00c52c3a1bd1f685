/*
 * Holds the menu's hole-skin preview object, which survives scene loads, and the player's level
 * progress. AddExp adds experience, climbs levels through UserLevelConfig up to 21, refreshes the
 * menu panel's level display and lets HoleDataMgr unlock skins. Showing and hiding the skin
 * chooser and the receive-skin panel also go through here.
 */
using KEngine.UI;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// Menu logic: the hole-skin preview, the player's level and experience, and the skin panels.
    /// </summary>
    public class UiMenuMediator : UiMediator
    {
        public HoleSkin Skin;

        public int Level
        {
            get { return HoleDataMgr.UserData.Level; }
        }

        public override void Awake()
        {
            base.Awake();
            // The preview stands where the camera rig looks by default.
            GameObject skinObj = new GameObject("MenuHoleSkin");
            skinObj.transform.position = new Vector3(55, 0, 39);
            // The preview outlives scene loads; InitHoleSkin activates it and loads the current
            // skin.
            DontDestroyOnLoad(skinObj);
            Skin = skinObj.AddComponent<HoleSkin>();
        }

        public void InitHoleSkin()
        {
            Skin.gameObject.SetActive(true);
            Skin.Change(HoleDataMgr.UserData.CurSkin);
            UpdatePlayerInfo();
        }

        /// <summary>
        /// Column 1 of a level's row is the experience that ends it; the rest carries over.
        /// </summary>
        public void AddExp(int exp)
        {
            UserData data = HoleDataMgr.UserData;
            int oldLevel = data.Level;
            data.CurExp += exp;
            // Say level 1 needs 100 and level 2 needs 200. Adding 250 at level 1 with 0 experience
            // gives 250, then 150 at level 2, and the loop stops since 150 < 200. At level 21
            // experience only accumulates.
            while (data.Level < 21 && data.CurExp >= MaxExp(data.Level))
            {
                data.CurExp -= MaxExp(data.Level);
                data.Level++;
            }
            // The level-up panel appears only when at least one level was gained, and it shows the
            // final level.
            if (data.Level > oldLevel) Panel.GetChildPanel<UiUpLevelPanel>().UpdateUpLevelInfo(data.Level);
            UpdatePlayerInfo();
            // Skin unlocks are checked after the level has been updated.
            HoleDataMgr.UnLockNewSkinAndNotice();
        }

        public void ActiveChangeSkinPanel(bool state)
        {
            Active(Panel.GetChildPanel<UiChangSkinPanel>(), state);
        }

        public void ActiveReceiveSkinPanel(bool state)
        {
            Active(Panel.GetChildPanel<UiReceiveSkinPanel>(), state);
        }

        private static void Active(UiPanel panel, bool state)
        {
            if (state) panel.Show();
            else panel.Hide();
        }

        private void UpdatePlayerInfo()
        {
            ((UiMenuPanel)Panel).UpdatePlayerInfo(Level, HoleDataMgr.UserData.CurExp, MaxExp(Level));
        }

        private static int MaxExp(int level)
        {
            // Throws if the level has no row or if column 1 is not a number.
            return int.Parse(ConfigMgr.UserLevelConfig[level.ToString()][1]);
        }
    }
}
