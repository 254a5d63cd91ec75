/*
 * Builds and runs the letter board. Tiles are Item objects placed in cells under the Board rect
 * and kept in Items by (x, y) coordinate. The board is filled either at random or from a level's
 * ItemData list. Lookups by slot or coordinate, and row reads, search every Item in the scene
 * rather than the dictionary. CheckMatch starts a coroutine that reads each row's word, flips the
 * tiles of rows equal to a target word and marks those words completed in GameHandler; it calls
 * LevelComplete once all words are done, or re-enables movement when no row matched. The moveDown
 * coroutines lower and shrink the board over 0.3 seconds, then check for matches again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Grid : MonoBehaviour
{
    /// <summary>
    /// Assigned in every Awake with no check, so the last Grid to wake is the one other classes
    /// reach.
    /// </summary>
    public static Grid instance;

    public int Width;

    public int Height;

    public Item ItemPrefab;

    public RectTransform Board;

    /// <summary>
    /// Cell size used by all position math; SetUpGrid fixes it at 90 by 90.
    /// </summary>
    public Vector2 itemSize;

    public Vector2 boardStartSize;

    /// <summary>
    /// Set true at Start and again when the latest delayed MoveFinish wait completes.
    /// </summary>
    public bool canClick;

    public AudioSource MatchSound;

    public int MatchesInMove;

    /// <summary>
    /// Keyed by grid coordinate; the random layout also fills column x = -1. DestroyAndClear
    /// destroys and empties it.
    /// </summary>
    public Dictionary<Vector2, Item> Items = new Dictionary<Vector2, Item>();

    /// <summary>
    /// A moveDown call whose index equals this value, read one frame after it starts, also animates
    /// the board.
    /// </summary>
    private int moving;

    /// <summary>
    /// Bumped on each MoveFinish, so only the newest delayed wait still matches it and acts.
    /// </summary>
    private int waitingCount;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        canClick = true;
        boardStartSize = Board.sizeDelta;
    }

    private void Update()
    {
        // Space starts a match check by hand.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            CheckMatch();
        }
    }

    /// <summary>
    /// Board size is cells times 90, so 5 by 4 gives 450 by 360; the grid is then filled with
    /// random tiles.
    /// </summary>
    public void SetUpGrid(int width, int hight)
    {
        Width = width;
        Height = hight;

        itemSize = new Vector2(90, 90);
        Board.sizeDelta = new Vector2(width * itemSize.x, hight * itemSize.y);
        CreateRandomItems();
    }

    public void CreateRandomItems()
    {
        DestroyAndClear();
        // x starts at -1, so Width + 1 columns are made, one left of column 0.
        for (int x = -1; x < Width; ++x)
        {
            for (int y = 0; y < Height; ++y)
            {
                var item = SetItem(0, x, y, "Rand", string.Empty, 0, 0);
                Items.Add(new Vector2(x, y), item);
                // Slot id is the digits of x and y joined, so (1,2) gives 12; (-1,0) gives "-10",
                // which parses to -10.
                item.slotId = System.Convert.ToInt32(x.ToString() + y.ToString());
            }
        }
        GameHandler.instance.PositionArrows();
    }

    public void CreateItemsFromList(List<ItemData> items)
    {
        // Width and Height become the largest coordinates plus one: items with x 0..4 and y 0..3
        // give 5 by 4. An empty list gives 1 by 1, and negative coordinates never raise them.
        Width = 0;
        Height = 0;
        foreach (ItemData itemData in items)
        {
            Width = itemData.x > Width ? itemData.x : Width;
            Height = itemData.y > Height ? itemData.y : Height;
        }

        Width++;
        Height++;
        // SetUpGrid also creates random tiles; the next call destroys them, though Unity removes
        // destroyed objects only at the end of the frame.
        SetUpGrid(Width, Height);

        DestroyAndClear();

        // Slot ids here follow list order (0, 1, 2...), unlike the digit-joined ids of the random
        // layout.
        int slotId = 0;

        foreach (ItemData itemData in items)
        {
            Item item = SetItem(itemData.color, itemData.x, itemData.y, itemData.letter1, itemData.letter2, itemData.side, slotId);
            slotId++;
            item.myChar1 = itemData.letter1;
            // "blank", empty and a single space all become empty, matching what Item.SetUp already
            // does.
            if (item.myChar1 == "blank" || item.myChar1 == string.Empty || item.myChar1 == " ")
            {
                item.myChar1 = string.Empty;
            }

            item.myChar2 = itemData.letter2;
            if (item.myChar2 == "blank" || item.myChar2 == string.Empty || item.myChar2 == " ")
            {
                item.myChar2 = string.Empty;
            }

            item.side = itemData.side;
            Items.Add(new Vector2(itemData.x, itemData.y), item);
        }
        // Two extra cells are added to the width: Width 5 gives 630 wide.
        Board.sizeDelta = new Vector2(Width * itemSize.x + itemSize.x * 2, Height * itemSize.y);
        Board.transform.localPosition = new Vector2(Board.transform.localPosition.x, Board.transform.localPosition.y);



        // Board placement is settled later by a coroutine.
        StartCoroutine(ConfirmBoardPosition());
    }

    public IEnumerator ConfirmBoardPosition()
    {
        yield return new WaitForSeconds(0.3f);
        float boardOffset = 0;
        bool hasLeftBlocks = false;
        // Only column -1, rows -1 through 7, is checked for static blocks (side not 0); any one
        // shifts the board 50 units right.
        for (int i = -1; i < 8; i++)
        {
            if (GetItem(-1, i) && GetItem(-1, i).side != 0)
                hasLeftBlocks = true;
        }
        if (hasLeftBlocks)
            boardOffset += 50;
        // x is set absolutely, to 0 or 50, while y is kept.
        Board.transform.localPosition = new Vector2(boardOffset, Board.transform.localPosition.y);
        GameHandler.instance.PositionArrows();
    }

    public IEnumerator ConfirmTilePositions()
    {
        yield return new WaitForSeconds(0.1f);
        foreach (var item in FindObjectsOfType<Item>())
        {
            // Tiles move only once GameHandler reports initialPositioningDone. On a board Width +
            // 2 cells wide, the extra itemSize.x gives the same spot SetItem gave on a Width-cell
            // board: W 5, x 0 gives -315 + 45 + 90 = -180, the same as -225 + 45.
            if (GameHandler.instance.initialPositioningDone)
                item.transform.localPosition = new Vector3(-(instance.Board.sizeDelta.x / 2) + instance.itemSize.x / 2 + instance.itemSize.x * item.Xy.x + instance.itemSize.x, -(instance.Board.sizeDelta.y / 2) + instance.itemSize.y / 2 + instance.itemSize.y * item.Xy.y, 0);
        }
    }

    /// <summary>
    /// Parents the new tile to Board in local space, sizes it to one cell and places it at its cell
    /// centre measured from the board's lower-left. On 450 by 360, (0,0) lands at (-180, -135), and
    /// x = -1 lands left of the board edge. The caller adds the tile to Items.
    /// </summary>
    public Item SetItem(int color, int x, int y, string letter, string letter2, int side, int slotId)
    {
        var go = Instantiate(ItemPrefab.gameObject);
        go.SetActive(true);

        go.transform.SetParent(Board, false);


        go.GetComponent<RectTransform>().sizeDelta = itemSize;

        go.GetComponent<Item>().SetUp(color, new Vector2(x, y), letter, letter2, side, slotId);

        go.transform.localPosition = new Vector3(-(Board.sizeDelta.x / 2) + itemSize.x / 2 + itemSize.x * x, -(Board.sizeDelta.y / 2) + itemSize.y / 2 + itemSize.y * y, 0);

        return go.GetComponent<Item>();
    }

    /// <summary>
    /// Scans all Items in the scene; when several share the slot id, the last one the search
    /// returns wins, and null means none.
    /// </summary>
    public Item GetItem(int slotId)
    {
        Item target = null;
        var items = FindObjectsOfType<Item>();
        foreach (var item in items)
        {
            if (slotId == item.slotId)
            {
                target = item;
            }
        }
        return target;
    }

    /// <summary>
    /// Same scan by coordinate: last match wins, and null when no tile is there.
    /// </summary>
    public Item GetItem(int x, int y)
    {
        Item target = null;
        var items = FindObjectsOfType<Item>();
        foreach (var item in items)
        {
            if (item.Xy.x == x && item.Xy.y == y)
            {
                target = item;
            }
        }
        return target;
    }

    public void DestroyAndClear()
    {
        var keys = Items.Keys;
        foreach (var item in keys)
        {
            // Unity's equality treats destroyed objects as null, so entries already destroyed are
            // skipped.
            if (Items[item] != null)
                Destroy(Items[item].gameObject);
        }
        Items.Clear();
    }

    public void CheckMatch()
    {
        StartCoroutine(CheckMatchRoutine());
    }

    private IEnumerator CheckMatchRoutine()
    {
        // The check runs after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();

        var wordFlipped = false;

        List<string> targetWords = GameHandler.instance.GetTargetWords();

        // Rows -1 through Height + 3 are read; rows with no tiles give an empty word.
        for (int y = -1; y < Height + 4; ++y)
        {
            string rowWord = GetRowWord(y);

            foreach (var word in targetWords)
            {
                if (rowWord == word)
                {
                    var rowItems = GetRowItems(y);
                    foreach (var item in rowItems)
                    {
                        // Only set when the matched row actually has tiles.
                        wordFlipped = true;
                        item.FlipSlot();
                    }
                    var levelComplete = true;
                    for (int w = 0; w < GameHandler.instance.words.Count; w++)
                    {
                        if (word == GameHandler.instance.words[w].word)
                        {
                            // The match sound plays only the first time a word completes, but the
                            // counters below rise on every match, repeats included.
                            if (!GameHandler.instance.words[w].completed)
                            {
                                AudioManager.instance.PlayMatchSound();
                            }
                            GameHandler.instance.words[w].go.GetComponent<WordContainerScript>().ShowWord(false);
                            GameHandler.instance.words[w].completed = true;
                            GameHandler.instance.timeSinceLastMatch = 0;
                            GameHandler.instance.wordMatches++;
                        }

                        // The level completes only when every word reports completed.
                        if (!GameHandler.instance.words[w].IsCompleted())
                        {
                            levelComplete = false;
                        }
                    }
                    // Can run more than once in a pass if several rows match.
                    if (levelComplete)
                    {
                        GameHandler.instance.LevelComplete();
                    }

                }
            }

        }

        // When any row flipped, movement is not re-enabled here.
        if (!wordFlipped)
        {
            GameHandler.instance.EnableMovement();
        }

        yield return null;
    }

    /// <summary>
    /// Slides tran down half a cell over 0.3 seconds. The last call also lowers the board by half a
    /// cell and shrinks it by one cell, raising tiles below tran by the board's drop each frame so
    /// they keep their place on screen, then checks for matches.
    /// </summary>
    private IEnumerator moveDown(Transform tran, int i)
    {
        float startTime = Time.time;
        float normalize = 0;
        var startPos = tran.localPosition;
        var targetPos = startPos - new Vector3(0, itemSize.y / 2);

        var startPosBoard = Board.localPosition;
        var targetPosBoard = startPosBoard - new Vector3(0, itemSize.y / 2);

        Vector2 startSizeBoard = Board.sizeDelta;
        Vector2 targetSizeBoard = startSizeBoard - new Vector2(0, itemSize.y);


        yield return null;

        // Read after the first yield, so the moving value is taken one frame later.
        bool last = moving == i;

        while (normalize < 1)
        {
            // Fraction of 0.3 seconds, capped at 1: 0.15 seconds gives 0.5.
            normalize = (Time.time - startTime) / 0.3f;
            normalize = normalize > 1 ? 1 : normalize;

            tran.localPosition = Vector3.Lerp(startPos, targetPos, normalize);

            if (last)
            {
                var boardCurrentPos = Board.localPosition;
                Board.localPosition = Vector2.Lerp(startPosBoard, targetPosBoard, normalize);
                Board.sizeDelta = Vector2.Lerp(startSizeBoard, targetSizeBoard, normalize);

                var yDif = boardCurrentPos.y - Board.localPosition.y;

                var keys = Items.Keys;
                foreach (var item in keys)
                {
                    if (Items[item].transform.localPosition.y < tran.localPosition.y)
                    {
                        Items[item].transform.localPosition += new Vector3(0, yDif);
                    }
                }
            }

            yield return null;
        }

        if (last) CheckMatch();
    }

    /// <summary>
    /// Same board animation with no tile of its own; every tile is raised to offset the drop, then
    /// matches are checked.
    /// </summary>
    private IEnumerator moveDown()
    {
        float startTime = Time.time;
        float normalize = 0;

        var startPosBoard = Board.localPosition;
        var targetPosBoard = startPosBoard - new Vector3(0, itemSize.y / 2);

        Vector2 startSizeBoard = Board.sizeDelta;
        Vector2 targetSizeBoard = startSizeBoard - new Vector2(0, itemSize.y);

        while (normalize < 1)
        {
            normalize = (Time.time - startTime) / 0.3f;
            normalize = normalize > 1 ? 1 : normalize;

            var boardCurrentPos = Board.localPosition;
            Board.localPosition = Vector2.Lerp(startPosBoard, targetPosBoard, normalize);
            Board.sizeDelta = Vector2.Lerp(startSizeBoard, targetSizeBoard, normalize);

            var yDif = boardCurrentPos.y - Board.localPosition.y;

            var keys = Items.Keys;
            foreach (var item in keys)
            {
                // Every entry is dereferenced, so Items must hold no destroyed tiles here.
                Items[item].transform.localPosition += new Vector3(0, yDif);
            }

            yield return null;
        }


        CheckMatch();
    }

    /// <summary>
    /// Includes any Item in the scene on that row, whether or not it is in the dictionary.
    /// </summary>
    public List<Item> GetRowItems(int row)
    {
        List<Item> items = new List<Item>();
        foreach (var item in FindObjectsOfType<Item>())
        {
            if (item.Xy.y == row)
            {
                items.Add(item);
            }
        }
        return items;
    }

    /// <summary>
    /// Three quick calls start three 0.5-second waits, but only the third still matches
    /// waitingCount, so canClick and OnMoveFinish fire once.
    /// </summary>
    private void MoveFinish()
    {
        waitingCount++;
        StartCoroutine(WaitAndSetCanClick(waitingCount));
    }

    private IEnumerator WaitAndSetCanClick(int waitCount)
    {
        yield return new WaitForSeconds(0.5f);
        if (waitingCount == waitCount)
        {
            canClick = true;
            GameHandler.instance.OnMoveFinish();
        }
    }

    /// <summary>
    /// Joins activeChar across columns -1 through 8. Missing cells and leading empty tiles are
    /// skipped, and an empty tile after letters ends the word: C, A, empty, T gives "CA", while C,
    /// no tile, A gives "CA".
    /// </summary>
    public string GetRowWord(int row)
    {
        string word = string.Empty;
        for (int i = -1; i < 9; i++)
        {
            if (GetItem(i, row) != null)
            {
                if (GetItem(i, row).activeChar != string.Empty)
                {
                    word += GetItem(i, row).activeChar;
                }
                else if (word.Length > 0 && GetItem(i, row).activeChar == string.Empty)
                {
                    return word;
                }
            }
        }

        return word;
    }
}
