// The start's engine part: builds the game's scene in code, as the engine's scene file and
// serializer would, binds the animation events and the buttons, stands in for the wheel pointer's
// 2D physics, and runs the player's typed commands. Sprites and clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using LanleRex;
using ObraNor;

public class GameScene
{
    private Transform root;
    private Transform templates;
    private WheelSlice[] slices;
    /// <summary>
    /// Starts at -1, which matches no slice index, so the first PointerPhysics call always reports
    /// whichever slice is under the pointer.
    /// </summary>
    private int sliceUnderPointer = -1;

    /// <summary>
    /// Builds a fresh scene: levels are read from dataPath/Levels, saves go to savePath.
    /// </summary>
    public static GameScene Start(string dataPath, string savePath)
    {
        EngineLoop.Reset();
        Application.dataPath = dataPath;
        Application.persistentDataPath = savePath;
        // CreateDirectory does nothing when the folder already exists, so a later start reuses the
        // saves already there.
        Directory.CreateDirectory(savePath);
        GameScene scene = new GameScene();
        scene.Build();
        // The hook is added only after Build has filled slices, because PointerPhysics indexes
        // that array on every call.
        EngineLoop.AfterFrame += scene.PointerPhysics;
        EngineLoop.Frame();
        // Focus is turned on after the first frame has run, and Program turns it off again when
        // input ends.
        EngineLoop.Focus(true);
        return scene;
    }

