using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using Facebook.Unity;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using System;
/// <summary>
/// Singleton that drives banner, interstitial and rewarded ads, using Google Mobile Ads first and
/// Unity Ads when no Google ad is loaded.
/// </summary>
public class AdManager : MonoBehaviour
{
    [SerializeField] private bool testing;
    [SerializeField] private string androidAppId;
    [SerializeField] private string IosAppId;
    [SerializeField] private string bannerAdId, iosBannerAdId;
    [SerializeField] private string interstitialAdId, iosInterstitialAdId;
    [SerializeField] private string rewardedSpin, iosRewardedSpin;
    [SerializeField] private int rewardedAdRewardInt;
    [SerializeField] private Animator doubleCoinAnim;
    [SerializeField] private RectTransform bannerSim;
    public int tripleCoinRewardAmount;
    public static AdManager instance;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    private void Awake()
    {
        // The first AdManager to wake becomes the instance; a later one removes only this
        // component, not its GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.Log("There's Already an ad Manager, Destroy This one at " + gameObject.name);
            Destroy(this);
        }

        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");


    }
    public void Start()
    {
        // Banner events are subscribed after the ad objects exist, so ShowBanner and HideBanner
        // have a bannerView to act on.
        InitAppID();
        GameHandler.OnGameStart += ShowBanner;
        GameHandler.OnGameEnd += HideBanner;
    }
    private void OnDestroy()
    {
        GameHandler.OnGameStart -= ShowBanner;
        GameHandler.OnGameEnd -= HideBanner;
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }
    void InitAppID()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        // When testing is set, the placeholder app id is kept; otherwise the iOS id on iOS and the
        // Android id elsewhere.
        if (!testing)
        {
#if UNITY_IOS
            appId = IosAppId;
#else
            appId = androidAppId;
#endif
        }
        MobileAds.Initialize(appId);
        RequestBanner();
        // The banner starts hidden and only appears when OnGameStart fires ShowBanner.
        HideBanner();
        RequestInterstitial();
        // RewardBasedVideoAd is a shared instance, so it must be assigned before
        // RequestRewardedVideo calls LoadAd on it.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        RequestRewardedVideo();
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
    }
    private void RequestBanner()
    {
        string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
        if (!testing)
        {
#if UNITY_IOS
            adUnitId = iosBannerAdId;
#else
            adUnitId = bannerAdId;
#endif
        }
        // The computed size only resizes bannerSim; the real banner below uses the fixed
        // AdSize.Banner. For example, a 1080x2160 screen gives bannerSim 1080x102.
        Vector2 bannerSize = new Vector2(Screen.width , Screen.height/21);
        bannerSim.sizeDelta = bannerSize;
        // Create a standard banner at the bottom of the screen.
        this.bannerView = new BannerView(adUnitId,AdSize.Banner, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }

    private void RequestInterstitial()
    {
        // These ad units are configured to always serve test ads.
        string adUnitId = "ca-app-pub-3940256099942544/1033173712";
        if (!testing)
        {
#if UNITY_IOS
            adUnitId = iosInterstitialAdId;
#else
            adUnitId = interstitialAdId;
#endif
        }

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);

      
    }
    private void RequestRewardedVideo()
    {
        // These ad units are configured to always serve test ads.
        string adUnitId = "ca-app-pub-3940256099942544/5224354917";
        if (!testing)
        {
#if UNITY_IOS
            adUnitId = iosRewardedSpin;
#else
            adUnitId = rewardedSpin;
#endif
        }
            // Create an empty ad request.
        AdRequest adRequest = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(adRequest, adUnitId);

    }
    /// <summary>
    /// Runs HandleRewards as soon as it is called and always returns null.
    /// </summary>
    private EventHandler<Reward> IOSReward()
    {
        HandleRewards();
        return null;
    }
    /// <summary>
    /// _rewardId picks the payout in HandleRewards: 1 gives 20 coins, 2 gives
    /// tripleCoinRewardAmount, 3 gives 20 to 39 coins with the free hint window, and 4 uses a hint.
    /// </summary>
    public void ShowRewardedAd(int _rewardId)
    {
        // The id is stored before showing because the reward arrives later through a callback that
        // reads this field.
        rewardedAdRewardInt = _rewardId;

        if(rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            // A new rewarded ad is requested right after Show, so the next call can find one
            // loaded.
            this.RequestRewardedVideo();
        }
        else
        {
            // With no Google ad loaded, Unity Ads is the fallback; its result reaches
            // HandleRewards only when the video finishes.
            ShowUnityRewardedVideo();
        }

      //  Increase Ad Shown for analytics
        Dictionary<string, string> analytParam = new Dictionary<string, string>();
        // This analytics event is sent on every call, whether or not an ad actually showed.
        analytParam.Add("RewardedAd Shown :", GameHandler.instance.currentLvlNum.ToString());
        GameHandler.instance.SendAnalyticsEvent("Ad : Rewarded Total" , analytParam);
    }
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        HandleRewards();
    }
    private void HandleRewards()
    {
        if (rewardedAdRewardInt == 1)
        {
            // Only this branch passes true to AddCurrency, and it spawns no coin animation.
            PlayerInfo.instance.AddCurrency(20, true);
            //Increase for analytics
            Dictionary<string, string> analytParam = new Dictionary<string, string>();
            analytParam.Add("RewardedAd Shown :", GameHandler.instance.currentLvlNum.ToString());
            GameHandler.instance.SendAnalyticsEvent("Ad : Rewarded Spin Coins" , analytParam);
        }
        else if (rewardedAdRewardInt == 2)
        {
            PlayerInfo.instance.AddCurrency(tripleCoinRewardAmount);
            GameHandler.instance.SpawnCoinsNoValue(GameHandler.instance.UIAnim.gameObject, PlayerInfo.instance.gameplayCurrencyObj.gameObject, null, 1);
           
            //Increase for analytics
            Dictionary<string, string> analytParam = new Dictionary<string, string>();
            analytParam.Add("RewardedAd Shown :", GameHandler.instance.currentLvlNum.ToString());
            GameHandler.instance.SendAnalyticsEvent("Ad : Rewarded Double Coins" , analytParam);
          
        }
        else if (rewardedAdRewardInt == 3)
        {
            // Random.Range with ints excludes the upper bound, so the amount is 20 to 39.
            int coinAmount = UnityEngine.Random.Range(20, 40);
            PlayerInfo.instance.AddCurrency(coinAmount);
            GameHandler.instance.freeHintWindow.GetComponent<Animator>().SetBool("Active",true);
            GameHandler.instance.freeHintGoldAmount.text = coinAmount.ToString();
            GameHandler.instance.SpawnCoinsNoValue(GameHandler.instance.freeHintWindow.gameObject, PlayerInfo.instance.gameplayCurrencyObj.gameObject, null, 1);
            //Increase for analytics
            GameHandler.instance.SendAnalyticsEvent("Ad : Rewarded Free Hint = Coins" , new Dictionary<string, string>());
        }
        else if (rewardedAdRewardInt == 4)
        {
            // The hint is only applied while a level is in progress; otherwise the reward is
            // dropped and no event is sent.
            if(GameHandler.instance.inGame)
            {
                GameHandler.instance.UseHint();
                Dictionary<string, string> analytParam = new Dictionary<string, string>();
                analytParam.Add("RewardedAd Shown :", GameHandler.instance.currentLvlNum.ToString());
                GameHandler.instance.SendAnalyticsEvent("Ad : Rewarded Free Hint Used" , analytParam);
            }
          
        }
    }
    public void ShowInterstitial()
    {
        if (PlayerInfo.instance.playerData.showAds)
        {
            // Interstitials appear only on even levels above 7, so level 8 is the first and then
            // 10, 12 and so on.
            if ((GameHandler.instance.currentLvlNum % 2 == 0) && (GameHandler.instance.currentLvlNum > 7))
            {
                if (this.interstitial.IsLoaded())
                {

                    this.interstitial.Show();
                    // The next interstitial is requested at once, because each InterstitialAd
                    // object is shown only once.
                    RequestInterstitial();

                }
                else
                {
                    ShowUnityInterstitialVideo();
                }
            }
        }

        //Increase Ad Counter for analytics
        Dictionary<string, string> analytParam = new Dictionary<string, string>();
        analytParam.Add("Interstitial Shown :", GameHandler.instance.currentLvlNum.ToString());
        // The event is logged on every call, even when ads are off or no ad was shown.
        GameHandler.instance.SendAnalyticsEvent("Ad : Interstitial", analytParam);
       

    }
    public void HideBanner()
    {
        bannerView.Hide();  
    }
    public void ShowBanner()
    {
        if (PlayerInfo.instance.playerData.showAds)
        {
            bannerView.Show();
        }
            
    }
    public void ShowDoubleCoins()
    {
        doubleCoinAnim.GetComponentInChildren<Button>().interactable = true;
        // The same "Appear" trigger shows and hides the popup; HideDoubleCoins fires it again
        // after 7 seconds.
        doubleCoinAnim.SetTrigger("Appear");
        Invoke("HideDoubleCoins", 7.0f);
    }
    public void HideDoubleCoins()
    {
        doubleCoinAnim.SetTrigger("Appear");
        doubleCoinAnim.GetComponentInChildren<Button>().interactable = false;
    }
    void ShowUnityRewardedVideo()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleRewardedResult;

        Advertisement.Show("rewardedVideo", options);
    }
    void HandleRewardedResult(ShowResult result)
    {
        // Only a finished Unity video grants the reward stored in rewardedAdRewardInt.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            HandleRewards();

        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
    void ShowUnityInterstitialVideo()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleInterstitialResult;

        Advertisement.Show("video", options);
    }
    /// <summary>
    /// Interstitials give no reward, so each result here is only logged.
    /// </summary>
    void HandleInterstitialResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");

        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
}
