/*
 * Plays whole matches through the Game driver and checks what the screens, players, scores and
 * saved data show. Each test boots as a new user and steers with typed commands such as click,
 * drag, wait and screen, at times resizing or placing holes directly to force a swallow. Timed
 * mode ends after two minutes with a ranked results panel; survival ends when the player or every
 * rival is eaten. The other tests cover growth by eating, the map's edge, respawning players,
 * houses and ships, see-through buildings, rival arrows and the scene tools menu.
 */
using System.Collections.Generic;
using System.Linq;
using BlackHole;
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Throws when no UiPlayPanel is active, as Game.Active then gives null.
    /// </summary>
    static string Text(string name) => Game.Active<UiPlayPanel>().transform.GetTextByName(name).text;

    /// <summary>
    /// Counts arrow objects whether active or hidden, so a count of 0 means they were destroyed,
    /// not just hidden.
    /// </summary>
    static int Arrows => EngineHost.Objects.Count(go => go.name == "Arrow(Clone)");

    [Fact]
    public void TimedMatchRunsFromCountdownToResultsAndBackToTheMenu()
    {
        Game.Boot();
        // One point short of the first level's threshold, so this match's reward must lift the
        // user to level 2, as checked once back at the menu.
        HoleDataMgr.UserData.CurExp = int.Parse(ConfigMgr.UserLevelConfig["1"][1]) - 1;
        Game.Run("type Input_Name Tester", "click Btn_Start", "wait 2.5");
        // The player and six rivals.
        Assert.Equal(7, PlayerPool.Players.Count);
        var spawns = PlayerPool.Players.Select(p => p.transform.position).ToList();
        // Each spawn has only itself within 3 units, so no two holes start closer than that.
        Assert.All(spawns, a => Assert.Equal(1, spawns.Count(b => Vector3.Distance(a, b) < 3)));
        // The name list has no repeats, and the six rivals take six different names from it.
        Assert.Equal(ConfigMgr.Lines("RobotName").Count, ConfigMgr.Lines("RobotName").Distinct().Count());
        Assert.Equal(6, PlayerPool.Players.Select(p => p.PlayerName).Where(n => ConfigMgr.Lines("RobotName").Contains(n)).Distinct().Count());
        Assert.Equal("Tester", Game.Player.PlayerName);
        // With 2.5 seconds gone the countdown reads 3, then 2, 1 and 0 a second apart; at 6.5
        // seconds the start panel is gone.
        foreach (var count in new[] { "3", "2", "1", "0" })
        {
            Assert.Equal(count, Text("Lab_StartGameDownTime"));
            Game.Run("wait 1");
        }
        Assert.Null(Game.Active<UiPlayGameStartPanel>());
        // The timed match lasts two minutes; a second later the clock reads 01:59.
        Assert.Equal("02:00", Text("Lab_DownTime"));
        Game.Run("wait 1");
        Assert.Equal("01:59", Text("Lab_DownTime"));
        string rows = Game.Run("screen");
        // Each leaderboard row reads rank, score with 分, then name; rows 0 and 2 hold ranks 1 and
        // 3.
        Assert.Matches(@"Tr_Players/0/LabScore: 1 - \d+分  \S+", rows);
        Assert.Matches(@"Tr_Players/2/LabScore: 3 - \d+分  \S+", rows);
        Assert.Equal(6, Arrows);

        // After 60, 90 and 111 seconds of play the HUD reads 01:00 with 60秒, then 30秒, then a bare
        // 9 for the last seconds.
        Game.Run("wait 59");
        Assert.Equal("01:00", Text("Lab_DownTime"));
        Assert.Equal("60秒", Text("RestTimeTipsLabel"));
        Game.Run("wait 30");
        Assert.Equal("30秒", Text("RestTimeTipsLabel"));
        Game.Run("wait 21");
        Assert.Equal("9", Text("Lab_RestTimeTips"));
        // Only the first of GetPlayers wears the crown, and by now some rival has scored and grown
        // past level 1.
        var leaders = PlayerPool.GetPlayers();
        Assert.True(leaders[0].HuangguanObj.activeSelf);
        Assert.All(leaders.Skip(1), p => Assert.False(p.HuangguanObj.activeSelf));
        Assert.Contains(leaders, p => p != Game.Player && p.Score > 0 && p.HoleLevel > 1);

        // At 120 seconds the results panel replaces the HUD and the arrows are destroyed.
        Game.Run("wait 9");
        var results = Game.Active<UiSettlementPanel>();
        Assert.NotNull(results);
        Assert.Null(Game.Active<UiPlayPanel>());
        Assert.Equal(0, Arrows);
        var players = PlayerPool.GetPlayers();
        var grid = results.transform.GetChildByName("Tr_ItemGrid");
        // Row i of the results grid shows players[i], in the order GetPlayers gives.
        for (int i = 0; i < 7; i++)
            Assert.Equal(players[i].Score + "分  " + players[i].PlayerName, grid.GetChild(i).GetTextByName("LabScore").text);
        // rank is 0-based: it indexes Titles and the grid rows, while the logged result adds 1.
        int rank = players.IndexOf(Game.Player);
        Assert.Equal(ConfigMgr.Titles[rank], results.transform.GetTextByName("Lab_Title").text);
        Assert.True(grid.GetChild(rank).GetChildByName("BlockImage").gameObject.activeSelf);
        // For a new user this first score is also the best one.
        Assert.Equal(Game.Player.Score, HoleDataMgr.UserData.MaxScore);
        Assert.Contains("EventResult level:2 rank:" + (rank + 1), Game.Log);

        // Continuing plays the continue ad and reaches the menu within 11 seconds, showing the
        // best score, level 2 with its Lv.2 label and two stars on badge rank 1, with the player
        // list emptied.
        string back = Game.Run("click Btn_Continue", "wait 11");
        Assert.Contains("show ad jixuyouxi", back);
        Assert.True(Game.Menu.gameObject.activeSelf);
        Assert.Contains("最高分:" + HoleDataMgr.UserData.MaxScore, Game.Run("screen"));
        Assert.Equal(2, HoleDataMgr.UserData.Level);
        Assert.Equal("Lv.2", Game.Menu.GetChildPanel<UiUpLevelPanel>().LabLevel.text);
        Assert.Equal(2, Game.Stars(Game.Menu.TrBedge, "1"));
        Assert.Empty(PlayerPool.GetPlayers());
    }

    [Fact]
    public void SurvivalMatchEndsWhenThePlayerIsEatenAndANewOneEndsWhenEveryRivalIs()
    {
        Game.Boot();
        Game.StartMatch(2);
        // A survival HUD shows the rivals left instead of a clock.
        Assert.Equal("<size=36>6个对手</size>", Text("Lab_DownTime"));
        // Each rival chases a target of its own, so none stands on another's spot.
        for (int i = 0; i < 5; i++)
        {
            Game.Run("wait 2");
            var apart = PlayerPool.Players.Where(p => p != Game.Player && !p.IsDead).ToList();
            Assert.All(apart, a => Assert.Single(apart, b => Vector3.Distance(a.transform.position, b.transform.position) < 1));
        }
        // Survival rows show each player's level instead of a score.
        Assert.Matches(@"Tr_Players/0/LabScore: 玩家级别:\d+ - \S+", Game.Run("screen"));
        var rival = PlayerPool.Players.First(p => p != Game.Player);
        // A rival grown to hole 5 and set on the player eats it within 0.1 seconds, ending the
        // match with the player last of 7.
        rival.SetHole(5);
        rival.transform.position = Game.Player.transform.position;
        Game.Run("wait 0.1");
        var results = Game.Active<UiSurvivalSettlementPanel>();
        Assert.Equal("游戏结束", results.TitleLab.text);
        // The eater's name is shown in its own hole colour, trimmed of surrounding spaces.
        Assert.Equal($"被<color=#{rival.HoleColor.Trim()}><size=80>{rival.PlayerName}</size></color>吞了T_T", results.BeEatLab.text);
        Assert.Equal("7", results.RankLab.text);
        // The 7th-place reward comes from column 1 of RewardXing row 7 and, for a new user, is the
        // whole experience.
        Assert.Equal(ConfigMgr.RewardXing["7"][1], results.RewardLab.text);
        Assert.Equal(int.Parse(ConfigMgr.RewardXing["7"][1]), HoleDataMgr.UserData.CurExp);

        // A second match must start clean: seven player objects, one play panel and no leftover
        // results panel.
        Game.Run("click Btn_Continue", "wait 11");
        Game.StartMatch(2);
        Assert.Equal(7, EngineHost.Objects.Count(go => go.GetComponent<BasePlayer>() != null));
        Assert.Single(EngineHost.Objects, go => go.GetComponent<UiPlayPanel>() != null);
        Assert.Null(Game.Active<UiSurvivalSettlementPanel>());
        // With hole 10, each rival set on the player in turn is eaten within 0.1 seconds; the last
        // one wins the match in first place, with no error logged and no eaten-by line.
        Game.Player.SetHole(10);
        foreach (var other in PlayerPool.GetPlayers().Where(p => p != Game.Player))
        {
            other.transform.position = Game.Player.transform.position;
            Game.Run("wait 0.1");
        }
        results = Game.Active<UiSurvivalSettlementPanel>();
        Assert.Equal("大吉大利", results.TitleLab.text);
        Assert.DoesNotContain("[Error]", Game.Log);
        Assert.Equal("1", results.RankLab.text);
        Assert.False(results.BeEatLab.gameObject.activeSelf);
    }

    [Fact]
    public void SteeringSwallowsWhatTheHoleMayEatGrowsItAndStopsAtTheMapsEdge()
    {
        Game.Boot();
        Game.StartMatch();
        // Rivals are removed so only the player's hole moves and eats.
        foreach (var rival in PlayerPool.Players.Where(p => p != Game.Player)) Object.Destroy(rival.gameObject);
        var start = Game.Player.transform.position;
        // Holding the joystick straight up for 2 seconds moves the hole about 20 units along z and
        // not sideways, roughly 10 units a second.
        Game.Run("drag 0 300 2");
        var moved = Game.Player.transform.position - start;
        Assert.InRange(moved.z, 19, 21);
        Assert.InRange(moved.x, -0.1f, 0.1f);

        int before = Game.Player.Score;
        var scores = new List<int>();
        var owner = new object();
        EventControl.AddListener<int>(owner, "ScoreUpdate", scores.Add);
        var screens = new List<string>();
        // Steers to the nearest piece, up to 40 tries, stopping once the hole reaches level 2;
        // each ScoreUpdate gain must be a column 3 value of ScoreConfig.
        for (int i = 0; i < 40 && Game.Player.HoleLevel < 2; i++)
        {
            Game.SteerTo(Game.NearestEdible().position);
            screens.Add(Game.Run("wait 0.2", "screen"));
        }
        EventControl.RemoveListener(owner);
        var scoreValues = ConfigMgr.ScoreConfig.Values.Select(r => int.Parse(r[3])).ToList();
        Assert.All(scores, s => Assert.Contains(s, scoreValues));
        Assert.Equal(before + scores.Sum(), Game.Player.Score);
        // The first gain shows on some screen as a +N popup, and a vibrate 50 line is logged.
        Assert.Contains(screens, s => s.Contains(": +" + scores[0]));
        Assert.Contains("vibrate 50", Game.Log);
        Assert.Equal(2, Game.Player.HoleLevel);
        // Half a second after levelling up, the scale is the uniform size in column 2 of
        // HoleLevelConfig row 2, and the camera's local y and z come from columns 1 and 2 of
        // CameraConfig row 2.
        Game.Run("wait 0.5");
        Assert.Equal(Vector3.one * int.Parse(ConfigMgr.HoleLevelConfig["2"][2]), Game.Player.transform.localScale);
        var camera = SceneMgr.Instance.FollowCamera.SceneCamera.transform;
        Assert.Equal(new Vector3(0, float.Parse(ConfigMgr.CameraConfig["2"][1]), float.Parse(ConfigMgr.CameraConfig["2"][2])), camera.localPosition);

        // A piece whose name starts with 4 is not swallowed by a level-2 hole: after 2 seconds
        // over it, it is still active, on the ground and not slid along x.
        var big = EngineHost.Objects.First(go => go.name.StartsWith("4") && go.activeInHierarchy).transform;
        var bigAt = big.position;
        Game.SteerTo(big.position);
        Game.Run("wait 2");
        Assert.True(big.gameObject.activeInHierarchy);
        Assert.InRange(big.position.y, -0.01f, 0.01f);
        Assert.Equal(bigAt.x, big.position.x, 2);

        // A minute of steering right must stop at the map's edge: x at BoundaryDistance, or the
        // distance from the centre at SphereBoundary when the scene has a sphere boundary.
        Game.Run("drag 300 0 60");
        var at = Game.Player.transform.position;
        if (SceneMgr.Instance.SceneTools.SphereBoundary == null) Assert.Equal(CommonData.BoundaryDistance, at.x, 3);
        else Assert.Equal(CommonData.SphereBoundary, new Vector3(at.x, 0, at.z).magnitude, 1);
    }

    [Fact]
    public void VibrationOffGivesNoPulse()
    {
        Game.Boot();
        // ShockOpen 0 turns vibration off; steering until the first score must then log no vibrate
        // line.
        HoleDataMgr.UserData.setting.ShockOpen = 0;
        Game.StartMatch();
        for (int i = 0; i < 20 && Game.Player.Score == 0; i++)
        {
            Game.SteerTo(Game.NearestEdible().position);
            Game.Run("wait 0.2");
        }
        Assert.True(Game.Player.Score > 0);
        Assert.DoesNotContain("vibrate", Game.Log);
    }

    [Fact]
    public void PlayerEatenByABiggerRivalTurnsGreyAndComesBackAfterFiveSeconds()
    {
        Game.Boot();
        Game.StartMatch();
        var rivals = PlayerPool.Players.Where(p => p != Game.Player).ToList();
        // Only the first rival is kept.
        foreach (var other in rivals.Skip(1)) Object.Destroy(other.gameObject);
        var rival = rivals[0];
        int score = rival.Score;
        // Grown to hole 5 and set on the player, it eats it within 0.1 seconds for 5 points, then
        // is moved 60 units off the player's spot.
        rival.SetHole(5);
        rival.transform.position = Game.Player.transform.position;
        Game.Run("wait 0.1");
        rival.transform.position += new Vector3(60, 0, 0);
        Assert.True(Game.Player.IsDead);
        Assert.Equal(score + 5, rival.Score);
        // While dead the camera's grey effect is on and the HUD names the eater; that notice goes
        // after 3 seconds and the player returns after 5, in colour and with its hole shown.
        var grey = SceneMgr.Instance.FollowCamera.SceneCamera.GetComponent<GreyShaderController>();
        Assert.True(grey.enabled);
        var hud = Game.Active<UiPlayPanel>();
        Assert.True(hud.ObjResurrection.activeSelf);
        Assert.EndsWith(rival.PlayerName + "</size></color>吞了T_T", hud.ObjResurrection.GetTextByName("KilledLabel").text);
        Game.Run("wait 3");
        Assert.False(hud.ObjResurrection.activeSelf);
        Game.Run("wait 2");
        Assert.False(Game.Player.IsDead);
        Assert.False(grey.enabled);
        Assert.True(Game.Player.BlackHole.activeSelf);

        // Steered onto a smaller rival, the player eats it, and its record keeps the kill.
        Game.Player.HoleLevel = 10;
        Game.Player.SetHole(10);
        // Held still 5 units to the player's right, the rival is reached by half a second of
        // dragging right.
        rival.MoveSpeed = 0;
        rival.transform.position = Game.Player.transform.position + new Vector3(5, 0, 0);
        Game.Run("drag 100 0 0.5");
        Assert.True(rival.IsDead);
        Assert.Equal("吞噬1个对手", hud.LabKillPlayer.text);
        // The kill record is checked only after one more swallow and half a second.
        Game.SteerTo(Game.NearestEdible().position);
        Game.Run("wait 0.5");
        Assert.Equal(1, HoleDataMgr.UserData.KillMaxCount);
    }

    [Fact]
    public void HiddenBuildingTurnsSeeThroughAndArrowsPointAtRivalsUntilTheMatchEnds()
    {
        Game.Boot();
        Game.StartMatch();
        // Set 6 units behind the player along -z, the building's material switches to the Alpha
        // shader within 0.1 seconds, and back once moved 60 units further off.
        var building = EngineHost.Objects.First(go => go.name.StartsWith("4") && go.activeInHierarchy);
        building.transform.position = Game.Player.transform.position + new Vector3(0, 0, -6);
        Game.Run("wait 0.1");
        // materials[0] is the building's own copy, so its shader can be watched across both
        // changes.
        var material = building.GetComponent<MeshRenderer>().materials[0];
        Assert.Equal("Mobile/Diffuse Alpha", material.shader.name);
        building.transform.position += new Vector3(0, 0, -60);
        Game.Run("wait 0.1");
        Assert.Equal("Mobile/Diffuse", material.shader.name);

        // One arrow per rival; a rival 100 units off gets an active arrow tinted its SkinColor
        // after 0.02 seconds.
        Assert.Equal(6, Arrows);
        var far = PlayerPool.Players.First(p => p != Game.Player);
        far.transform.position = Game.Player.transform.position + new Vector3(0, 0, 100);
        Game.Run("wait 0.02");
        Assert.Contains(EngineHost.Objects, go => go.name == "Arrow(Clone)" && go.activeSelf && go.GetComponentInChildren<Image>().color.Equals(far.SkinColor));
        // Ending the game directly must destroy the arrows within 0.1 seconds.
        Game.Active<UiPlayMediator>().EndGame(null);
        Game.Run("wait 0.1");
        Assert.Equal(0, Arrows);
    }

    [Fact]
    public void SceneToolsMenuItemsClearAndLayOutTheAreas()
    {
        Game.Boot();
        // Clicking start loads the match scene, whose name prefixes the menu commands.
        Game.Run("click Btn_Start");
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        var tools = SceneMgr.Instance.SceneTools;
        // The area config gives 10 areas; clearing empties the list and the first nine slots under
        // Building, and loading puts one piece in each of those slots.
        Assert.Equal(10, tools.BuildingAreaList.Count);
        Game.Run($"menu {scene} Clear Buildings");
        Assert.Empty(tools.BuildingAreaList);
        Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(0, tools.Building.GetChild(i).childCount));
        Game.Run($"menu {scene} Load Buildings");
        Assert.Equal(10, tools.BuildingAreaList.Count);
        Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(1, tools.Building.GetChild(i).childCount));
        Assert.DoesNotContain("prefab is null", Game.Log);
        // A config that ends with a newline gives no slot an empty name.
        var areas = Resources.Load<TextAsset>("Config/buildingArea");
        string lines = areas.text;
        // text has no public setter, so it is set by reflection; Resources.Load caches by file, so
        // later loads of this config give this changed object, which the finally block restores
        // even when an assertion fails.
        typeof(TextAsset).GetProperty("text").SetValue(areas, lines + "\n");
        try
        {
            for (int i = 0; i < 3; i++)
                Game.Run($"menu {scene} Clear Buildings", $"menu {scene} Load Buildings", $"menu {scene} Set Building Attribute");
            Assert.DoesNotContain("[Error]", Game.Log);
        }
        finally { typeof(TextAsset).GetProperty("text").SetValue(areas, lines); }
        // Loading again over the laid-out areas throws; the start prints it and goes on.
        Assert.Contains("[Error] System.ArgumentOutOfRangeException", Game.Run($"menu {scene} Load Buildings"));
        // The next command still runs and echoes its prompt line.
        Assert.Contains("> screen", Game.Run("screen"));
    }

    [Fact]
    public void SwallowedHouseComesBackAfterThirtySecondsInSurvival()
    {
        Game.Boot();
        Game.StartMatch(2);
        // With hole 5, the nearest 3011 house is chased, 0.3 seconds a try for up to 10 tries,
        // until it is swallowed and hidden.
        Game.Player.HoleLevel = 5;
        Game.Player.SetHole(5);
        var house = Game.Player.ChaseBuildings.Where(t => t.name.StartsWith("3011"))
            .OrderBy(t => Vector3.Distance(t.position, Game.Player.transform.position)).First();
        var home = house.localPosition;
        for (int i = 0; i < 10 && house.gameObject.activeSelf; i++)
        {
            Game.SteerTo(house.position);
            Game.Run("wait 0.3");
        }
        Assert.False(house.gameObject.activeSelf);
        // After 3 seconds driving off plus 25 of waiting, about 28 seconds since the swallow, it
        // is still gone; 3 more bring it back at its first local position, kinematic again.
        Game.Run("drag 0 300 3", "wait 25");
        Assert.False(house.gameObject.activeSelf);
        Game.Run("wait 3");
        Assert.True(house.gameObject.activeSelf);
        Assert.Equal(home, house.localPosition);
        Assert.True(house.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void SwallowedShipScoresAndSailsAgainFromWhereItBegan()
    {
        Game.Boot();
        Game.Run("click Btn_Start");
        // The ship is found before the countdown ends and has moved once the match is under way at
        // 7.5 seconds.
        var ship = EngineHost.Objects.First(go => go.name == "8001_ship").transform;
        var home = ship.position;
        Game.Run("wait 7.5");
        Assert.NotEqual(home, ship.position);
        foreach (var rival in PlayerPool.Players.Where(p => p != Game.Player)) Object.Destroy(rival.gameObject);
        Game.Player.HoleLevel = 6;
        Game.Player.SetHole(6);
        // Let go at the rim while it falls, it stands on the ground again and sails on.
        Game.Player.transform.position = ship.position;
        // After 0.06 seconds under a hole-6 player the ship has sunk between 0.1 and 2 units.
        Game.Run("wait 0.06");
        Assert.InRange(ship.position.y, -2f, -0.1f);
        // Moving the player 60 units off lets go of the ship; within 0.1 seconds it stands at
        // height 0 and within 0.5 more it has moved.
        Game.Player.transform.position += new Vector3(60, 0, 0);
        Game.Run("wait 0.1");
        Assert.Equal(0, ship.position.y, 3);
        var slipped = ship.position;
        Game.Run("wait 0.5");
        Assert.NotEqual(slipped, ship.position);
        int score = Game.Player.Score;
        // Held over it a second, the ship scores column 3 of its ScoreConfig row, yet is active
        // again on the Building layer, and a second later is 0.5 to 5 units from where it started.
        Game.Player.transform.position = ship.position;
        Game.Run("wait 1");
        Assert.Equal(score + int.Parse(ConfigMgr.ScoreConfig["8001"][3]), Game.Player.Score);
        Assert.True(ship.gameObject.activeSelf);
        Assert.Equal(LayerMgr.Building, ship.gameObject.layer);
        Game.Run("wait 1");
        Assert.InRange(Vector3.Distance(home, ship.position), 0.5f, 5f);
    }
}
