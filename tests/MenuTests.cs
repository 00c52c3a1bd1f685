/*
 * Drives the game's start menu through the Game test harness and checks what the player sees and
 * what is saved. Each test boots a fresh game, sends scripted commands such as clicks, toggles and
 * waits through Game.Run, then reads panel widgets, HoleDataMgr.UserData and engine settings.
 * Persistence is tested by calling Game.Restart or Game.Boot with kept prefs and checking the
 * values that come back. Legacy prefs and stored login data go in as JSON through Game.Boot, so
 * conversion and unlock rules are checked without playing.
 */
using System.Linq;
using BlackHole;
using KEngine;
using KEngine.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test calls Game.Boot first, so no state carries over from an earlier test.
/// </summary>
public class MenuTests
{
    [Fact]
    public void NewUserSeesTheMenuWithTheFirstRankAndTheFirstSkins()
    {
        Game.Boot();
        string screen = Game.Run("screen");
        Assert.Contains("Lab_MaxScore: 最高分:0", screen);
        Assert.Contains("Input_Name: 大神留个名吧", screen);
        Assert.DoesNotContain("[Error]", Game.Log);
        // Badge 1 is visible with one star and badge 2 is hidden, the starting rank for a new
        // user.
        Assert.True(Game.Menu.TrBedge.Find("1").gameObject.activeSelf);
        Assert.Equal(1, Game.Stars(Game.Menu.TrBedge, "1"));
        Assert.False(Game.Menu.TrBedge.Find("2").gameObject.activeSelf);
        // Skins 0 to 6 are owned from the start. Later tests rely on this: skin 3 can be chosen
        // without unlocking, and skin 9 is locked.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, HoleDataMgr.UserData.SkinList.Select(s => s.SkinId));
    }

    [Fact]
    public void SettingsPanelIsRebuiltAfterCloseAndItsSettingsSurviveARestart()
    {
        Game.Boot();
        Game.Run("click Btn_Setting");
        var first = Game.Menu.settingPanel;
        Assert.True(first.gameObject.activeInHierarchy);
        Assert.Equal("开", first.Lab_open.text);
        Game.Run("toggle Obj_ShockSwitch");
        Assert.Equal("关", first.Lab_open.text);
        var light = SceneMgr.Instance.FollowCamera.GetComponentInChildren<Light>();
        // Each click of Btn_Graphic moves to the next level in a loop: high (5), low (1), medium
        // (3), then high again. The scene light is on at every level except low.
        foreach (var (label, quality) in new[] { ("高", 5), ("低", 1), ("中", 3), ("高", 5), ("低", 1) })
        {
            Game.Run("click Btn_Graphic");
            Assert.Equal(label, first.Lab_GraphicLevel.text);
            Assert.Equal(quality, QualitySettings.GetQualityLevel());
            Assert.Equal(label != "低", light.enabled);
        }
        Game.Run("click Btn_Close");
        // Closing the panel destroys it rather than hiding it, so the next click on Btn_Setting
        // builds a new instance.
        Assert.True(Game.Menu.settingPanel == null);
        Game.Run("click Btn_Setting");
        Assert.True(Game.Menu.settingPanel != null && Game.Menu.settingPanel != first);

        // After a restart, the vibration switch set above stays off, and the low graphics level
        // and its unlit camera are restored.
        Game.Restart();
        Assert.Equal(0, HoleDataMgr.UserData.setting.ShockOpen);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.False(SceneMgr.Instance.FollowCamera.GetComponentInChildren<Light>().enabled);
        Game.Run("click Btn_Setting");
        Assert.Equal("关", Game.Menu.settingPanel.Lab_open.text);
        Assert.Equal("低", Game.Menu.settingPanel.Lab_GraphicLevel.text);
    }

