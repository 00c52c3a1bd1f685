/*
 * Checks the ad flows from a fresh boot by reading what the program prints for each ad placement,
 * such as show ad and hide ad lines. The receive-skin and remove-ads tests open a panel, play its
 * video, then check the menu buttons and saved state.
 */
using BlackHole;
using KEngine;
using Xunit;

public class AdsTests
{
    [Fact]
    public void FirstBannerIsSwallowedAndStartHidesIt()
    {
        Game.Boot();
        Assert.DoesNotContain("show ad holebanner", Game.Log);
        Assert.Contains("hide ad holebanner", Game.Run("click Btn_Start"));
    }

    [Fact]
    public void ReceiveSkinVideoGivesSkinSevenAsNew()
    {
        Game.Boot();
        Assert.True(Game.Menu.ReceiveBtnObj.activeSelf);
        Assert.Contains("show ad mingripifu", Game.Run("click Btn_Receive", "click Btn_Video"));
        Assert.True(HoleDataMgr.UserData.GetSkin(7).NewUnlock);
        Assert.Equal("1", Game.Menu.UnLockCountLabel.text);
        Assert.True(Game.Menu.UnLockCountLabel.gameObject.activeSelf);
        Assert.False(Game.Menu.ReceiveBtnObj.activeSelf);
    }

    [Fact]
    public void RemoveAdsVideoEndsAdsForTheDayAcrossARestart()
    {
        Game.Boot();
        Assert.True(Game.Menu.AdsBtnObj.activeSelf);
        Assert.Contains("show ad qugaunggao", Game.Run("click Btn_Ads", "click Btn_Video"));
        Assert.False(Game.Menu.AdsBtnObj.activeSelf);
        Assert.Null(Game.Active<UiAdvertisingPanel>());
        // Restart quits and boots again with the prefs file kept and the singletons made anew, so
        // IsRemoveAdsToday has to come back from what was saved.
        Game.Restart();
        Assert.True(Singleton<AdsManager>.Instance.IsRemoveAdsToday);
        Assert.False(Game.Menu.AdsBtnObj.activeSelf);
        Game.Menu.Show();
        Assert.DoesNotContain("show ad", Game.Log);
    }
}
