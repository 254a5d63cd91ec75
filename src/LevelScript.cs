/*
 * A level button. SetupLevelUI labels it, wires its click to load and start that level, and
 * unlocks or marks it from saved progress.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelScript : MonoBehaviour
{
    //Level Number
    [SerializeField]
    private int levelNum;

    [SerializeField]
    private Image completeSprite;

    [SerializeField]
    private TextMeshProUGUI textObj;

    [SerializeField]
    private Button btn;

    [SerializeField]
    private Image themeIcon;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetupLevelUI(int lvlNum, TextAsset lvlJson)
    {
        Grid.instance.canClick = true;
        textObj = GetComponentInChildren<TextMeshProUGUI>();
        textObj.text = "Level " + lvlNum;

        btn = GetComponentInChildren<Button>();
        themeIcon.sprite = GameHandler.instance.currentTheme.themeSprite;
        // Listeners run in the order added: clear word slots, clear grid, set up gameplay, load
        // level JSON, then show Play UI.
        btn.onClick.AddListener(() => { GameHandler.instance.RemoveWordSlots(); });
        btn.onClick.AddListener(() => { Grid.instance.DestroyAndClear(); });
        btn.onClick.AddListener(() => { GameHandler.instance.SetupGameplayScreen(lvlNum); });
        btn.onClick.AddListener(() => { EditorHandler.instance.Load(lvlJson); });
        btn.onClick.AddListener(() => { GameHandler.instance.TriggerUI("Play"); });

        // Open up to one level past the last one reached: lastLvl 3 enables levels 1 through 4.
        if (PlayerInfo.instance.playerData.progress.lastLvl + 1 >= lvlNum)
            btn.interactable = true;
        else
            btn.interactable = false;

        // completeSprite shows only when lvlNum is above lastLvl; with lastLvl 3 it is hidden on
        // levels 1 through 3.
        if (PlayerInfo.instance.playerData.progress.lastLvl >= lvlNum)
            completeSprite.enabled = false;
        else
            completeSprite.enabled = true;
    }
}
