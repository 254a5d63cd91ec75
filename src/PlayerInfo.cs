/*
 * Holds the player's currency, hints, rating, progress and ad setting in playerData and saves each
 * change under its own key. Awake keeps the first instance and destroys the GameObject of any
 * later one. Start loads the saved record, using defaults for missing keys. SetNewPlayer resets
 * memory and saved keys alike. Currency changes save at once and, unless asked not to, refresh
 * every currency label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class PlayerInfo : MonoBehaviour
{

    /// <summary>
    /// First PlayerInfo to wake; later ones are destroyed.
    /// </summary>
    public static PlayerInfo instance;
    
    public TextMeshProUGUI gameplayCurrencyObj;

    public TextMeshProUGUI[] currencyText;

    public PlayerData playerData = new PlayerData();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Found Another Player Data ! Go name :" + gameObject.name);
            Destroy(gameObject);
        }

    }

    void Start()
    {
        GetPlayerRecord();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Also deletes the free-spin record, grants one spin and shows the no-ads buttons again.
    /// </summary>
    public void SetNewPlayer()
    {
        playerData = new PlayerData();
        playerData.installTime = DateTime.Now;
        playerData.progress = new PlayerProgress();
        playerData.hints = 5;
        ES2.Save<DateTime>(DateTime.Now, "installTime");
        ES2.Save<int>(0, "lastLevel");
        ES2.Save<int>(0, "lastTheme");
        ES2.Save<int>(0, "currency");
        ES2.Save<int>(5, "hints");
        ES2.Save<bool>(true, "showAds");
        ES2.Save<int>(0, "rating");

        ES2.Delete("lastFreeSpinUsed");
        ObraNor.LuckyWheel.instance.Spins = 1;
        UpdateCurrencyUI();
        foreach (var btn in GameHandler.instance.noAdsBtn)
        {
            btn.gameObject.SetActive(true);
        }
    }

    private void GetPlayerRecord()
    {
        // Missing keys fall back to level 0, theme 0, currency 0, hints 5, rating 0 and ads on.
        // installTime falls back to the current time without saving it.
        playerData.progress.lastLvl = ES2.Exists("lastLevel") ? ES2.Load<int>("lastLevel") : 0;

        playerData.progress.lastTheme = ES2.Exists("lastTheme") ? ES2.Load<int>("lastTheme") : 0;

        playerData.installTime = ES2.Exists("installTime") ? ES2.Load<DateTime>("installTime") : DateTime.Now;

        playerData.currency = ES2.Exists("currency") ? ES2.Load<int>("currency") : 0;

        playerData.hints = ES2.Exists("hints") ? ES2.Load<int>("hints") : 5;

        playerData.progress.rating = ES2.Exists("rating") ? ES2.Load<int>("rating") : 0;

        playerData.showAds = ES2.Exists("showAds") ? ES2.Load<bool>("showAds") : true;

        UpdateCurrencyUI();

        // One spin is granted whenever no free-spin use is saved.
        if (!ES2.Exists("lastFreeSpinUsed"))
        {
            ObraNor.LuckyWheel.instance.Spins = 1;
        }
    }

    public void RemoveAds()
    {
        playerData.showAds = false;
        // showAds was just set false, so this branch always runs and hides every no-ads button.
        if (!instance.playerData.showAds)
        {
            foreach (var btn in GameHandler.instance.noAdsBtn)
            {
                btn.gameObject.SetActive(instance.playerData.showAds);
            }
        }
        ES2.Save<bool>(playerData.showAds, "showAds");
    }

    public void AwardRating(int amount)
    {
        playerData.progress.rating += amount;
        ES2.Save<int>(playerData.progress.rating, "rating");
    }

    public void SetRating(int num)
    {
        playerData.progress.rating = num;
        ES2.Save<int>(playerData.progress.rating, "rating");
    }

    public void AddCurrency(int amount)
    {
        playerData.currency += amount;
        ES2.Save(playerData.currency, "currency");
        UpdateCurrencyUI();
    }

    public void UpdateCurrencyUI()
    {
        foreach (var txt in currencyText)
        {
            txt.text = playerData.currency.ToString();
        }
    }

    /// <summary>
    /// With changeText false the amount is saved but labels keep the old value.
    /// </summary>
    public void AddCurrency(int amount, bool changeText)
    {
        playerData.currency += amount;
        ES2.Save(playerData.currency, "currency");
        if (changeText)
        {
            UpdateCurrencyUI();
        }
    }

    public void SubtractCurrency(int amount)
    {
        // No lower bound: 10 minus 15 saves -5.
        playerData.currency -= amount;
        ES2.Save(playerData.currency, "currency");
        UpdateCurrencyUI();
    }
}

/// <summary>
/// In-memory player record; progress starts as a fresh object and ads default on.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public int currency;
    public int hints;
    public Title title;
    public DateTime installTime;
    public PlayerProgress progress = new PlayerProgress();
    public bool showAds = true;
}

[System.Serializable]
public class PlayerProgress
{
    public int rating;
    public int lastLvl;
    public int lastTheme;
}
