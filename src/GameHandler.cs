/*
 * Drives a level from its choice to its completion, through one shared instance reached by the
 * static instance field that Awake sets. ShowLevelSelect makes one button for each level of a
 * theme, and SetupGameplayScreen records the chosen number and its theme. LevelLoaded turns the
 * level's target words into slots. Clicks pass through OnMouseDown, which swaps two tiles and asks
 * Grid to check for a match. LevelComplete records progress and grants rewards, and NextLevel
 * clears the board and the slots before the following level loads. Much of the state lives in
 * other singletons: Grid holds the tiles and the click lock, EditorHandler the themes and target
 * words, and PlayerInfo the progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Runs the game: level select, level start and completion, tile moves, hints and coins; a single
/// instance is exposed through the static instance field set in Awake.
/// </summary>
public class GameHandler : MonoBehaviour
{
    public static GameHandler instance;

    /// <summary>
    /// These events are static, so a subscriber needs no reference to the instance. GameStart
    /// raises the first and LevelComplete the second, and each runs only when something has
    /// subscribed.
    /// </summary>
    public static event Action OnGameStart;
    public static event Action OnGameEnd;

    public int currentLvlNum;
    public Theme currentTheme;
    public string currentLevelString;
    /// <summary>
    /// Holds one entry per target word of the current level, each with the slot object made for it.
    /// RemoveWordSlots destroys those objects and empties the list.
    /// </summary>
    public List<Word> words = new List<Word>();
    public int score;
    public bool GameOver;
    public bool inGame;
    public bool initialPositioningDone;
    public int wordMatches;
    public int solvedWords;
    /// <summary>
    /// Grows by the frame time on every Update. Nothing in this class sets it back.
    /// </summary>
    public float timeSinceLastMatch;

    public Animator UIAnim;
    public GameObject freeHintWindow;
    public TextMeshProUGUI freeHintGoldAmount;
    public TextMeshProUGUI matchedWordsText;
    public Button[] noAdsBtn;
    public GameObject _board;

    [SerializeField] private CoinScript coinPrefab;
    [SerializeField] private WordContainerScript wordSlotPrefab;
    [SerializeField] private Transform wordSlotParent;
    [SerializeField] private LevelScript levelButtonPrefab;
    [SerializeField] private Transform levelButtonParent;
    [SerializeField] private LevelSelectScript levelSelect;
    [SerializeField] private Transform leftArrow;
    [SerializeField] private Transform rightArrow;
    [SerializeField] private GameObject wheelMenuBtn;
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private TextMeshProUGUI factText;

    /// <summary>
    /// The tile picked by the first click. It stays until the next accepted click either drops it
    /// or swaps it.
    /// </summary>
    private Item selectedItem;

    private void Awake()
    {
        // The last GameHandler to wake becomes the shared instance.
        instance = this;
    }

    private void Update()
    {
        timeSinceLastMatch += Time.deltaTime;
    }

    public void SendAnalyticsEvent(string eventName, Dictionary<string, string> parameters)
    {
        // Each event goes to both analytics services. Only the first gets the parameters; the
        // second gets just the event name.
        AppsFlyer.trackRichEvent(eventName, parameters);
        FacebookManager.instance.LogFBEvent(eventName);
    }

    public void TriggerUI(string trigger)
    {
        UIAnim.SetTrigger(trigger);
    }

    /// <summary>
    /// One button a level of the theme; levels are numbered across themes, as the level files are.
    /// </summary>
    public void ShowLevelSelect(int themeIndex)
    {
        List<Theme> themes = EditorHandler.instance.themes;
        currentTheme = themes[themeIndex];
        levelSelect.SetupLevelSelect(currentTheme);

        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs and every old button is removed.
        for (int i = 0; i < levelButtonParent.childCount; i++)
        {
            Destroy(levelButtonParent.GetChild(i).gameObject);
        }
        // Numbering carries on across themes. Example: with 5 levels in theme 0, asking for theme
        // 1 starts at 1 + 5 = 6, so its buttons read Level 6, Level 7 and so on.
        int lvlNum = 1;
        for (int t = 0; t < themeIndex; t++)
        {
            lvlNum += themes[t].levels.Count;
        }
        foreach (TextAsset lvlJson in currentTheme.levels)
        {
            LevelScript levelBtn = Instantiate(levelButtonPrefab, levelButtonParent);
            // The name lets the scene's click command reach each button, as in "click Level 6".
            levelBtn.gameObject.name = "Level " + lvlNum;
            levelBtn.SetupLevelUI(lvlNum, lvlJson);
            lvlNum++;
        }
        TriggerUI("LevelSelect");
    }

    public void SetupGameplayScreen(int lvlNum)
    {
        currentLvlNum = lvlNum;
        // When no theme holds the number, currentTheme keeps its previous value.
        Theme theme = EditorHandler.instance.GetLevelTheme(lvlNum);
        if (theme != null)
            currentTheme = theme;
        levelText.text = "Level " + lvlNum;
    }

    public void GameStart()
    {
        inGame = true;
        GameOver = false;
        OnGameStart?.Invoke();
    }

    /// <summary>
    /// Called once the grid is built: the level's words get their slots and the tiles their places.
    /// </summary>
    public void LevelLoaded()
    {
        // The level's own word list replaces the editor's only when it has at least one word.
        // Otherwise the words already held by EditorHandler, possibly from an earlier level, are
        // used.
        LevelFile level = Reader.GetLevelFromJson(currentLevelString);
        if (level.targetWords != null && level.targetWords.Count > 0)
            EditorHandler.instance.targetWords = level.targetWords;

        // The old slots go first, so a reload does not stack a second set of slots beside them.
        RemoveWordSlots();
        foreach (string w in EditorHandler.instance.targetWords)
        {
            WordContainerScript slot = Instantiate(wordSlotPrefab, wordSlotParent);
            slot.SetWord(w);
            words.Add(new Word(w, slot.gameObject));
        }

        initialPositioningDone = true;
        Grid.instance.StartCoroutine(Grid.instance.ConfirmTilePositions());
        SendAnalyticsEvent("Level Start", new Dictionary<string, string> { { "Level", currentLvlNum.ToString() } });
    }

    public List<string> GetTargetWords()
    {
        return EditorHandler.instance.targetWords;
    }

    public void RemoveWordSlots()
    {
        foreach (Word w in words)
        {
            Destroy(w.go);
        }
        words.Clear();
    }

    /// <summary>
    /// The first click selects a tile, a second click on it drops it, and a click on another
    /// moveable tile swaps the two.
    /// </summary>
    public void OnMouseDown(Item item)
    {
        // A click is ignored while Grid has clicks locked, on a fixed tile, or after the level is
        // over. An ignored click leaves any selection as it was.
        if (!Grid.instance.canClick || !item.moveable || GameOver)
            return;
        if (selectedItem == null)
        {
            selectedItem = item;
            return;
        }
        Item other = selectedItem;
        selectedItem = null;
        // Clicking the selected tile again clears the selection and makes no move.
        if (other == item)
            return;

        // The grid coordinates, the on-screen positions and Grid's Items entries are all swapped,
        // so a lookup by coordinate finds each tile at its new place.
        Vector2 xy = item.Xy;
        item.Xy = other.Xy;
        other.Xy = xy;
        Vector3 pos = item.transform.localPosition;
        item.transform.localPosition = other.transform.localPosition;
        other.transform.localPosition = pos;
        Grid.instance.Items[item.Xy] = item;
        Grid.instance.Items[other.Xy] = other;

        // Input is locked before CheckMatch runs. Nothing in this method unlocks it;
        // EnableMovement is what sets canClick back to true.
        OnMoveMade();
        OnMoveFinish();
    }

    public void OnMoveMade()
    {
        Grid.instance.canClick = false;
    }

    public void OnMoveFinish()
    {
        Grid.instance.CheckMatch();
    }

    public void EnableMovement()
    {
        Grid.instance.canClick = true;
    }

    public void AddScore(int amount)
    {
        score += amount;
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// Acts once per level: a row that matches again in a finished level calls it again.
    /// </summary>
    public void LevelComplete()
    {
        // A second call in a finished level returns here, so rewards and progress are granted once
        // per level.
        if (GameOver)
            return;
        GameOver = true;
        inGame = false;
        OnGameEnd?.Invoke();
        AudioManager.instance.PlayLevelCompleteSound();

        PlayerProgress progress = PlayerInfo.instance.playerData.progress;
        // Only a higher level number advances and saves progress, so replaying an earlier level
        // leaves lastLvl as it was.
        if (currentLvlNum > progress.lastLvl)
        {
            progress.lastLvl = currentLvlNum;
            ES2.Save(progress.lastLvl, "lastLevel");
        }
        LevelFile level = Reader.GetLevelFromJson(currentLevelString);
        PlayerInfo.instance.AwardRating(level.ratingReward);
        PlayerInfo.instance.AddCurrency(level.currencyReward);
        // One coin per 10 currency, by integer division: a reward of 55 shows 5 coins, and a
        // reward below 10 shows none. The coins are only for show, since AddCurrency has already
        // paid the reward.
        SpawnCoinsNoValue(UIAnim.gameObject, PlayerInfo.instance.gameplayCurrencyObj.gameObject, null, level.currencyReward / 10);
        factText.text = level.fact;

        TriggerUI("LevelComplete");
        AdManager.instance.ShowDoubleCoins();
        CheckProgressForWheel();
        SendAnalyticsEvent("Level Complete", new Dictionary<string, string> { { "Level", currentLvlNum.ToString() } });
    }

    /// <summary>
    /// Loads the next level file; after the last one the current theme's level select shows, or, with
    /// no theme chosen, the saved last theme's, as Play shows.
    /// </summary>
    public void NextLevel()
    {
        // An interstitial is requested first, whether or not another level exists.
        AdManager.instance.ShowInterstitial();
        int next = currentLvlNum + 1;
        // The board and the slots are cleared before the next level loads, so its tiles and words
        // start from empty.
        if (Reader.ReadFile(next) != string.Empty)
        {
            RemoveWordSlots();
            Grid.instance.DestroyAndClear();
            SetupGameplayScreen(next);
            EditorHandler.instance.Load(next);
        }
        else
        {
            // IndexOf gives the current theme's position in the editor's list, and that position
            // picks the level select to show.
            ShowLevelSelect(currentTheme == null ? PlayerInfo.instance.playerData.progress.lastTheme : EditorHandler.instance.themes.IndexOf(currentTheme));
        }
    }

    public void UseHint()
    {
        // Each call shows only the first unfinished word. When every word is completed, the call
        // does nothing.
        foreach (Word w in words)
        {
            if (!w.completed)
            {
                w.go.GetComponent<WordContainerScript>().ShowWord(true);
                return;
            }
        }
    }

    /// <summary>
    /// The coins carry no value: the caller has already added the currency.
    /// </summary>
    public void SpawnCoinsNoValue(GameObject from, GameObject to, Transform parent, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Without a parent, each coin is made beside the source object and starts at its
            // position.
            CoinScript coin = Instantiate(coinPrefab, parent != null ? parent : from.transform.parent);
            coin.transform.position = from.transform.position;
            coin.target = to;
            coin.value = 0;
            AudioManager.instance.playCoinSpawnSound();
        }
    }

    public void PositionArrows()
    {
        RectTransform board = Grid.instance.Board;
        // Example: a board 400 wide with items 80 wide puts each arrow 240 from the board's
        // center, half an item clear of each edge.
        float offset = board.sizeDelta.x / 2 + Grid.instance.itemSize.x / 2;
        leftArrow.position = board.position - new Vector3(offset, 0);
        rightArrow.position = board.position + new Vector3(offset, 0);
    }

    /// <summary>
    /// The wheel opens once more than 5 levels are cleared.
    /// </summary>
    public void CheckProgressForWheel()
    {
        wheelMenuBtn.SetActive(PlayerInfo.instance.playerData.progress.lastLvl > 5);
    }

    public void TutorialSpin()
    {
        TriggerUI("Wheel");
        // The UI switches to the wheel first, and then the wheel spins through its shared
        // instance.
        ObraNor.LuckyWheel.instance.onClickSpinNow();
    }
}
