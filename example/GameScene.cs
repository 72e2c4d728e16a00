// Builds the game's one scene, "Game", in code: every object and field that the scripts read, with
// blank placeholders for all art (a plain square mesh per tile, empty materials and sprites).
using System;
using System.Collections.Generic;
using TMPro;
using Torletia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameScene
{
    public const string Name = "Game";
    public static Dictionary<string, Button> Buttons;
    public static GameObject Canvas, White, Black;
    public static AudioSource Music;

    public static void Build()
    {
        Buttons = new Dictionary<string, Button>();
        new GameObject("AdManager").AddComponent<AdManager>();
        new GameObject("InitializeService").AddComponent<InitializeService>();
        MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        GameManager game = null;

        // The UI, in the order that the scripts index it.
        Canvas = new GameObject("Canvas");
        GameObject menuPanel = Ui("Menu", Canvas, null, true);
        AddButton("PlayButton", "play", menuPanel, true, menu.play);
        AddButton("SoundButton", "sound", menuPanel, true, menu.Sound);
        AddButton("MapButton", "map", menuPanel, true, menu.switchMap);
        AddButton("LeaderboardButton", "leaderboard", menuPanel, true, menu.leaderBoard);
        GameObject startMessage = Ui("StartMessage", Canvas, "Tap to start", true);
        GameObject tutorialMessage = Ui("TutorialMessage", Canvas, "Tutorial: follow the arrows", false);
        TextMeshProUGUI score = Ui("Score", Canvas, "0", false).GetComponent<TextMeshProUGUI>();
        Button action = AddButton("ActionButton", "action", Canvas, false, () => game.action());
        Button switchButton = AddButton("SwitchButton", "switch", Canvas, false, () => game.Switch());
        Button pause = AddButton("PauseButton", "pause", Canvas, false, () => game.pause());
        foreach (Button b in new[] { action, switchButton, pause })
        {
            b.gameObject.AddComponent<EventTrigger>();
        }
        Button retry = AddButton("RetryButton", "retry", Canvas, false, () => game.retry());
        Button home = AddButton("HomeButton", "home", Canvas, false, () => game.home());
        LayoutGroup scoreGroupe = Group("ScoreGroupe", "Score");
        LayoutGroup bestScoreGroupe = Group("BestScoreGroupe", "Best Score");
        GameObject arrow = Ui("Arrow", Canvas, null, false);
        GameObject arrow2 = Ui("Arrow2", Canvas, null, false);

        GameObject managerObject = new GameObject("GameManager");
        Music = managerObject.AddComponent<AudioSource>();
        game = managerObject.AddComponent<GameManager>();
        managerObject.SetActive(false);

        White = Ninja("White", "Player1");
        Black = Ninja("Black", "Player2");
        GameObject limiteForJump = new GameObject("LimiteForJump");
        limiteForJump.SetActive(false);

        // The tiles: the tutorial's path, then the four pooled kinds, off.
        GameObject tileManagerObject = new GameObject("TileManager");
        TileManager tiles = tileManagerObject.AddComponent<TileManager>();
        tileManagerObject.SetActive(false);
        Mesh square = new Mesh
        {
            name = "Tile",
            vertices = new[] { new Vector3(-1, 0, -1), new Vector3(-1, 0, 1), new Vector3(1, 0, 1), new Vector3(1, 0, -1) },
            triangles = new[] { 0, 1, 2, 0, 2, 3 },
        };
        tiles.startPlatforme = Tile("StartPlatforme", square, 0, 0, 0);
        tiles.FirstTile = Tile("FirstTile", square, 0, 2, 0);
        tiles.SecondTile = Tile("SecondTile", square, 0, 4, 0);
        tiles.ThirdTile = Tile("ThirdTile", square, 0, 6, 0);
        tiles.FourthTile = Tile("FourthTile", square, -2, 6, 0);
        tiles.FifthTile = Tile("FifthTile", square, -4, 6, 0);
        tiles.SixthTile = Tile("SixthTile", square, -4, 8, 2);
        tiles.SeventhTile = Tile("SeventhTile", square, -4, 10, 0);
        tiles.EighthTile = Tile("EighthTile", square, -4, 12, 0);
        tiles.NinthTile = Tile("NinthTile", square, -4, 14, 0);
        tiles.currentTile = Tile("currentTile", square, -4, 16, 0);
        tiles.tilePrefabs = new[]
        {
            Tile("LeftTile", square, 0, 0, 0), Tile("TopTile", square, 0, 0, 0),
            Tile("JumpTile1", square, 0, 0, 1), Tile("JumpTile2", square, 0, 0, 2),
        };
        foreach (GameObject prefab in tiles.tilePrefabs)
        {
            prefab.SetActive(false);
        }
        tiles.score = score;
        tiles.tileMaterial = new Material { name = "TileMaterial" };
        tiles.tileColors = new Color32[7];
        for (int i = 0; i < 7; i++)
        {
            tiles.tileColors[i] = new Color32((byte)(40 * i), 128, (byte)(255 - 40 * i), 255);
        }

        foreach (GameObject ninja in new[] { White, Black })
        {
            PlayerController player = ninja.GetComponent<PlayerController>();
            player.switchButton = switchButton;
            player.actionButton = action;
            player.arrow = arrow;
            player.arrow2 = arrow2;
            player.limiteForJump = limiteForJump;
            player.gameObjectToDestroy = tiles.startPlatforme;
        }

        // Under the tiles: the fall that ends a run.
        GameObject lose = new GameObject("Lose") { tag = "Lose" };
        lose.transform.position = new Vector3(0, -5, 0);
        Box(lose, Vector3.zero, new Vector3(40, 1, 40), true);
        Follow(lose);

        // The camera follows once its intro has played.
        GameObject rig = new GameObject("CameraRig");
        rig.transform.position = new Vector3(3, 6, -5);
        CameraController cameraController = rig.AddComponent<CameraController>();
        cameraController.whiteNinja = White;
        cameraController.blackNinja = Black;
        cameraController.enabled = false;
        GameObject camera1 = Child("Camera1", rig, Vector3.zero);
        Camera camera = camera1.AddComponent<Camera>();
        Animator intro = camera1.AddComponent<Animator>();
        intro.enabled = false;
        intro.clipLength = 0.7f;
        intro.clipEvent = "activation";
        camera1.AddComponent<CameraRigActivation>().cameraRig = rig;

        GameObject ocean = new GameObject("Ocean");
        ocean.transform.position = new Vector3(0, -12, 0);
        ocean.AddComponent<MeshFilter>();
        ocean.AddComponent<MeshRenderer>();
        OceanWaver waver = ocean.AddComponent<OceanWaver>();
        Follow(ocean);
        GameObject buoy1 = Child("Buoy1", ocean, new Vector3(4, 0, 6));
        GameObject buoy2 = Child("Buoy2", ocean, new Vector3(-5, 0, 10));
        buoy1.SetActive(false);
        buoy2.SetActive(false);
        waver.floatingObjects = new[] { buoy1.transform, buoy2.transform };

        menu.menu = menuPanel;
        menu.gameManager = managerObject;
        menu.thumbnails = new[] { Blank("Sound"), Blank("Muted") };
        menu.platformBlack = new GameObject("PlatformBlack");
        menu.platformWhite = new GameObject("PlatformWhite");
        menu.nextMaterialToSwitch = new[] { new Material { name = "Ocean1" }, new Material { name = "Ocean2" }, new Material { name = "Ocean3" } };
        menu.ocean = ocean;

        game.blackNinja = Black;
        game.whiteNinja = White;
        game.scoreText = score;
        game.tileManagerObject = tileManagerObject;
        game.bestScoreGroupe = bestScoreGroupe;
        game.scoreGroupe = scoreGroupe;
        game.retryButton = retry;
        game.camera1 = camera;
        game.actionButton = action;
        game.switchButton = switchButton;
        game.pauseAction = pause;
        game.speed = 5;
        game.jumpForce = 100;
        game.startMessage = startMessage;
        game.thumbnails = new[] { Blank("WhiteSwitch"), Blank("BlackSwitch") };
        game.thumbnailsAction = new[] { Blank("WhiteAction"), Blank("BlackAction") };
        action.GetComponent<Image>().sprite = game.thumbnailsAction[0];
        switchButton.GetComponent<Image>().sprite = game.thumbnails[0];
        game.buoy1 = buoy1;
        game.buoy2 = buoy2;
        game.homeButton = home.gameObject;
        game.tutorialMessage = tutorialMessage;
        game.arrow = arrow;
        game.arrow2 = arrow2;
    }

    static Sprite Blank(string name) => new Sprite { name = name };

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    static GameObject Ui(string name, GameObject parent, string text, bool shown)
    {
        GameObject element = Child(name, parent, Vector3.zero);
        if (text != null)
        {
            element.AddComponent<TextMeshProUGUI>().text = text;
        }
        element.SetActive(shown);
        return element;
    }

    static Button AddButton(string name, string command, GameObject parent, bool shown, Action onClick)
    {
        Button button = Ui(name, parent, null, shown).AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        button.onClick.AddListener(onClick);
        Buttons[command] = button;
        return button;
    }

    // Child 0 holds the label, child 1 the value.
    static LayoutGroup Group(string name, string label)
    {
        GameObject group = Ui(name, Canvas, null, false);
        Ui("Label", group, label, true);
        Ui("Value", group, "", true);
        return group.AddComponent<LayoutGroup>();
    }

    static GameObject Ninja(string name, string tag)
    {
        GameObject ninja = new GameObject(name) { tag = tag };
        ninja.AddComponent<Rigidbody>();
        Box(ninja, new Vector3(0, 0.5f, 0), new Vector3(0.5f, 1, 0.5f), false);
        ninja.AddComponent<Animator>();
        ninja.AddComponent<PlayerController>();
        ninja.SetActive(false);
        return ninja;
    }

    static void Box(GameObject owner, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    static void Follow(GameObject follower)
    {
        FollowPlayer follow = follower.AddComponent<FollowPlayer>();
        follow.whiteNinja = White;
        follow.blackNinja = Black;
    }

    // A 2 x 2 tile: a trigger over it, anchors for the next tile left and ahead, and a ground whose
    // top is the tile's height. A jump tile (heading 1: -x, 2: +z) has a 1-unit gap across its
    // heading, with an "Empty" trigger just under the top.
    static GameObject Tile(string name, Mesh mesh, float x, float z, int jumpHeading)
    {
        GameObject tile = new GameObject(name) { tag = "Tile" };
        tile.transform.position = new Vector3(x, 0, z);
        Box(tile, Vector3.zero, new Vector3(2, 2, 2), true);
        tile.AddComponent<MeshFilter>().sharedMesh = mesh;
        tile.AddComponent<MeshRenderer>();
        GameObject anchors = Child("Anchors", tile, Vector3.zero);
        Child("Left", anchors, new Vector3(-2, 0, 0));
        Child("Top", anchors, new Vector3(0, 0, 2));
        GameObject ground = Child("Ground", tile, Vector3.zero);
        ground.tag = "Ground";
        if (jumpHeading == 0)
        {
            Box(ground, new Vector3(0, -0.5f, 0), new Vector3(2, 1, 2), false);
            return tile;
        }
        Vector3 along = jumpHeading == 1 ? new Vector3(1, 0, 0) : new Vector3(0, 0, 1);
        Vector3 across = new Vector3(1, 0, 1) - along;
        Box(ground, along * 0.75f + new Vector3(0, -0.5f, 0), along * 0.5f + across * 2 + Vector3.up, false);
        Box(ground, along * -0.75f + new Vector3(0, -0.5f, 0), along * 0.5f + across * 2 + Vector3.up, false);
        GameObject empty = Child("Empty", tile, Vector3.zero);
        empty.tag = "Empty";
        Box(empty, new Vector3(0, -0.51f, 0), along + across * 2 + Vector3.up, true);
        return tile;
    }
}
