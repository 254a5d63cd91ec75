/*
 * Word and Letter hold a word as its text plus one Letter per character, each with its own
 * visibility flag, along with an optional GameObject and a completed flag that IsCompleted simply
 * returns.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Word
{
    public string word;
    public List<Letter> letters;
    public GameObject go;

    public bool completed;

    public Word(string _word)
    {
        word = _word;
        letters = new List<Letter>();
        // An empty string throws no error and gives an empty list.
        for (int i = 0; i < word.Length; i++)
        {
            letters.Add(new Letter(word[i]));
        }
    }
    public Word(string _word, GameObject _go)
    {
        go = _go;
        word = _word;
        letters = new List<Letter>();
        for (int i = 0; i < word.Length; i++)
        {
            letters.Add(new Letter(word[i]));
        }
    }
    public bool IsCompleted()
    {
        return completed;
    }
}
[System.Serializable]
public class Letter
{
    public char letter;
    /// <summary>
    /// Starts false, because the constructor sets only the character.
    /// </summary>
    public bool isVisible;
    public Letter(char _letter)
    {
        letter = _letter;
    }
}