    private void Build()
    {
        // The root stays inactive while Build wires it. In the engine's usual way, no component
        // added below it wakes until SetActive(true) at the end, by which time every reference
        // from Set and from direct assignment is in place.
        GameObject sceneGo = new GameObject("Scene");
        sceneGo.SetActive(false);
        root = sceneGo.transform;
        templates = Make("Templates", root).transform;
        // The template branch stays inactive for good. Its children serve only as sources for
        // Instantiate, and the copies go under active parents.
        templates.gameObject.SetActive(false);

        Make("Main Camera", root).AddComponent<Camera>();

        // Templates the code instantiates.
        ParticleSystem tileParticles = Make("TileParticles", templates).AddComponent<ParticleSystem>();
        tileParticles.main.startLifetime.constant = 0.5f;
        GameObject tile = Make("Tile", templates, true);
        Item item = tile.AddComponent<Item>();
        item.graphic = tile.AddComponent<Image>();
        Animator tileAnim = tile.AddComponent<Animator>();
        // Within the Flip clip, GetNewLetter fires at 0.25 and EnableMovement at 0.5, so the
        // letter changes before movement is enabled again.
        tileAnim.BindEvent("Flip", 0.25f, "GetNewLetter");
        tileAnim.BindEvent("Flip", 0.5f, "EnableMovement");
        Text("Letter", tile.transform);
        // Set reaches private serialized fields by reflection. Public fields such as graphic are
        // assigned directly.
        Set(item, "itemParticles", tileParticles);
        Set(item, "tileGraphic", Make("TileGraphic", tile.transform).AddComponent<Image>());
        Set(item, "staticBlockGraphic", new Sprite("staticBlock"));
        CoinScript coin = Make("Coin", templates, true).AddComponent<CoinScript>();
        // startExpendForce is the only value set on the coin template.
        // GameHandler.SpawnCoinsNoValue clones it and sets target and value on each copy.
        Set(coin, "startExpendForce", 50f);
        GameObject sound = Make("Sound", templates);
        sound.AddComponent<AudioSource>();
        WordContainerScript slot = Make("WordSlot", templates).AddComponent<WordContainerScript>();
        slot.wordText = Text("Word", slot.transform);
        GameObject levelBtn = Make("LevelButton", templates, true);
        // GameHandler.ShowLevelSelect clones this button once per level and renames each copy
        // "Level N", which is how the click command finds it.
        LevelScript level = levelBtn.AddComponent<LevelScript>();
        levelBtn.AddComponent<Button>();
        Text("LevelNumber", levelBtn.transform);
        Set(level, "completeSprite", Make("Overlay", levelBtn.transform).AddComponent<Image>());
        Set(level, "themeIcon", Make("ThemeIcon", levelBtn.transform).AddComponent<Image>());

        // Managers, in the order the scene wakes them.
        GameHandler game = Make("GameHandler", root).AddComponent<GameHandler>();
        Grid grid = Make("Grid", root).AddComponent<Grid>();
        EditorHandler editor = Make("EditorHandler", root).AddComponent<EditorHandler>();
        PlayerInfo player = Make("PlayerInfo", root).AddComponent<PlayerInfo>();
        AdManager ads = Make("AdManager", root).AddComponent<AdManager>();
        FacebookManager facebook = Make("FacebookManager", root).AddComponent<FacebookManager>();
        Make("AppsFlyerManager", root).AddComponent<AppsFlyerManager>();
        AudioManager audio = Make("AudioManager", root).AddComponent<AudioManager>();

        // Gameplay screen.
        GameObject ui = Make("UI", root, true);
        // The UI object's animator serves as UIAnim, so TriggerUI and the LevelComplete and
        // Tutorial events bound below all act on one animator.
        game.UIAnim = ui.AddComponent<Animator>();
        CanvasAnimatorHandler canvas = ui.AddComponent<CanvasAnimatorHandler>();
        Set(canvas, "levelCompleteParticles", Make("LevelCompleteParticles", ui.transform).AddComponent<ParticleSystem>());
        game.UIAnim.BindEvent("LevelComplete", 0.5f, "PlayLevelCompleteParticles");
        game.UIAnim.BindEvent("Tutorial", 0.5f, "TutorialWheelCall");
        GameObject board = Make("Board", ui.transform, true);
        // Grid and GameHandler point at the same Board object. GameHandler.PositionArrows later
        // reads its size and position through Grid's reference.
        grid.Board = (RectTransform)board.transform;
        grid.ItemPrefab = item;
        grid.MatchSound = board.AddComponent<AudioSource>();
        game._board = board;
        Set(game, "coinPrefab", coin);
        Set(game, "wordSlotPrefab", slot);
        Set(game, "wordSlotParent", Make("WordSlots", ui.transform).transform);
        Set(game, "leftArrow", Make("LeftArrow", ui.transform, true).transform);
        Set(game, "rightArrow", Make("RightArrow", ui.transform, true).transform);
        Set(game, "levelText", Text("LevelText", ui.transform));
        Set(game, "scoreText", Text("ScoreText", ui.transform));
        Set(game, "factText", Text("FactText", ui.transform));
        game.matchedWordsText = Text("MatchedWords", ui.transform);
        player.gameplayCurrencyObj = Text("Currency", ui.transform);
        // currencyText holds two texts. The gameplay one is also kept alone in
        // gameplayCurrencyObj, which LevelComplete uses as the target for its coins.
        player.currencyText = new[] { player.gameplayCurrencyObj, Text("MenuCurrency", ui.transform) };
        game.freeHintWindow = Make("FreeHintWindow", ui.transform);
        game.freeHintWindow.AddComponent<Animator>();
        game.freeHintGoldAmount = Text("FreeHintGold", game.freeHintWindow.transform);
        GameObject doubleCoins = Make("DoubleCoinsPopup", ui.transform);
        Set(ads, "doubleCoinAnim", doubleCoins.AddComponent<Animator>());
        // The double-coin button starts non-interactable. Until interactable is set to true, a
        // click on it answers that it is not interactable.
        Button(doubleCoins.transform, "DoubleCoins", () => ads.ShowRewardedAd(2)).interactable = false;
        Set(ads, "bannerSim", (RectTransform)Make("BannerSim", ui.transform, true).transform);
        Set(ads, "testing", true);
        ads.tripleCoinRewardAmount = 60;

        // Level select.
        GameObject select = Make("LevelSelect", ui.transform);
        LevelSelectScript levelSelect = select.AddComponent<LevelSelectScript>();
        Set(levelSelect, "themeSprite", Make("ThemeSprite", select.transform).AddComponent<Image>());
        Set(levelSelect, "titleText", Text("ThemeTitle", select.transform));
        Set(game, "levelSelect", levelSelect);
        Set(game, "levelButtonPrefab", level);
        Set(game, "levelButtonParent", Make("Levels", select.transform).transform);

        // Buttons the scene binds.
        Button(ui.transform, "Play", () => game.ShowLevelSelect(PlayerInfo.instance.playerData.progress.lastTheme));
        Button(ui.transform, "Next", canvas.CallNextLevel);
        // The number given to ShowRewardedAd picks the reward. The scene uses 1 for spin coins, 2
        // for double coins, 3 for a free hint and 4 for a hint.
        Button(ui.transform, "Hint", () => ads.ShowRewardedAd(4));
        Button(ui.transform, "FreeHint", () => ads.ShowRewardedAd(3));
        Button(ui.transform, "SpinCoins", () => ads.ShowRewardedAd(1));
        game.noAdsBtn = new[] { Button(ui.transform, "NoAds", player.RemoveAds) };
        Button(ui.transform, "NewPlayer", player.SetNewPlayer);
        Button(ui.transform, "Mute", audio.MuteMusic);
        Button(ui.transform, "Unmute", audio.UnmuteMusic);
        // Login is the only logged-out object, and the other five buttons form the logged-in
        // group. Both lists reach the manager through Set.
        List<GameObject> loggedOut = new List<GameObject> { Button(ui.transform, "Login", facebook.FBLogin).gameObject };
        List<GameObject> loggedIn = new List<GameObject>
        {
            Button(ui.transform, "Logout", facebook.FBLogout).gameObject,
            Button(ui.transform, "Share", facebook.FacebookShareGame).gameObject,
            Button(ui.transform, "Request", facebook.FacebookGameRequest).gameObject,
            Button(ui.transform, "Invite", facebook.FacebookInvite).gameObject,
            Button(ui.transform, "Friends", facebook.GetFriendsPlayingThisGame).gameObject,
        };
        Set(facebook, "fbLoggedInObjects", loggedIn);
        Set(facebook, "fbLoggedOutObjects", loggedOut);

        // Audio.
        GameObject music = Make("Music", root);
        // The audio manager gets the Sound template as its prefab, a separate Music object for its
        // music source, and placeholder clips with fixed lengths.
        Set(audio, "soundPrefab", sound);
        Set(audio, "musicPlayer", music.AddComponent<AudioSource>());
        Set(audio, "musicClips", new List<AudioClip> { new AudioClip("music1", 60f), new AudioClip("music2", 45f) });
        Set(audio, "matchSound", new AudioClip("match", 0.5f));
        Set(audio, "levelCompleteSound", new AudioClip("levelComplete", 1.5f));
        Set(audio, "coinSpawnSound", new AudioClip("coin", 0.3f));

        // The editor, the wheel and the helpers are all built while the root is still inactive, so
        // they wake together with the managers above.
        BuildEditor(editor, ui.transform);
        BuildWheel(ui.transform, game);
        BuildHelpers();
        sceneGo.SetActive(true);
    }

