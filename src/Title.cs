/*
 * Serializable player title: name, experience range and reward.
 */
using UnityEngine;

[System.Serializable]
public class Title
{
    public string titleName;
    public int startingExp;
    public int neededExp;
    public int reward;
}