    [Fact]
    public void ModeChooserSavesAndAppliesTheModeAndItsBackgroundChangesNothing()
    {
        Game.Boot();
        // A wait of 0.4 s leaves the chooser still open. Another 0.2 s, 0.6 s in total, is past
        // its 0.5 s close delay.
        Game.Run("click Btn_GameModel", "wait 1", "click Btn_Tr_2", "wait 0.4");
        var chooser = Game.Menu.GetChildPanel<UIModelChoose>();
        Assert.True(chooser.gameObject.activeSelf, "the chooser waits 0.5 s before it closes");
        Game.Run("wait 0.2");
        Assert.False(chooser.gameObject.activeSelf);
        Assert.Equal(2, HoleDataMgr.UserData.GameModel);
        Assert.Equal(2, CommonData.GameMode);

        Game.Run("click Btn_GameModel", "wait 1");
        var reopened = Game.Active<UIModelChoose>();
        // The chosen mode's tile is drawn at 240x280 and the others at 220x260.
        Assert.Equal(new Vector2(240, 280), ((RectTransform)reopened.TrContent.Find("Tr_2")).sizeDelta);
        Assert.Equal(new Vector2(220, 260), ((RectTransform)reopened.TrContent.Find("Tr_1")).sizeDelta);
        // Clicking the background closes the chooser and keeps mode 2.
        Game.Run("click Btn_Bg0");
        Assert.False(reopened.gameObject.activeSelf);
        Assert.Equal(2, HoleDataMgr.UserData.GameModel);

        Game.Restart();
        Assert.Equal(2, CommonData.GameMode);
    }

    [Fact]
    public void LockedSkinShowsItsConditionAndAnOwnedOneStaysCurrentAfterARestart()
    {
        Game.Boot();
        Game.Run("click Btn_Skin", "click Btn_Skin9");
        var tips = Game.Active<UiSkinTipsPanel>();
        // Column 3 of skin 9's config holds its unlock condition. The progress line names the
        // player's current rank, taken from column 2 of level 1.
        Assert.Equal(ConfigMgr.SkinConfig["9"][3], tips.LabContent.text);
        Assert.Contains("当前段位：" + ConfigMgr.UserLevelConfig["1"][2], tips.LabCurProgress.text);
        Assert.NotEqual(9, HoleDataMgr.UserData.CurSkin);

        // Skin 3 is owned, so clicking it selects it and no tips panel opens.
        Game.Run("click Btn_Skin3");
        Assert.Null(Game.Active<UiSkinTipsPanel>());
        Game.Run("click Btn_Skin9", "click Btn_Close", "click Btn_Skin");
        Assert.Null(Game.Active<UiSkinTipsPanel>());
        Assert.Equal(3, HoleDataMgr.UserData.CurSkin);
        // Paused and then killed by the phone: the pause has saved it.
        EngineHost.Pause(true);
        Game.Boot(keepPrefs: true);
        Assert.Equal(3, HoleDataMgr.UserData.CurSkin);
        Assert.Equal("Skin3", Game.Menu.Mediator.Skin.SkinObj.name);
    }

