// Does Unity's part: builds the Menu and Game scenes in code (Unity would load them from scene
// files), loads Menu, turns typed commands into input, runs frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps the session's state in static fields. Start must run before any Do, and each scene load
/// replaces what the previous scene put in controls.
/// </summary>
public static class Program
{
    /// <summary>
    /// Its keys are the command words that Do sends to Use instead of to input. Its values are only
    /// the names used in the "no ... on the screen" reply.
    /// </summary>
    static readonly Dictionary<string, string> controlNames = new Dictionary<string, string>
    {
        ["play"] = "Play button",
        ["exit"] = "Exit button",
        ["type"] = "code field",
        ["close"] = "close button",
    };

    /// <summary>
    /// Do's filter drops any word missing from this map. The count checks in the hold and press
    /// cases then reject the line.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        ["Up"] = KeyCode.UpArrow,
        ["Down"] = KeyCode.DownArrow,
        ["Left"] = KeyCode.LeftArrow,
        ["Right"] = KeyCode.RightArrow,
        ["F"] = KeyCode.F,
    };

    // The buttons and fields of the scene on the screen: what shows them and what they call.
    static readonly Dictionary<string, (GameObject shown, Action<string> use)> controls = new Dictionary<string, (GameObject, Action<string>)>();

    /// <summary>
    /// Prints one status line for the start and one reply per input line. It stops at end of input,
    /// or once a control such as the Exit button has set Application.quitRequested.
    /// </summary>
    public static void Main()
    {
        Console.WriteLine(Start());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Do(line));
            if (Application.quitRequested)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Clears the quit flag and any held keys, so calling it again starts from the menu with no
    /// input left over.
    /// </summary>
    public static string Start()
    {
        // Makes float.TryParse and the :0.00 formats use a dot on any machine, so "wait 1.5" reads
        // as one and a half seconds.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.quitRequested = false;
        Input.Hold();
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Game", BuildGame);
        // LoadScene only records the name. The Menu is built and gets Awake at the end of the
        // frame below, and its Start runs on the frame after.
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        return Status();
    }

    public static string Do(string line)
    {
        // Runs of spaces collapse. An empty line gives the command "" and falls to the default
        // reply.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault() ?? string.Empty;
        if (controlNames.ContainsKey(command))
        {
            // Rejoins the remaining words with single spaces, so "type 75   11" passes "75 11".
            return Use(command, string.Join(" ", words.Skip(1)));
        }
        // Keeps, in order, only the words after the command that name keys.
        KeyCode[] named = words.Skip(1).Where(keys.ContainsKey).Select(word => keys[word]).ToArray();
        switch (command)
        {
            // Needs at least one key and a number at the end, with every word in between a key
            // name. "hold Up Left 0.5" holds both keys for 25 frames.
            case "hold" when words.Length > 2 && named.Length == words.Length - 2 && float.TryParse(words[^1], out float seconds):
                Input.Hold(named);
                Run(seconds);
                // Releases the keys, then runs one more frame so the behaviours see them up.
                Input.Hold();
                Engine.Frame();
                break;
            // A pressed key lasts one frame, because Engine.Frame clears it at the end of the
            // frame.
            case "press" when words.Length == 2 && named.Length == 1:
                Input.Press(named[0]);
                Engine.Frame();
                break;
            case "click":
                Input.Click();
                Engine.Frame();
                break;
            case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
                Run(seconds);
                break;
            case "look":
                return Look() + Status();
            default:
                // Also catches known commands that fail their guards, such as "press Up Down" or
                // "hold Up" with no time.
                return "not understood: " + line + "\n" + Status();
        }
        return Status();
    }

    static string Use(string command, string text)
    {
        // Refuses when the current scene built no such control, when the object is destroyed
        // (Unity's null test), or when it or a parent is inactive. The code field under a hidden
        // SecretPanel is one such case. Nothing runs then.
        if (!controls.TryGetValue(command, out var control) || !control.shown || !control.shown.activeInHierarchy)
        {
            return "no " + controlNames[command] + " on the screen\n" + Status();
        }
        string scene = Engine.sceneName;
        control.use(text);
        // Exit returns at once, with no frame run, so Main can end.
        if (Application.quitRequested)
        {
            return "quit";
        }
        // Runs the frame where the click's effects show. A scene load asked for by the click
        // happens at the end of this frame.
        Engine.Frame();
        if (Engine.sceneName != scene)
        {
            // The new scene's first frame, where its Start runs.
            Engine.Frame();
        }
        return Status();
    }

    static void Run(float seconds)
    {
        // Rounds seconds to whole frames of Time.deltaTime: 1 second is 50 frames, and 0 or a
        // negative time runs none.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
        {
            Engine.Frame();
        }
    }

    static string Status()
    {
        GameManager game = GameManager.instance;
        // Outside Game, or before a player exists, only the scene name can be shown.
        if (Engine.sceneName != "Game" || !game || !game.playerInGame)
        {
            return "scene=" + Engine.sceneName;
        }
        Player player = game.playerInGame;
        InGameUIManager ui = InGameUIManager.instance;
        var panels = new[] { ("interact", ui.interactPanel), ("message", ui.messagePanel), ("code", ui.secretPanel), ("black", ui.blackPanel.gameObject) };
        // Uses activeSelf, so a panel counts as shown by its own flag. An empty list prints "-".
        string shown = string.Join(",", panels.Where(panel => panel.Item2.activeSelf).Select(panel => panel.Item1));
        // speed is read through Get, which finds only non-public fields.
        string status = $"scene=Game room={game.currentRoom} {game.currentGameMission} {game.currentGameState} player={Point(player.transform.position)}"
            + $" speed={Get(player, "speed"):0.00} cam={Point(game.mainCamera.transform.position)} size={game.mainCamera.orthographicSize:0.00}"
            + $" key={player.isHaveKey} puzzle={player.isFinishPuzzle} secret={player.isSecretSucces}"
            + $" near={(game.currentInteractObject ? game.currentInteractObject.gameObject.name : "-")} panels={(shown == string.Empty ? "-" : shown)}";
        if (ui.messagePanel.activeSelf)
        {
            status += $" message=\"{ui.messageBoxText.text}\"";
        }
        if (ui.secretPanel.activeSelf)
        {
            Color color = ui.secretInput.image.color;
            // Compares the colour exactly. Any colour other than pure red or green prints as
            // white.
            status += " code=" + (color.Equals(Color.red) ? "red" : color.Equals(Color.green) ? "green" : "white");
        }
        return status;
    }

    static string Look()
    {
        GameManager game = GameManager.instance;
        if (Engine.sceneName != "Game" || !game || !game.playerInGame)
        {
            return string.Empty;
        }
        string seen = string.Empty;
        // Walks only the current room's active objects, since GetComponentsInChildren skips
        // inactive ones and their subtrees.
        foreach (SpriteRenderer shown in game.spawnedRooms[game.currentRoom].transform.GetComponentsInChildren<SpriteRenderer>())
        {
            InteractObject usable = shown.GetComponent<InteractObject>();
            // Interactive objects add whether GetInteract allows use now. Others add nothing after
            // the sprite.
            seen += $"{shown.gameObject.name} {Point(shown.transform.position)} sprite={(shown.sprite ? shown.sprite.name : "-")}"
                + (usable == null ? string.Empty : usable.GetInteract() ? " usable" : " not usable") + "\n";
        }
        return seen;
    }

    /// <summary>
    /// Two decimals in the invariant culture: (1.5, -2) becomes "(1.50,-2.00)".
    /// </summary>
    static string Point(Vector3 position) => $"({position.x:0.00},{position.y:0.00})";

    static void BuildMenu()
    {
        // Runs during the scene load, after the old scene's objects are destroyed. Clearing drops
        // the old scene's controls.
        controls.Clear();
        MenuUIManager menu = new GameObject("Canvas").AddComponent<MenuUIManager>();
        // The text argument is ignored. Only the child's presence and activity gate the click.
        controls["play"] = (Child(menu.transform, "Play", 0, 0), text => menu.ClickPlayButton());
        controls["exit"] = (Child(menu.transform, "Exit", 0, 0), text => menu.ClickExitButton());
    }

    static void BuildGame()
    {
        controls.Clear();
        GameObject managers = new GameObject("GameManager");
        GameManager game = managers.AddComponent<GameManager>();
        // Each Talk gets two sets of lines per NPC type.
        managers.AddComponent<DiaolugesScript>().diaoluges = new[]
        {
            Talk(DiaolugesScript.NPCType.NPC0, new[] { "Welcome, traveller.", "One of these chests holds the door's key.", "Walk up to a chest and press F." }, new[] { "The key opens the door below." }),
            Talk(DiaolugesScript.NPCType.NPC1, new[] { "The totems hold this door.", "The first and third must face up, the others down." }, new[] { "Turn the totems." }),
            Talk(DiaolugesScript.NPCType.NPC2, new[] { "This door wants a code.", "The code is 7511." }, new[] { "Remember: 7511." }),
        };

        GameObject cameraObject = new GameObject("Main Camera");
        // Places the camera at z -10, with an orthographic size of 5.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        game.mainCamera = cameraObject.AddComponent<Camera>();
        game.mainCamera.orthographicSize = 5;
        cameraObject.AddComponent<SmoothFollow2D>();

        GameObject sonar = new GameObject("Sonar");
        game.sonarParent = sonar.transform;
        game.sonarAnimator = sonar.AddComponent<Animator>();
        // The sonar object starts inactive, so it gets no messages until something activates it.
        sonar.SetActive(false);

        GameObject canvas = new GameObject("Canvas");
        InGameUIManager ui = canvas.AddComponent<InGameUIManager>();
        ui.interactPanel = Panel(canvas, "InteractPanel");
        ui.messagePanel = Panel(canvas, "MessagePanel");
        ui.messageBoxText = Child(ui.messagePanel.transform, "Text", 0, 0).AddComponent<Text>();
        ui.secretPanel = Panel(canvas, "SecretPanel");
        GameObject field = Child(ui.secretPanel.transform, "InputField", 0, 0);
        ui.secretInput = field.AddComponent<InputField>();
        ui.secretInput.image = field.AddComponent<Image>();
        // Puts the typed code into the field before the check, so the field holds what the check
        // was given.
        controls["type"] = (field, code =>
        {
            ui.secretInput.text = code;
            ui.CheckSecretInput(code);
        });
        controls["close"] = (Child(ui.secretPanel.transform, "CloseButton", 0, 0), text => ui.ExitSecretPanel());
        ui.blackPanel = Panel(canvas, "BlackPanel").AddComponent<Image>();
        // Opaque black.
        ui.blackPanel.color = new Color(0, 0, 0, 1);

        // Removed from the scene by Prefab, so the player template and its components get no
        // messages. Only copies made by Instantiate do.
        GameObject player = Prefab("Player");
        player.AddComponent<Player>();
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>().sprite = Placeholder("player");
        player.AddComponent<CircleCollider2D>().radius = 0.5f;
        // Set writes the field by reflection, so it can also fill non-public serialized fields.
        Set(game, "playerPrefab", player);
        game.DeathSprite = Placeholder("death");
        // Four equal limits, x from -3 to 3 and y from -2 to 2, one for each of the four room
        // prefabs below.
        game.cameraLimitArray = Enumerable.Range(0, 4).Select(i => new CameraLimit { xMinMaxLimit = new float[] { -3, 3 }, yMinMaxLimit = new float[] { -2, 2 } }).ToArray();
        // The array index matches the number in each room's name.
        game.roomPrefabs = new[] { KeyRoom(), PuzzleRoom(), SecretRoom(), Room(3) };
    }

    static GameObject KeyRoom()
    {
        GameObject room = Room(0);
        // NPC above the centre, three chests and a door below.
        Usable<NPCObject>(room, "NPCS", "NPC0", 0, 3, "npc").npcType = DiaolugesScript.NPCType.NPC0;
        Chest(room, "Key", ChestObject.ChestItemType.Key, 3, 0);
        Chest(room, "Torch", ChestObject.ChestItemType.Torch, -3, 0);
        Chest(room, "Empty", ChestObject.ChestItemType.Empty, 3, 3);
        Door(room, "KeyDoor", DoorObject.DoorType.Key, "keyMissionMessage", "Locked. A key must be somewhere here.");
        return room;
    }

    static GameObject PuzzleRoom()
    {
        GameObject room = Room(1);
        Usable<NPCObject>(room, "NPCS", "NPC1", 0, 3, "npc").npcType = DiaolugesScript.NPCType.NPC1;
        // Totems stand at y 3, spread over these x values, and start alternately facing left and
        // right.
        float[] places = { -6, -3, 3, 6 };
        TotemObjects.Direction[] starts = { TotemObjects.Direction.Left, TotemObjects.Direction.Right, TotemObjects.Direction.Left, TotemObjects.Direction.Right };
        for (int i = 0; i < 4; i++)
        {
            TotemObjects totem = Usable<TotemObjects>(room, "Totems", "Totem" + i, places[i], 3, "totem");
            totem.currentDirection = starts[i];
            foreach (string direction in new[] { "up", "down", "left", "right" })
            {
                // Fills the four fields upSprite, downSprite, leftSprite and rightSprite.
                Set(totem, direction + "Sprite", Placeholder("totem-" + direction));
            }
        }
        Door(room, "PuzzleDoor", DoorObject.DoorType.Puzzle, "puzzleMissionMessage", "Locked. The totems are not set yet.");
        return room;
    }

    static GameObject SecretRoom()
    {
        GameObject room = Room(2);
        Usable<NPCObject>(room, "NPCS", "NPC2", 0, 3, "npc").npcType = DiaolugesScript.NPCType.NPC2;
        // With null, no message field is set.
        Door(room, "SecretDoor", DoorObject.DoorType.Secret, null, null);
        return room;
    }

    static GameObject Room(int index)
    {
        GameObject room = Prefab("Room" + index);
        // These group children must exist before Usable looks them up by name with Find.
        foreach (string part in new[] { "SpawnPoint", "NPCS", "Chests", "Totems" })
        {
            Child(room.transform, part, 0, 0);
        }
        return room;
    }

    static void Chest(GameObject room, string item, ChestObject.ChestItemType type, float x, float y)
    {
        ChestObject chest = Usable<ChestObject>(room, "Chests", item + "Chest", x, y, "chest");
        Set(chest, "chestItemType", type);
        Set(chest, "keySprite", Placeholder("key"));
        Set(chest, "torchSprite", Placeholder("torch"));
        Set(chest, "openChestSprite", Placeholder("chest-open"));
        Set(chest, "itemSpriteRenderer", Child(chest.transform, "Item", 0, 0).AddComponent<SpriteRenderer>());
    }

    static void Door(GameObject room, string name, DoorObject.DoorType type, string messageField, string message)
    {
        // Every door sits directly under the room at (0,-3).
        DoorObject door = Usable<DoorObject>(room, null, name, 0, -3, "door");
        Set(door, "doorType", type);
        if (messageField != null)
        {
            Set(door, messageField, message);
        }
    }

    static T Usable<T>(GameObject room, string group, string name, float x, float y, string sprite) where T : InteractObject
    {
        // A null group puts the object directly under the room.
        GameObject usable = Child(group == null ? room.transform : room.transform.Find(group), name, x, y);
        usable.tag = "InteractObject";
        // Radius 0.6 against the player's 0.5 means an overlap whenever the centres are within 1.1
        // units.
        usable.AddComponent<CircleCollider2D>().radius = 0.6f;
        usable.AddComponent<SpriteRenderer>().sprite = Placeholder(sprite);
        return usable.AddComponent<T>();
    }

    static Diaoluge Talk(DiaolugesScript.NPCType type, params string[][] sets)
    {
        // Each string array becomes one dialogue set. NPCName is the enum name, such as "NPC0".
        return new Diaoluge { NPCName = type.ToString(), NPCType = type, diaoluges = sets.Select(set => new Diaoluges { diaoluges = set }).ToArray() };
    }

    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        // Off the root list, it is neither messaged nor marked destroyed at the next scene load.
        Engine.MakeAsset(prefab);
        return prefab;
    }

    static GameObject Panel(GameObject canvas, string name)
    {
        GameObject panel = Child(canvas.transform, name, 0, 0);
        panel.SetActive(false);
        return panel;
    }

    static GameObject Child(Transform parent, string name, float x, float y)
    {
        var child = new GameObject(name);
        child.transform.parent = parent;
        // Set after parenting, so x and y are offsets from the parent.
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    // Missing art is a blank placeholder: a sprite with a name.
    static Sprite Placeholder(string name) => new Sprite { name = name };

    // Sets a private [SerializeField] field, as Unity's scene loading does.
    static void Set(object target, string field, object value)
    {
        // An unknown field name makes GetField return null, and this line throws
        // NullReferenceException while the scene is built.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// Unboxes to float, so the named field must be a non-public float.
    /// </summary>
    static float Get(object target, string field) => (float)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
}
