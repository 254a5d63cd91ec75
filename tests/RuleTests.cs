// The rules and error paths the jobs rest on, one test a group.
using System;
using System.IO;
using LanleRex;
using ObraNor;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Each test uses the same harness to push one area into its edge cases: the grid, the editor, ads,
/// the wheel, daily rewards and level progress. The cases include refused commands, capped input,
/// skipped or failed ad results, wrap-around and state that must survive a relaunch.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void Grid_SecondFlipBlanksSideBlocksStayFirstRunCounts()
    {
        New();
        // The first match in level 2 reads RUN. Pressing Space flips that row a second time, which
        // fills SUN as well and leaves row 0 empty.
        Run("type LoadLevel 2", "click Load", "tap 0 0", "tap 1 0", "wait 1");
        Assert.Equal("RUN", Row(0));
        Run("key Space", "wait 1");
        Assert.Equal(new[] { "SUN", "RUN", "____" }, Slots);
        Assert.Equal("", Row(0));
        // Tapping the side block and then a row tile leaves the block's letter unchanged, and row
        // 1 then reads B.
        Run("tap -1 1", "tap 0 1", "tap 0 0");
        Assert.Equal("B", Grid.instance.GetItem(-1, 1).activeChar);
        Assert.Equal("B", Row(1));
    }

    [Fact]
    public void Editor_BadNumberInAGameAndSizeCap()
    {
        New();
        // Clears the message before every command, so an old message cannot make an assertion
        // pass.
        string Says(string command)
        {
            EditorHandler.instance.messageText.text = "";
            Run(command);
            return Text("MessageText");
        }
        // A height of 25 is capped at 20, both in the field and on the grid. The non-numeric save
        // number and level 0 both produce the error message.
        Run("type SaveLevel x", "type LoadLevel 0", "type Height 25", "type Width 2", "click Set");
        Assert.Equal("20", Get<UnityEngine.UI.InputField>("Height").text);
        Assert.Equal((2, 20), (Grid.instance.Width, Grid.instance.Height));
        Assert.Equal("error - check level", Says("click Save"));
        Assert.Equal("error - check level", Says("click Load"));
        Run("click EditorPlay", "type SaveLevel 4", "type LoadLevel 1");
        Assert.Equal("you are in a game", Says("click Save"));
        Assert.Equal("you are in a game", Says("click Load"));
        // While a game is running, Save and Load are refused: no 4.json is written and no game is
        // started.
        Assert.False(GameHandler.instance.inGame); // a refused load starts no game
        Assert.False(File.Exists(Path.Combine(dir, "Levels", "4.json")));
        Assert.Equal(60, Grid.instance.Items.Count);
    }

    [Fact]
    public void Ads_UnityVideoPaysOnlyWhenFinishedAndHintNeedsALevel()
    {
        // NoFill takes away the AdMob reward, so SpinCoins is paid through the Unity video
        // instead. A Finished result pays 20, while Skipped and Failed pay nothing.
        GoogleMobileAds.Api.MobileAds.NoFill = true;
        New();
        Run("click SpinCoins");
        Assert.Equal(20, Currency);
        Advertisement.NextResult = ShowResult.Skipped;
        Run("click SpinCoins");
        Advertisement.NextResult = ShowResult.Failed;
        Run("click SpinCoins");
        Assert.Equal(20, Currency);
        Advertisement.NextResult = ShowResult.Finished;
        // Using Hint outside a level still logs the rewarded-total event, but not the free-hint
        // event.
        Run("click Hint");
        Assert.Contains("Ad : Rewarded Total", AppsFlyer.trackedEvents);
        Assert.DoesNotContain("Ad : Rewarded Free Hint Used", AppsFlyer.trackedEvents);
    }

    [Fact]
    public void Wheel_PaidSpinTooFewCoinsCountdownAndFocus()
    {
        New();
        Run("click Spin", "wait 5");
        Assert.Matches(@"^23:59:\d+$", Text("FreeSpinTimer"));
        Run("click Collect", "wait 2");
        PlayerInfo.instance.SubtractCurrency(Currency);
        // With zero coins, a paid spin opens Popup5 and the wheel does not start. With 60 coins,
        // the spin starts and costs 50, leaving 10.
        Run("click Spin");
        Assert.NotNull(Find("Popup5"));
        Assert.False(LuckyWheel.instance.spinning);
        PlayerInfo.instance.AddCurrency(60);
        Run("click Spin");
        Assert.True(LuckyWheel.instance.spinning);
        Assert.Equal(10, Currency);
        // Losing focus saves a spin count of 0. Key S adds a spin, and regaining focus brings
        // Spins back to the saved 0.
        Run("focus off");
        Assert.Equal(0, PlayerPrefs.GetInt(LuckyWheel.SPINS_COUNT, -1));
        Run("key S");
        Assert.Equal(1, LuckyWheel.instance.Spins);
        Run("focus on");
        Assert.Equal(0, LuckyWheel.instance.Spins);
    }

    [Fact]
    public void Daily_OneClaimADayAndBackToDay1AfterTheLast()
    {
        New();
        // A claim made on the last day (7) pays 10 and starts over at day 1. The second Claim on
        // the same day changes nothing.
        PlayerPrefs.SetInt(DailyRewards.DAY_KEY, 7);
        Run("click Claim", "click Claim");
        Assert.Equal(1, PlayerPrefs.GetInt(DailyRewards.DAY_KEY));
        Assert.Equal(10, PlayerPrefs.GetInt("MY_REWARD_KEY"));
    }

    [Fact]
    public void Progress_EarlierLevelKeepsLastLevelAndLastNextShowsSelect()
    {
        New();
        // Clicking Next after the last level opens the level list for the Sky theme, which holds
        // Level 3 but not Level 1.
        Run("type LoadLevel 2", "click Load", "click Next", "wait 3", "tap 1 0", "tap 0 1", "wait 1", "click Next", "wait 3");
        Assert.Equal("Sky", Text("ThemeTitle"));
        Assert.NotNull(Find("Level 3"));
        Assert.Null(Find("Level 1"));
        Run("click Play", "click Level 1", "wait 1");
        Run(Solve1);
        // Replaying level 1 keeps lastLevel at 3 rather than lowering it, both in the save and in
        // memory.
        Assert.Equal(3, ES2.Load<int>("lastLevel"));
        Assert.Equal(3, PlayerInfo.instance.playerData.progress.lastLvl);
        Again();
        Run("type LoadLevel 3", "click Load", "tap 1 0", "tap 0 1", "wait 1", "click Next", "wait 3");
        Assert.Equal("Meadow", Text("ThemeTitle"));
    }
}
