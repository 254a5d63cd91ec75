using UnityEngine;
using TMPro;

/// <summary>
/// The slot of one target word: one "_" a letter until ShowWord shows the word, dimmed as a hint.
/// </summary>
public class WordContainerScript : MonoBehaviour
{
    public TextMeshProUGUI wordText;

    public string word;

    public void SetWord(string _word)
    {
        word = _word;
        wordText.text = new string('_', word.Length);
        wordText.color = Color.white;
    }

    public void ShowWord(bool hint)
    {
        wordText.text = word;
        wordText.color = hint ? new Color(1, 1, 1, 0.5f) : Color.white;
    }
}
