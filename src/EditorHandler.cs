/*
 * Runs the in-game level editor and the level loading that the game uses. SetOnClick builds a grid
 * after clamping its size, and the color buttons choose an index into Colors that clicked items
 * take on. OnClickPlay starts play on the edited grid and sets Play, which blocks further grid
 * edits, saves and text-field loads. Levels are written to and read from numbered files through
 * Reader, and each Load overload resets GameHandler state before building the grid and calling
 * LevelLoaded. GetLevelTheme maps a level number to a Theme by matching file text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class EditorHandler : MonoBehaviour
{
    public static EditorHandler instance;
    public List<Theme> themes = new List<Theme>();
    public Sprite slotSprite;
    public List<string> targetWords = new List<string>();
    public int currentColor;
    public List<Color> Colors = new List<Color>();
    public List<char> keyList = new List<char>();
    public List<string> words = new List<string>();
    public List<int> wordRequsts = new List<int>(8);
    public List<Image> ColorButtons = new List<Image>();
    public InputField HightInput;
    public InputField WidthInput;
    public InputField MoveInput;
    public InputField LoadInput;
    public InputField SaveInput;
    public Button PlayButton;
    public bool Play = false;
    public Text messageText;

    private string savedLevel;
    void Awake()
    {
        // Each Awake overwrites instance, so the last EditorHandler to wake is the one other code
        // reaches.
        instance = this;
    }
    private void Start()
    {
      
    }
    public void SetOnClick()
    {
        if (Play)
            return;
        // Sizes above 20 are written back into the field as 20, so an input of 25 by 30 builds a
        // 20 by 20 grid.
        if (int.Parse(HightInput.text) > 20)
            HightInput.text = "20";
        if (int.Parse(WidthInput.text) > 20)
            WidthInput.text = "20";
        Grid.instance.SetUpGrid(int.Parse(WidthInput.text), int.Parse(HightInput.text));
    }
    public void OnClickColor(Image img)
    {
        // A button's position in ColorButtons is used as the color index, so ColorButtons and
        // Colors must list their entries in the same order.
        currentColor = ColorButtons.IndexOf(img);
    }
    public void OnClickItem(Item item)
    {
        item.currentColor = currentColor;
        item.graphic.color = Colors[currentColor];
    }
    public void OnClickPlay()
    {
        GameHandler.instance.score = 0;
        GameHandler.instance.AddScore(0);
        GameHandler.instance.GameOver = false;
        GameHandler.instance.OnMoveMade();
        Grid.instance.canClick = true;
        // Once set, Play makes Save, the text-field Load and SetOnClick return early, and no
        // method here sets it back to false.
        Play = true;
          // The grid layout is captured as JSON at the moment play starts.
          savedLevel = Reader.CreateJsonFromDic(Grid.instance.Items);
    }
    public void Save()
    {
        if (Play)
        {
            ShowMeesage("you are in a game");
            return;
        }
        int level = 0;
        // TryParse leaves 0 on text it cannot parse, and 0 is rejected, so "abc", empty text and
        // "0" all show the error message.
        int.TryParse(SaveInput.text, out level);
        if (level == 0)
        {
            ShowMeesage("error - check level");
            return;
        }
        Reader.WritingToFile(level.ToString(), Reader.CreateJsonFromDic(Grid.instance.Items));
        ShowMeesage(" created level " + level.ToString());
    }
    public void SaveLevel(int lvl, LevelData lvlData)
    {
        Reader.WritingToFile(lvl.ToString(), Reader.CreateJsonFromEditor(lvlData));
    }
    public void Load()
    {
        if (Play)
        {
            ShowMeesage("you are in a game");
            return;
        }
        int level = 0;
        int.TryParse(LoadInput.text, out level);
        if (level == 0)
        {
            ShowMeesage("error - check level");
            return;
        }
        // GameStart runs first, then the counters are reset and the grid is built from the file,
        // and LevelLoaded runs last, once currentLevelString holds the file text.
        GameHandler.instance.GameStart();
        GameHandler.instance.matchedWordsText.text = string.Empty;
        GameHandler.instance.wordMatches = 0;
        GameHandler.instance.solvedWords = 0;
        GameHandler.instance.currentLvlNum  = level;
        Grid.instance.CreateItemsFromList(Reader.GetItemsFromJson(Reader.ReadFile(level)));
        GameHandler.instance.currentLevelString = Reader.ReadFile(level);
        GameHandler.instance.LevelLoaded();
    }
    /// <summary>
    /// Unlike the text-field Load, this overload does not check Play or reject 0, and it leaves
    /// matchedWordsText and wordMatches unchanged.
    /// </summary>
    public void Load(int lvlNum)
    {
        GameHandler.instance.GameStart();

        GameHandler.instance.solvedWords = 0;
        GameHandler.instance.currentLvlNum = lvlNum;
        Grid.instance.CreateItemsFromList(Reader.GetItemsFromJson(Reader.ReadFile(lvlNum)));
        GameHandler.instance.currentLevelString = Reader.ReadFile(lvlNum);
        GameHandler.instance.LevelLoaded();
    }
    /// <summary>
    /// This overload takes the JSON straight from the asset and leaves currentLvlNum unchanged.
    /// </summary>
    public void Load(TextAsset lvlJson)
    {
        GameHandler.instance.GameStart();

        GameHandler.instance.solvedWords = 0;
        Grid.instance.CreateItemsFromList(Reader.GetItemsFromJson(lvlJson.text));
        GameHandler.instance.currentLevelString = lvlJson.text;
        GameHandler.instance.LevelLoaded();
    }
    /// <summary>
    /// Matches whole texts: the first theme, in list order, that holds a non-null level asset whose
    /// text equals the saved file for lvlNum is returned. For example, if level 3's file text
    /// appears in both the second and the fourth theme, the second theme is returned. When nothing
    /// matches, a warning is logged and null is returned.
    /// </summary>
    public Theme GetLevelTheme(int lvlNum)
    {
        Theme returningTheme  = null;
        foreach (Theme theme in themes)
        {
            foreach (TextAsset lvl in theme.levels)
            {
                if (lvl != null)
                {
                    string lvlText = lvl.text;
                    if (lvlText == Reader.ReadFile(lvlNum))
                    {
                        returningTheme = theme;
                        return returningTheme;
                    }
                }
            }
        }
        if (returningTheme == null)
            Debug.LogWarning("Theme Not Found Returtning Null Level :" + lvlNum + " lvlText : " + Reader.ReadFile(lvlNum));
        return returningTheme;
    }
    private void ShowMeesage(string s)
    {
        messageText.text = s;
        // The message's parent object is the panel that gets shown, and nothing in this class
        // hides it again.
        messageText.transform.parent.gameObject.SetActive(true);
    }
}
/// <summary>
/// Groups level assets with a sprite, board effects and a completed flag; GetLevelTheme searches
/// the levels list to find the theme for a level number.
/// </summary>
[System.Serializable]
public class Theme
{
    public string name;
    public List<TextAsset> levels;
    public Sprite themeSprite;
    public bool completed;
    public GameObject boardEffects;
}
