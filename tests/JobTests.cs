// One test a job, each played through the start's commands.
using System;
using System.IO;
using System.Linq;
using LanleRex;
using ObraNor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds a fresh scene with New, drives it with text commands through Run (button
/// clicks, taps on grid cells, typed input, waits), and then reads results back from named scene
/// objects, singletons, saved keys and private fields fetched by reflection. Tests that need a
/// relaunch call Again, which starts a new scene on the same level and save folders, so anything
/// saved carries over. Solve1 clears level 1, so several tests use it to reach the level-complete
/// state before they check progress, coins or the next level.
/// </summary>
public class JobTests : SceneTest
{
    // The level button's "Overlay" image.
    private static bool Overlay(string level) => Find(level).transform.GetChild(1).GetComponent<Image>().enabled;

    /// <summary>
    /// Before any play, only Level 1 is clickable and only it has the overlay. After Solve1,
    /// reopening the list still shows two buttons, with the overlay moved to Level 2 and Level 2
    /// now clickable.
    /// </summary>
    [Fact]
    public void LevelSelectShowsThemeAndLocksFromLastLevel()
    {
        New();
        Run("click Play");
        Assert.Equal("Meadow", Text("ThemeTitle"));
        Assert.Equal("meadow", Get<Image>("ThemeSprite").sprite.name);
        Assert.Equal(2, Find("Levels").transform.childCount);
        Assert.True(Get<Button>("Level 1").interactable);
        Assert.False(Get<Button>("Level 2").interactable);
        Assert.True(Overlay("Level 1"));
        Run("click Level 1", "wait 1");
        Run(Solve1);
        Run("click Play");
        Assert.Equal(2, Find("Levels").transform.childCount);
        Assert.False(Overlay("Level 1"));
        Assert.True(Overlay("Level 2"));
        Assert.True(Get<Button>("Level 2").interactable);
    }

    [Fact]
    public void LevelButtonLoadsBoardSlotsAndBanner()
    {
        New();
        Run("click Play", "click Level 1", "wait 1");
        Assert.Equal("Level 1", Text("LevelText"));
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<Item>().Length);
        // Level 1 opens with its rows scrambled as ACT and DGO and both word slots blank, so the
        // two swaps in Solve1 are enough to clear it.
        Assert.Equal(new[] { "ACT", "DGO" }, new[] { Row(0), Row(1) });
        Assert.Equal(new[] { "___", "___" }, Slots);
        Assert.Equal(new Vector2(450, 180), Grid.instance.Board.sizeDelta);
        Assert.Equal(new Vector3(-90, -45, 0), Grid.instance.GetItem(0, 0).transform.localPosition);
        Assert.Equal(-270f, Find("LeftArrow").transform.position.x);
        // bannerView is private and is read through Field, so renaming it fails here at run time
        // (null FieldInfo) rather than at compile time.
        Assert.True(((GoogleMobileAds.Api.BannerView)Field(AdManager.instance, "bannerView")).IsShown);
    }

    /// <summary>
    /// Swapping (1,1) and (0,1) turns DGO into GDO, which is no word, so clicks stay enabled.
    /// Swapping A and C turns ACT into CAT, which fills the first slot and locks input until the
    /// one-second wait has emptied row 0.
    /// </summary>
    [Fact]
    public void TapsSwapAndAMatchingRowFlips()
    {
        New();
        Run("click Play", "click Level 1", "wait 1", "tap 1 1", "tap 0 1");
        Assert.Equal("GDO", Row(1));
        Assert.True(Grid.instance.canClick);
        Run("tap 0 0", "tap 1 0");
        Assert.Equal(new[] { "CAT", "___" }, Slots);
        Assert.False(Grid.instance.canClick);
        Run("wait 1");
        Assert.Equal("", Row(0));
        Assert.True(Grid.instance.canClick);
    }

    [Fact]
    public void LastWordCompletesOnceAndNextLoadsLevel2()
    {
        New();
        Run("click Play", "click Level 1", "wait 1");
        Run(Solve1);
        // Clearing level 1 saves lastLevel as 1, pays 30 coins and a rating of 5, and shows level
        // 1's fact. Assert.Single checks that LevelComplete was triggered exactly once, even
        // though both words matched.
        Assert.Equal(1, ES2.Load<int>("lastLevel"));
        Assert.Equal(30, Currency);
        Assert.Equal(5, ES2.Load<int>("rating"));
        Assert.Equal("Cats sleep for about two thirds of the day.", Text("FactText"));
        Assert.Single(GameHandler.instance.UIAnim.triggers, "LevelComplete");
        Assert.False(((GoogleMobileAds.Api.BannerView)Field(AdManager.instance, "bannerView")).IsShown);
        Run("click Next", "wait 3");
        Assert.Equal("Level 2", Text("LevelText"));
        Assert.Equal("BGUS", Row(1));
        // Level 2's third slot has four blanks, which matches the four-letter row 1.
        Assert.Equal(new[] { "___", "___", "____" }, Slots);
    }

    /// <summary>
    /// Each Hint fills the first slot that is still blank. Before any play that is CAT. Once CAT is
    /// solved it is DOG, which is drawn at half alpha.
    /// </summary>
    [Fact]
    public void HintShowsTheNextUnfinishedWord()
    {
        New();
        Run("click Play", "click Level 1", "wait 1", "click Hint");
        Assert.Equal(new[] { "CAT", "___" }, Slots);
        Run("tap 0 0", "tap 1 0", "wait 1", "click Hint");
        Assert.Equal(new[] { "CAT", "DOG" }, Slots);
        Assert.Equal(0.5f, GameHandler.instance.words[1].go.GetComponent<WordContainerScript>().wordText.color.a);
    }

    [Fact]
    public void CoinsFlyToTheCounterAndGo()
    {
        New();
        GameHandler g = GameHandler.instance;
        // Coins from SpawnCoinsNoValue are all still present at 0.1 s and all gone by 2 s, and the
        // currency stays at 0.
        g.SpawnCoinsNoValue(g.UIAnim.gameObject, PlayerInfo.instance.gameplayCurrencyObj.gameObject, null, 3);
        Run("wait 0.1");
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<CoinScript>().Length);
        Run("wait 2");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CoinScript>());
        Assert.Equal(0, Currency);
        // A coin made straight from the private coinPrefab also disappears within 2 s, but this
        // one adds 10, and the Currency label follows the new total.
        UnityEngine.Object.Instantiate((CoinScript)Field(g, "coinPrefab"), g.UIAnim.transform);
        Run("wait 2");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CoinScript>());
        Assert.Equal(10, Currency);
        Assert.Equal("10", Text("Currency"));
    }

    [Fact]
    public void PlayerRecordDefaultsSavesAndResets()
    {
        New();
        PlayerData d = PlayerInfo.instance.playerData;
        // A new player starts with 0 coins, 5 hints, ads on and lastLvl 0.
        Assert.Equal((0, 5, true, 0), (d.currency, d.hints, d.showAds, d.progress.lastLvl));
        Run("click NoAds");
        Assert.Null(Find("NoAds"));
        // Subtracting below zero is allowed, and the menu shows -10. After Again, both -10 and ads
        // off are read back, which shows that both values were saved.
        PlayerInfo.instance.SubtractCurrency(10);
        Assert.Equal("-10", Text("MenuCurrency"));
        Again();
        d = PlayerInfo.instance.playerData;
        Assert.Equal((-10, false), (d.currency, d.showAds));
        // NewPlayer deletes the free-spin stamp, puts the saved coins and the ads flag back to
        // their starting values, and returns one spin. Saved and in-memory hints both stay at 5.
        Run("click Spin", "click NewPlayer");
        Assert.False(ES2.Exists("lastFreeSpinUsed"));
        Assert.Equal((0, true, 1), (ES2.Load<int>("currency"), ES2.Load<bool>("showAds"), LuckyWheel.instance.Spins));
        Assert.Equal((5, 5), (ES2.Load<int>("hints"), PlayerInfo.instance.playerData.hints));
    }

    [Fact]
    public void RewardedAdsPayTheirRewards()
    {
        New();
        Run("click SpinCoins");
        Assert.Equal(20, Currency);
        // Command returns the refusal text when a button is not interactable, so the click pays
        // nothing until ShowDoubleCoins enables it. The click then takes the total from 20 to 80.
        Assert.Equal("DoubleCoins is not interactable", scene.Command("click DoubleCoins"));
        AdManager.instance.ShowDoubleCoins();
        Run("click DoubleCoins");
        Assert.Equal(80, Currency);
        Run("click FreeHint");
        // The free-hint reward is random. The test reads the amount from FreeHintGold and checks
        // it lies in 20 to 39 and was added on top of 80.
        int gold = int.Parse(Text("FreeHintGold"));
        Assert.InRange(gold, 20, 39);
        Assert.Equal(80 + gold, Currency);
        Assert.True(Get<Animator>("FreeHintWindow").GetBool("Active"));
    }

    [Fact]
    public void InterstitialOnEvenLevelsAbove7AndDoubleCoinsPopupHides()
    {
        New();
        // Copies of level 3 are saved as levels 8 to 10, so those level numbers exist for the ad
        // checks below.
        foreach (int n in new[] { 8, 9, 10 })
            File.Copy(Path.Combine(dir, "Levels", "3.json"), Path.Combine(dir, "Levels", n + ".json"));
        object ad = Field(AdManager.instance, "interstitial");
        Run("type LoadLevel 2", "click Load", "click Next", "wait 3");
        // Moving on from level 2 leaves the same interstitial object in place, which means no ad
        // was shown there.
        Assert.Same(ad, Field(AdManager.instance, "interstitial"));
        Run("tap 1 0", "tap 0 1");
        Animator popup = Get<Animator>("DoubleCoinsPopup");
        Assert.Equal(new[] { "Appear" }, popup.triggers);
        Assert.True(Get<Button>("DoubleCoins").interactable);
        // The DoubleCoins popup appears once level 3 is solved. After 8 s it has received a second
        // trigger and its button is disabled again.
        Run("wait 8");
        Assert.Equal(2, popup.triggers.Count);
        Assert.False(Get<Button>("DoubleCoins").interactable);
        Run("type LoadLevel 8", "click Load", "click Next", "wait 3");
        Assert.NotSame(ad, ad = Field(AdManager.instance, "interstitial")); // shown: a new one is loaded
        // Once NoAds turns ads off, moving on to level 10 keeps the same interstitial, so nothing
        // was shown.
        Run("click Next", "wait 3", "click NoAds", "click Next", "wait 3");
        Assert.Equal("Level 10", Text("LevelText"));
        Assert.Same(ad, Field(AdManager.instance, "interstitial"));
    }

    [Fact]
    public void FreeSpinPaysTheSliceUnderThePointer()
    {
        New();
        Run("click Spin");
        Assert.True(LuckyWheel.instance.spinning);
        Assert.False(Get<Button>("WheelBack").interactable);
        Run("wait 5");
        // The wheel has 12 slices of 30°, and slice i pays (i+1)*10. For example, z = 95 gives
        // round(3.17) = 3, which pays 40. Taking mod 12 maps an angle near 360, which rounds to
        // 12, back to slice 0.
        int slice = (int)Math.Round(LuckyWheel.instance.wheelToRotate.eulerAngles.z / 30) % 12;
        int prize = (slice + 1) * 10;
        Assert.Equal(prize.ToString(), Text("RewardText"));
        // Collecting pays the prize, closes the reward window, stops the spin, unlocks WheelBack
        // and uses up the free spin (x0).
        Run("click Collect", "wait 2");
        Assert.Equal(prize, Currency);
        Assert.Equal(prize.ToString(), Text("WheelCoins"));
        Assert.Null(Find("RewardWindow"));
        Assert.False(LuckyWheel.instance.spinning);
        Assert.True(Get<Button>("WheelBack").interactable);
        Assert.Equal("x0", Text("FreeSpinCount"));
    }

    [Fact]
    public void DailyClaimAddsToTheSavedTotal()
    {
        New();
        Run("click Claim");
        Assert.Equal(10, PlayerPrefs.GetInt("MY_REWARD_KEY"));
        // Setting the last-claim key to yesterday, in yyyyMMdd form, makes a second claim
        // possible. That claim raises the total from 10 to 30 and moves the day to 2.
        PlayerPrefs.SetInt(DailyRewards.LAST_CLAIM_KEY, int.Parse(DateTime.Now.AddDays(-1).ToString("yyyyMMdd")));
        Run("click Claim");
        Assert.Equal(30, PlayerPrefs.GetInt("MY_REWARD_KEY"));
        Assert.Equal(2, PlayerPrefs.GetInt(DailyRewards.DAY_KEY));
    }

    [Fact]
    public void LoginAndLogoutSwapTheMenus()
    {
        New();
        string[] loggedIn = { "Logout", "Share", "Request", "Invite", "Friends" };
        // Logging in removes the Login button and adds the five buttons that only logged-in
        // players see. Logging out reverses both.
        Run("click Login");
        Assert.Null(Find("Login"));
        Assert.All(loggedIn, n => Assert.NotNull(Find(n)));
        Again(); // the SDK is already up: the new scene's menus still show the login
        Assert.Null(Find("Login"));
        Assert.All(loggedIn, n => Assert.NotNull(Find(n)));
        Run("click Logout");
        Assert.NotNull(Find("Login"));
        Assert.All(loggedIn, n => Assert.Null(Find(n)));
    }

    [Fact]
    public void FirstLaunchEventOnceAndSessionsCount()
    {
        New();
        // The first launch tracks First AppLaunch once and sets Sessions to 1. After the events
        // are cleared, a relaunch tracks only AppLaunch and raises Sessions to 2.
        Assert.Equal(1, AppsFlyer.trackedEvents.Count(e => e == "First AppLaunch"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sessions"));
        AppsFlyer.trackedEvents.Clear();
        Again();
        Assert.Contains("AppLaunch", AppsFlyer.trackedEvents);
        Assert.DoesNotContain("First AppLaunch", AppsFlyer.trackedEvents);
        Assert.Equal(2, PlayerPrefs.GetInt("Sessions"));
    }

    [Fact]
    public void SoundsGoAfterTheirClipAndMusicMutes()
    {
        New();
        // Music is already playing at launch, and Mute and Unmute only switch its mute flag.
        AudioSource music = Get<AudioSource>("Music");
        Assert.True(music.isPlaying);
        Run("click Mute");
        Assert.True(music.mute);
        Run("click Unmute");
        Assert.False(music.mute);
        Run("click Play", "click Level 1", "wait 1", "tap 0 0", "tap 1 0");
        Transform cam = Camera.main.transform;
        // A match plays its clip on a new child of the main camera, and that child is gone one
        // second later.
        Assert.Equal(1, cam.childCount);
        Assert.Equal("match", cam.GetChild(0).GetComponent<AudioSource>().clip.name);
        Assert.True(cam.GetChild(0).GetComponent<AudioSource>().isPlaying);
        Run("wait 1");
        Assert.Equal(0, cam.childCount);
    }

    [Fact]
    public void EditorSaveThenLoadKeepsTilesAndColour()
    {
        New();
        Run("type Height 2", "type Width 2", "click Set", "click Color2", "edit 0 0", "type SaveLevel 5", "click Save");
        // The message is compared exactly, leading space included.
        Assert.Equal(" created level 5", Text("MessageText"));
        Run("type LoadLevel 5", "click Load");
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<Item>().Length);
        Assert.Equal(2, Grid.instance.GetItem(0, 0).currentColor);
        Assert.Equal(0, Grid.instance.GetItem(1, 1).currentColor);
        // The items array's first index holds the column: O is at x 0 and G at x 1. The side block
        // X at x -1 is read first, so the row reads XOG. The single two-letter target gives one
        // slot.
        ItemData Tile(string l, int x) => new ItemData { letter1 = l, letter2 = "", x = x, y = 0 };
        EditorHandler.instance.SaveLevel(6, new LevelData { targetWords = new() { "GO" }, items = new[,] { { Tile("O", 0) }, { Tile("G", 1) } }, leftStaticBlocks = new[] { Tile("X", -1) } });
        Run("type LoadLevel 6", "click Load");
        Assert.Equal("XOG", Row(0));
        Assert.Equal(new[] { "__" }, Slots);
    }

    [Fact]
    public void AnimationEventHelpersPlay()
    {
        New();
        // Each send names an object and an event method. The particle, clip and trigger checks
        // below confirm that each method ran.
        Run("send AnimHelper PlayParticle1", "send AnimHelper PlayParticle2", "send AnimHelper PlaySound2", "send AnimHelper ItemClicked", "send ParticleHandler PlayParticles");
        Assert.True(Get<ParticleSystem>("Particle1").isPlaying && Get<ParticleSystem>("Particle2").isPlaying);
        Assert.Equal("audio2", Get<AudioSource>("AnimHelper").clip.name);
        Assert.Equal("Trigger", Get<Animator>("AnimHelper").lastTrigger);
        Assert.True(Get<ParticleSystem>("ParticleHandler").isPlaying);
        Assert.True(Get<Animator>("EventTrigger").GetBool("Active"));
        Run("send AnimHelper PlaySound1");
        Assert.Equal("audio1", Get<AudioSource>("AnimHelper").clip.name);
        // The level-complete particles are checked after a 0.6 s wait, not immediately.
        Run("send GameHandler TriggerUI LevelComplete", "wait 0.6");
        Assert.True(Get<ParticleSystem>("LevelCompleteParticles").isPlaying);
        Run("send UI TutorialWheelCall");
        Assert.Equal("Wheel", Get<Animator>("UI").lastTrigger);
        Assert.True(LuckyWheel.instance.spinning);
    }

    [Fact]
    public void PointRepeatsEveryInterval()
    {
        New();
        Animator brain = Get<Animator>("Brain");
        // Point repeats on its own, giving three triggers within 7 s. After MoveGlasses, the Point
        // count stays at 3 and MoveGlasses itself fires twice in 4 s.
        Run("send Brain Point", "wait 7");
        Assert.Equal(3, brain.triggers.Count(t => t == "Point"));
        Run("send Brain MoveGlasses", "wait 4");
        Assert.Equal(3, brain.triggers.Count(t => t == "Point"));
        Assert.Equal(2, brain.triggers.Count(t => t == "MoveGlasses"));
    }

    [Fact]
    public void MatchingDeviceGetsOffsetsAndScale()
    {
        // The device model has to be set before New, because the scaler reads it at launch. It is
        // set back to PC for the second launch, which keeps a scale of 1.
        SystemInfo.deviceModel = "iPhone10,3";
        New();
        RectTransform rect = (RectTransform)Find("Scaler").transform;
        Assert.Equal((new Vector2(10, 30), new Vector2(-10, -40)), (rect.offsetMin, rect.offsetMax));
        Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), rect.localScale);
        SystemInfo.deviceModel = "PC";
        New();
        Assert.Equal(Vector3.one, Find("Scaler").transform.localScale);
    }

    [Fact]
    public void SlicesShowTheirPrizesAndLightsBlink()
    {
        New();
        for (int i = 0; i < 12; i++)
        {
            WheelSlice slice = Get<WheelSlice>("Slice" + i);
            // Slice i shows (i+1)*10, and its shadow text matches. Its sprite cycles through four
            // chunks, so slice 6 uses chunk2.
            Assert.Equal(((i + 1) * 10).ToString(), slice.valueText.text);
            Assert.Equal(slice.valueText.text, slice.valueShadow2.text);
            Assert.Equal("coins", slice.iconSpRend.sprite.name);
            Assert.Equal("chunk" + i % 4, slice.spRend.sprite.name);
        }
        Run("wait 0.3");
        Assert.Equal(("dotOff", "dotOn"), (Get<SpriteRenderer>("Light0").sprite.name, Get<SpriteRenderer>("Light1").sprite.name));
        Run("click Spin", "wait 0.1");
        // Spinning changes the light pattern, and after 0.1 s exactly lights 0, 1, 10, 11, 20 and
        // 21 are lit.
        Assert.Equal(new[] { 0, 1, 10, 11, 20, 21 }, Enumerable.Range(0, 24).Where(i => Get<SpriteRenderer>("Light" + i).sprite.name == "dotOn"));
    }
}
