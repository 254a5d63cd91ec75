using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LevelSelectScript : MonoBehaviour
{
    [SerializeField]
    private Image themeSprite;

    [SerializeField]
    private TextMeshProUGUI titleText;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Shows the theme's sprite and name on the select screen.
    /// </summary>
    public void SetupLevelSelect(Theme theme)
    {
        themeSprite.sprite = theme.themeSprite;
        titleText.text = theme.name;
    }
}