    private void BuildEditor(EditorHandler editor, Transform ui)
    {
        // Files are sorted by the number in their names, so 10.json follows 9.json instead of
        // coming after 1.json as a string sort would place it. A name that is not an integer makes
        // int.Parse throw and stops the build, and so does a missing Levels folder.
        string[] files = Directory.GetFiles(Path.Combine(Application.dataPath, "Levels"), "*.json")
            .OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f))).ToArray();
        // Each TextAsset is named after its file number.
        List<TextAsset> levels = files.Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToList();
        // The first theme takes the larger half. Example: 9 files give (9 + 1) / 2 = 5 to Meadow
        // and 4 to Sky, 10 files give 5 each, and no files leave both themes empty.
        int firstTheme = (levels.Count + 1) / 2;
        editor.themes.Add(new Theme { name = "Meadow", levels = levels.Take(firstTheme).ToList(), themeSprite = new Sprite("meadow") });
        editor.themes.Add(new Theme { name = "Sky", levels = levels.Skip(firstTheme).ToList(), themeSprite = new Sprite("sky") });
        editor.slotSprite = new Sprite("slot");
        editor.Colors = new List<Color> { Color.white, new Color(1, 0.4f, 0.4f), new Color(0.4f, 1, 0.4f), new Color(0.4f, 0.6f, 1) };

        GameObject panel = Make("Editor", ui);
        // The inputs start at 4 by 4 with 10 moves, and at level 1 for both load and save. The
        // type command overwrites them by object name.
        editor.HightInput = Input("Height", panel.transform, "4");
        editor.WidthInput = Input("Width", panel.transform, "4");
        editor.MoveInput = Input("Moves", panel.transform, "10");
        editor.LoadInput = Input("LoadLevel", panel.transform, "1");
        editor.SaveInput = Input("SaveLevel", panel.transform, "1");
        for (int i = 0; i < editor.Colors.Count; i++)
        {
            // Each button is made without a listener so its Image can be added first. img is
            // declared inside the loop, so each listener passes its own button's image, not the
            // last one made.
            Button colorBtn = Button(panel.transform, "Color" + i, null);
            Image img = colorBtn.gameObject.AddComponent<Image>();
            img.color = editor.Colors[i];
            colorBtn.onClick.AddListener(() => editor.OnClickColor(img));
            editor.ColorButtons.Add(img);
        }
        Button(panel.transform, "Set", editor.SetOnClick);
        editor.PlayButton = Button(panel.transform, "EditorPlay", editor.OnClickPlay);
        Button(panel.transform, "Save", editor.Save);
        Button(panel.transform, "Load", () => editor.Load());
        GameObject message = Make("Message", panel.transform);
        // The message panel starts hidden, but the editor still reaches its text through
        // messageText.
        message.SetActive(false);
        editor.messageText = Make("MessageText", message.transform).AddComponent<Text>();
    }

    private void BuildWheel(Transform ui, GameHandler game)
    {
        GameObject wheelGo = Make("Wheel", ui);
        Configs configs = wheelGo.AddComponent<Configs>();
        configs.spinTurnCost = 50;
        configs.dotSp = new[] { new Sprite("dotOff"), new Sprite("dotOn") };
        configs.chunkSp = new[] { new Sprite("chunk0"), new Sprite("chunk1"), new Sprite("chunk2"), new Sprite("chunk3") };
        // Twelve coin prizes worth 10, 20 and so on up to 120. Their count sets how many slices
        // are built below, and so the slice angle PointerPhysics uses.
        configs.prizes = Enumerable.Range(1, 12).Select(i => new Prize { rewardQuantity = i * 10, rewardSprite = new Sprite("coins"), rewardType = RewardType.Coin }).ToArray();
        configs.speedMultiplier = 5;
        configs.duration = 4;
        configs.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        Transform disc = Make("WheelDisc", wheelGo.transform).transform;
        Transform parts = Make("Slices", disc).transform;
        slices = new WheelSlice[configs.prizes.Length];
        for (int i = 0; i < configs.prizes.Length; i++)
        {
            GameObject part = Make("Slice" + i, parts);
            WheelSlice slice = slices[i] = part.AddComponent<WheelSlice>();
            // Each slice gets a Collider2D, because PointerPhysics sends that collider with
            // OnTriggerEnter2D.
            part.AddComponent<Collider2D>();
            slice.spRend = part.AddComponent<SpriteRenderer>();
            slice.iconSpRend = Make("Icon", part.transform).AddComponent<SpriteRenderer>();
            slice.valueText = Make("Value", part.transform).AddComponent<TextMesh>();
            slice.valueShadow = Make("Shadow", part.transform).AddComponent<TextMesh>();
            slice.valueShadow2 = Make("Shadow2", part.transform).AddComponent<TextMesh>();
        }
        Transform lights = Make("Lights", wheelGo.transform).transform;
        // Twenty-four light dots, each with its own SpriteRenderer, under the Lights parent that
        // the wheel is given.
        for (int i = 0; i < 24; i++)
        {
            GameObject light = Make("Light" + i, lights);
            light.AddComponent<DotLight>().spRend = light.AddComponent<SpriteRenderer>();
        }

        LuckyWheel wheel = wheelGo.AddComponent<LuckyWheel>();
        wheel.wheelToRotate = disc;
        wheel.wheelPartsParent = parts;
        wheel.lightsParent = lights;
        wheel.spinPrice = Make("SpinPrice", wheelGo.transform).AddComponent<TextMesh>();
        wheel.freeSpinCount = Make("FreeSpinCount", wheelGo.transform).AddComponent<TextMesh>();
        wheel.freePaidSpins = new[] { Make("FreeSpin", wheelGo.transform), Make("PaidSpin", wheelGo.transform) };
        wheel.freeSpinInMins = 1440;
        Set(wheel, "freeSpinText", Make("FreeSpinTimer", wheelGo.transform).AddComponent<TextMesh>());
        Make("Spin", wheelGo.transform).AddComponent<SpinBtnScript>();

        UIManager manager = wheelGo.AddComponent<UIManager>();
        manager.coinsText = Text("WheelCoins", wheelGo.transform);
        manager.sfxSource = wheelGo.AddComponent<AudioSource>();
        manager.sfx = new[] { new AudioClip("click", 0.2f), new AudioClip("popup", 0.4f), new AudioClip("spin", 4f) };
        manager.popups = Enumerable.Range(0, 6).Select(i => Make("Popup" + i, wheelGo.transform)).ToArray();
        // All six popups start hidden, so Find and the click command cannot reach anything inside
        // them until they are shown.
        foreach (GameObject popup in manager.popups)
        {
            popup.SetActive(false);
        }
        manager.rewardWin = Make("RewardWindow", wheelGo.transform);
        manager.rewardIcon = Make("RewardIcon", manager.rewardWin.transform).AddComponent<Image>();
        manager.rewardText = Text("RewardText", manager.rewardWin.transform);
        // The Collect button is made before its window is hidden. It exists, but it cannot be
        // found by name while the window is inactive.
        Button(manager.rewardWin.transform, "Collect", wheel.CollectReward);
        manager.rewardWin.SetActive(false);
        // WheelBack and WheelMenu switch the UI animator between the Menu and Wheel triggers.
        manager.btnz = new[] { Button(wheelGo.transform, "WheelBack", () => game.TriggerUI("Menu")) };
        Set(game, "wheelMenuBtn", Button(ui, "WheelMenu", () => game.TriggerUI("Wheel")).gameObject);

        GameObject daily = Make("DailyRewards", ui);
        DailyRewards rewards = daily.AddComponent<DailyRewards>();
        // Seven daily rewards of 10 to 70 coins, one for each index from 1 to 7.
        rewards.rewards = Enumerable.Range(1, 7).Select(i => new Reward { unit = "coins", reward = i * 10, sprite = new Sprite("coins") }).ToList();
        daily.AddComponent<IntegrationDailyRewards>();
        Button(daily.transform, "Claim", rewards.ClaimPrize);
    }

    private void BuildHelpers()
    {
        GameObject brain = Make("Brain", root);
        brain.AddComponent<Animator>();
        // The brain's animationInterval is set to 3 through Set, like any serialized value.
        Set(brain.AddComponent<BrainController>(), "animationInterval", 3f);

        CustomScaler scaler = Make("Scaler", root, true).AddComponent<CustomScaler>();
        // The scaler gets a model name, a scale of 0.9 and four edge offsets, all through Set.
        Set(scaler, "modelName", "iPhone10");
        Set(scaler, "changeScale", true);
        Set(scaler, "scaleTo", 0.9f);
        Set(scaler, "changeDimensions", true);
        Set(scaler, "newTop", -40f);
        Set(scaler, "newBot", 30f);
        Set(scaler, "newRight", -10f);
        Set(scaler, "newLeft", 10f);

        GameObject helper = Make("AnimHelper", root);
        helper.AddComponent<AudioSource>();
        helper.AddComponent<Animator>();
        AnimatorHelper animHelper = helper.AddComponent<AnimatorHelper>();
        Set(animHelper, "particle1", Make("Particle1", helper.transform).AddComponent<ParticleSystem>());
        Set(animHelper, "particle2", Make("Particle2", helper.transform).AddComponent<ParticleSystem>());
        Set(animHelper, "audio1", new AudioClip("audio1", 1f));
        Set(animHelper, "audio2", new AudioClip("audio2", 1f));

        GameObject trigger = Make("EventTrigger", root);
        // The trigger is given its own animator, the bool name Active with the state true, and
        // triggerOnStart, all through Set.
        AnimatorEventTrigger eventTrigger = trigger.AddComponent<AnimatorEventTrigger>();
        Set(eventTrigger, "anim", trigger.AddComponent<Animator>());
        Set(eventTrigger, "boolName", "Active");
        Set(eventTrigger, "boolState", true);
        Set(eventTrigger, "triggerOnStart", true);

        GameObject particles = Make("ParticleHandler", root);
        // The handler's particles field gets the particle system on its own object.
        Set(particles.AddComponent<AnimationParticleHandler>(), "particles", particles.AddComponent<ParticleSystem>());
    }

    /// <summary>
    /// The wheel's pointer collider: the slice under it gets OnTriggerEnter2D when it changes.
    /// </summary>
    private void PointerPhysics()
    {
        // Each slice covers 360 / count degrees. Example with 12 slices: a z of 44 gives
        // round(1.47) = 1 and a z of 46 gives 2. A z of 355 rounds to 12, which % 12 wraps to
        // slice 0. Math.Round takes ties to even, so 45 gives 2 and 15 gives 0.
        float angle = 360f / slices.Length;
        int under = (int)Math.Round(LuckyWheel.instance.wheelToRotate.eulerAngles.z / angle) % slices.Length;
        // The message goes only when the index changes, so a wheel resting in place reports its
        // slice once.
        if (under != sliceUnderPointer)
        {
            sliceUnderPointer = under;
            slices[under].SendMessage("OnTriggerEnter2D", slices[under].GetComponent<Collider2D>());
        }
    }

    /// <summary>
    /// Runs one typed command and returns what the screen answers.
    /// </summary>
    public string Command(string line)
    {
        // Splitting drops runs of spaces, so a blank line or one of only spaces returns an empty
        // answer without touching the scene.
        string[] args = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0)
            return string.Empty;
        switch (args[0])
        {
            case "tap":
            case "edit":
                // A missing or non-numeric coordinate throws here, and Program's loop prints that
                // as an error line.
                Item item = Grid.instance.GetItem(int.Parse(args[1]), int.Parse(args[2]));
                if (item == null)
                    return "no tile at " + args[1] + " " + args[2];
                // Handle logs a handler's exception, so the frame below still runs and the tile's
                // letter is read after it.
                Handle(args[0] == "tap" ? item.OnClickItem : item.OnClickEditor);
                EngineLoop.Frame();
                return "tapped " + item.activeChar;
            case "click":
                // The name is rejoined from every word after the command, so names with spaces
                // such as "Level 6" work.
                GameObject go = Find(Rest(args, 1));
                if (go == null)
                    return "nothing named " + Rest(args, 1);
                Button btn = go.GetComponent<Button>();
                if (btn == null)
                    go.SendMessage("OnMouseDown");
                else if (btn.interactable)
                    Handle(btn.onClick.Invoke);
                else
                    return go.name + " is not interactable";
                EngineLoop.Frame();
                return "clicked " + go.name;
            case "type":
                // The ?. makes an unknown name and an object without an InputField give the same
                // answer. Typing runs no frame.
                InputField input = Find(args[1])?.GetComponent<InputField>();
                if (input == null)
                    return "no input named " + args[1];
                // The text after the name is rejoined with single spaces, so any extra spaces
                // inside it are lost.
                input.text = Rest(args, 2);
                return args[1] + " = " + input.text;
            case "send":
                GameObject target = Find(args[1]);
                if (target == null)
                    return "nothing named " + args[1];
                // A fourth word or more becomes a single argument through Arg. With only a method
                // name, the message is sent bare, and a command missing its method word throws.
                if (args.Length > 3)
                    target.SendMessage(args[2], Arg(Rest(args, 3)));
                else
                    target.SendMessage(args[2]);
                EngineLoop.Frame();
                return "sent " + args[2];
            case "key":
                // Enum.Parse here is case-sensitive, so the key must match a KeyCode name exactly.
                EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[1]));
                EngineLoop.Frame();
                return "key " + args[1];
            case "wait":
                // The invariant culture makes "0.5" parse the same on every machine locale.
                EngineLoop.Run(float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture));
                return "waited " + args[1];
            case "focus":
                // Any word other than "on" turns focus off.
                EngineLoop.Focus(args[1] == "on");
                return "focus " + args[1];
            case "show":
                return Show();
            default:
                return "unknown command: " + args[0];
        }
    }

    /// <summary>
    /// The board as rows of letters, top row first ('.' a blank tile, [X] a side block), then each
    /// other active text with its object's name.
    /// </summary>
    public string Show()
    {
        StringBuilder screen = new StringBuilder();
        // FindObjectsOfType returns only active objects, so the board's bounds come from the tiles
        // that are currently active.
        List<Item> items = UnityEngine.Object.FindObjectsOfType<Item>().ToList();
        if (items.Count > 0)
        {
            int minX = items.Min(i => (int)i.Xy.x), maxX = items.Max(i => (int)i.Xy.x);
            // Rows run from the highest y down and columns from the lowest x up. A coordinate with
            // no tile prints as three spaces, so the columns stay aligned.
            for (int y = items.Max(i => (int)i.Xy.y); y >= items.Min(i => (int)i.Xy.y); y--)
            {
                for (int x = minX; x <= maxX; x++)
                {
                    Item tile = Grid.instance.GetItem(x, y);
                    string letter = tile == null ? " " : tile.activeChar == string.Empty ? "." : tile.activeChar;
                    // Each cell is three characters wide. Example: a side tile with A shows [A], a
                    // plain blank tile shows " . ", and a plain B shows " B ".
                    screen.Append(tile != null && tile.side != 0 ? "[" + letter + "]" : " " + letter + " ");
                }
                screen.AppendLine();
            }
        }
        // Texts whose parent carries an Item are skipped, so the tiles' letter texts appear only
        // on the board above. Text and TextMesh objects are all listed.
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => !t.transform.parent.GetComponent<Item>()))
            screen.AppendLine(text.name + ": " + text.text);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            screen.AppendLine(text.name + ": " + text.text);
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            screen.AppendLine(text.name + ": " + text.text);
        // TrimEnd drops the trailing newline, so an empty scene answers with an empty string.
        return screen.ToString().TrimEnd();
    }

    /// <summary>
    /// The active object with that name, the last one made where several share it.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Only active objects are searched, so an object under a hidden parent is not found by
        // name.
        return UnityEngine.Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.name == name)?.gameObject;
    }

    // As the engine's event system does, an exception thrown by an input handler is logged.
    private static void Handle(Action handler)
    {
        try
        {
            handler();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    private static string Rest(string[] args, int from)
    {
        return string.Join(" ", args.Skip(from));
    }

    private static object Arg(string arg)
    {
        // Integers are tried before booleans, so "5" arrives as an int, "true" as a bool, and
        // anything else as the string itself.
        if (int.TryParse(arg, out int i))
            return i;
        if (bool.TryParse(arg, out bool b))
            return b;
        return arg;
    }

    private static GameObject Make(string name, Transform parent, bool rect = false)
    {
        // rect gives the object a RectTransform, which the UI objects need.
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false keeps the object's local values, so it sits at its parent's origin.
        go.transform.SetParent(parent, false);
        return go;
    }

    private static TextMeshProUGUI Text(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<TextMeshProUGUI>();
    }

    private static InputField Input(string name, Transform parent, string text)
    {
        InputField input = Make(name, parent).AddComponent<InputField>();
        input.text = text;
        return input;
    }

    private static Button Button(Transform parent, string name, UnityAction onClick)
    {
        Button btn = Make(name, parent).AddComponent<Button>();
        if (onClick != null)
            btn.onClick.AddListener(onClick);
        return btn;
    }

    /// <summary>
    /// Sets a field as the serializer does, [SerializeField] private ones included.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // A field name that the runtime type does not have makes GetField return null, so the
        // SetValue call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
