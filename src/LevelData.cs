/*
 * Serializable level description: order, target words, rewards, size, an item grid, left and right
 * static blocks, and a fact.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public int lvlOrder;
    public List<string> targetWords;
    public int currencyReward;
    public int ratingReward;
    public Vector2 levelXY;
    public ItemData[,] items;
    public ItemData[] leftStaticBlocks;
    public ItemData[] rightStaticBlocks;
    public string fact;
}