    [Fact]
    public void OldPrefsAreConvertedOnceWithTheirSkinsAndNoNotice()
    {
        // Legacy prefs hold loose keys. Level 9 meets skin 9's threshold of 9, and a max score of
        // 120000 meets skin 11's 110000. Skin 10 needs level 15, so it stays locked.
        Game.Boot(prefsJson: "{\"ints\":{\"PlayerLevel\":9,\"MaxScore\":120000,\"Skin12\":9},\"strings\":{\"PlayerName\":\"老玩家\"}}");
        string screen = Game.Run("screen");
        Assert.Contains("Input_Name: 老玩家", screen);
        Assert.Contains("最高分:120000", screen);
        var owned = HoleDataMgr.UserData.SkinList.Select(s => s.SkinId).ToList();
        Assert.Contains(9, owned);
        Assert.Contains(11, owned);
        Assert.Contains(12, owned);
        Assert.DoesNotContain(10, owned);
        // Skins gained by conversion raise neither the unlock notice nor the unlock counter.
        Assert.False(PanelRoot.TipsPanel.GetChildPanel<UiSkinUnlockTipsPanel>().gameObject.activeSelf);
        Assert.False(Game.Menu.UnLockCountLabel.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(-1, 8)]
    [InlineData(0, 7)]
    [InlineData(-2, 1)]
    public void LoginDaysCountOnlyConsecutiveDays(int lastLoginDaysAgo, int expectedCount)
    {
        var last = System.DateTime.Now.AddDays(lastLoginDaysAgo);
        // The date is packed as year*10000 + month*100 + day, an eight-digit number in that order.
        int day = last.Year * 10000 + last.Month * 100 + last.Day;
        string data = "{\"LoignTime\":" + day + ",\"LoignCount\":7}";
        // The user data is itself a JSON string, so it is serialized a second time and stored as
        // the string value of HoleUserData.
        Game.Boot(prefsJson: "{\"strings\":{\"HoleUserData\":" + System.Text.Json.JsonSerializer.Serialize(data) + "}}");
        // With a count of 7: a last login yesterday gives 8, one today gives 7, and a gap of two
        // days resets the count to 1.
        Assert.Equal(expectedCount, HoleDataMgr.UserData.LoignCount);
        // Skin 7 wants 7 days in a row, skin 8 at least 8.
        Assert.Equal(expectedCount >= 7, HoleDataMgr.UserData.GetSkin(7) != null);
        Assert.Equal(expectedCount == 8, HoleDataMgr.UserData.GetSkin(8) != null);
    }

    [Fact]
    public void SkinThresholdsFollowTheUnlockRules()
    {
        Game.Boot();
        var user = HoleDataMgr.UserData;
        // Sets the user counter that each unlock rule reads, using the same mapping as the
        // thresholds array below.
        void Set(int skin, int value)
        {
            switch (skin)
            {
                case 7: case 8: user.LoignCount = value; break;
                case 9: case 10: user.Level = value; break;
                case 11: user.MaxScore = value; break;
                case 12: user.EateLouMaxCount = value; break;
                case 13: user.EateCarMaxCount = value; break;
                case 14: user.EatePeopleMaxCount = value; break;
                case 15: user.EatePoliceMaxCount = value; break;
                case 16: user.KillMaxCount = value; break;
            }
        }
        // Holds the thresholds for skins 7 to 16 in order, which must match column 4 of
        // SkinConfig.
        var thresholds = new[] { 6, 8, 9, 15, 110000, 9, 12, 10, 7, 16 };
        for (int skin = 7; skin <= 16; skin++)
        {
            // Skin 7 needs one more than its configured value: threshold 6 means 7 days. Every
            // other skin unlocks at exactly its threshold.
            int threshold = thresholds[skin - 7], needed = skin == 7 ? threshold + 1 : threshold;
            Assert.Equal(threshold.ToString(), ConfigMgr.SkinConfig[skin.ToString()][4]);
            Set(skin, needed - 1);
            Assert.False(HoleDataMgr.IsUnlock(skin), "skin " + skin);
            Set(skin, needed);
            Assert.True(HoleDataMgr.IsUnlock(skin), "skin " + skin);
        }
        // IsUnlock returns false for base skin 3 even though that skin is owned from the start.
        Assert.False(HoleDataMgr.IsUnlock(3));
    }

    [Fact]
    public void ExperienceThatCrossesALevelShowsTheLevelUpPanelAndMovesTheBadge()
    {
        Game.Boot();
        // Column 1 of UserLevelConfig holds the experience a level needs.
        int first = int.Parse(ConfigMgr.UserLevelConfig["1"][1]), second = int.Parse(ConfigMgr.UserLevelConfig["2"][1]);
        Game.Menu.Mediator.AddExp(first - 1);
        Assert.Equal(1, Game.Menu.Mediator.Level);
        // first-1 plus 3 is first+2. The level rises to 2, and the 2 extra points carry over as
        // CurExp.
        Game.Menu.Mediator.AddExp(3);
        Assert.Equal(2, HoleDataMgr.UserData.Level);
        Assert.Equal(2, HoleDataMgr.UserData.CurExp);
        var up = Game.Menu.GetChildPanel<UiUpLevelPanel>();
        Assert.True(up.gameObject.activeSelf);
        Assert.Equal("Lv.2", up.LabLevel.text);
        Assert.Equal(ConfigMgr.UserLevelConfig["1"][2], up.LabCurLevel.text);
        Assert.Equal(ConfigMgr.UserLevelConfig["2"][2], up.LabNextLevel.text);
        // Level 2 still shows badge 1, now with two stars. The slider shows 2 out of level 2's
        // requirement.
        Assert.Equal(2, Game.Stars(Game.Menu.TrBedge, "1"));
        Assert.Equal(2f / second, Game.Menu.ExpSlider.value, 3);
        // A very large gain moves through many levels in one call and ends at level 21.
        Game.Menu.Mediator.AddExp(100000);
        Assert.Equal(21, HoleDataMgr.UserData.Level);
    }
}
