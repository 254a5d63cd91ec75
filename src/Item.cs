/*
 * A single board tile. It holds up to two letters and a side marker and shows its active letter in
 * a TextMeshPro child. SetUp must run before the rest: it sets letters, coordinate and slot, turns
 * any tile with a nonzero side into a fixed static block, and captures the Animator. On a match
 * FlipSlot plays particles, fires the Flip trigger and saves the raised flip count. GetNewLetter
 * then shows the second letter after one flip, or nothing after two. Clicks go to GameHandler, or
 * to EditorHandler while it is not in Play mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class Item : MonoBehaviour
{
    public int currentColor;

    public Image graphic;

    /// <summary>
    /// Grid coordinate that Grid lookups and row reads compare against.
    /// </summary>
    public Vector2 Xy;

    public string myChar1;

    public string myChar2;

    /// <summary>
    /// Read by Grid row words; an empty value after letters ends a row word.
    /// </summary>
    public string activeChar;

    /// <summary>
    /// 0 is a normal, movable tile; any other value makes a static block.
    /// </summary>
    public int side;

    [HideInInspector]
    public bool flippedThisGame;

    public int slotId;

    public TextMeshProUGUI textObj;

    /// <summary>
    /// Counted per tile and saved by FlipSlot.
    /// </summary>
    public int flipCount;

    [SerializeField]
    private ParticleSystem itemParticles;

    [SerializeField]
    private Image tileGraphic;

    [SerializeField]
    private Sprite staticBlockGraphic;

    public bool moveable = true;

    private Animator anim;

    public void SetUp(int color, Vector2 xy, string _letter1, string _letter2, int _side, int _slotId)
    {
        slotId = _slotId;
        currentColor = color;
        myChar1 = _letter1;
        myChar1 = (myChar1 == " " || myChar1 == "blank" || myChar1 == System.String.Empty) ? System.String.Empty : myChar1;
        myChar2 = _letter2;
        myChar2 = (myChar2 == " " || myChar2 == "blank" || myChar2 == System.String.Empty) ? System.String.Empty : myChar2;
        side = _side;

        activeChar = myChar1;
        // Uses the first TextMeshPro component among the children.
        textObj = GetComponentInChildren<TextMeshProUGUI>();
        textObj.text = activeChar;

        graphic.color = Color.white;
        Xy = xy;

        if (side != 0)
        {
            tileGraphic.sprite = staticBlockGraphic;
            textObj.color = Color.white;
            graphic.enabled = false;
        }


        //@EDITOR
        for (int i = 0; i < EditorHandler.instance.wordRequsts.Count; i++)
        {
            // Every tile SetUp resets all editor word request counts to zero.
            EditorHandler.instance.wordRequsts[i] = 0;
        }

        flippedThisGame = false;

        // Only side 0 tiles can move.
        moveable = side == 0 ? true : false;

        // FlipSlot and Disappear need this, so SetUp must come first.
        anim = GetComponent<Animator>();
    }

    public void EnableMovement()
    {
        GameHandler.instance.EnableMovement();
    }

    public void PlayParticles()
    {
        StartCoroutine(PlayParticlesRoutine());
    }

    public IEnumerator PlayParticlesRoutine()
    {
        GameObject newParticlesGo = Instantiate(itemParticles.gameObject, GameHandler.instance._board.transform);
        newParticlesGo.transform.localPosition = transform.localPosition;
        ParticleSystem ps = newParticlesGo.GetComponent<ParticleSystem>();
        ps.Play();
        // Waits the start lifetime's constant value before destroying the copy.
        yield return new WaitForSeconds(ps.main.startLifetime.constant);
        Destroy(newParticlesGo);

    }

    public void FlipSlot()
    {
        PlayParticles();
        anim.SetTrigger("Flip");
        flipCount++;
        Debug.Log("Saving Flip Count : " + flipCount);
        // The save key is the slot id and the level number, kept apart by "_".
        ES2.Save(flipCount, "" + slotId + "_" + GameHandler.instance.currentLvlNum.ToString());
    }

    public void Disappear()
    {
        anim.SetTrigger("Disappear");
    }

    /// <summary>
    /// With flipCount 0 the letter is kept; the count itself is raised in FlipSlot.
    /// </summary>
    public void GetNewLetter()
    {
        if (flipCount == 1)
            activeChar = myChar2;
        else if (flipCount >= 2)
            activeChar = System.String.Empty;
        flippedThisGame = true;
        textObj.text = activeChar;
    }

    public void OnClickItem()
    {
        OnClickGame();
    }

    /// <summary>
    /// In Play mode the click acts as in the game; otherwise the editor handles the tile.
    /// </summary>
    public void OnClickEditor()
    {
        if (EditorHandler.instance.Play == true) //play
        {
            OnClickGame();
        }
        else //editor
        {
            EditorHandler.instance.OnClickItem(this);
        }
    }

    public void OnClickGame()
    {
        GameHandler.instance.OnMouseDown(this);
    }
}
/// <summary>
/// Serializable tile description read by Grid.CreateItemsFromList: letters, color, coordinate and
/// side.
/// </summary>
[System.Serializable]
public class ItemData
{
    public string letter1;
    public string letter2;
    public int color;
    public int x;
    public int y;
    public int side;
}
