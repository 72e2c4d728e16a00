/*
 * xUnit tests that play the game end to end through the stubbed engine. The constructor resets the
 * saved preferences, the time settings, the network state and the static fields that outlive a
 * scene, captures the console, and then loads the game scene. Tests act only through Click, Tap
 * and frame stepping. They read results from scene objects, from saved preferences and from the
 * captured console, where the service stubs print ads and leaderboards. Until steps frames until a
 * condition holds or a time budget runs out, and Steer builds on it to play the tile path,
 * turning, switching and jumping as each tile requires.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Torletia;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the program afresh, loads the example's scene and plays it as a person would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Receives everything written to the console from the constructor onward, so tests can search
    /// for the lines printed by the ad and leaderboard stubs.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test; without it,
    /// static fields and PlayerPrefs would carry over from the previous test. Setting Tuto to 1
    /// starts the scene without the tutorial.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Tuto", 1);
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Social.Active = null;
        MenuManager.firstTime = true;
        MenuManager.currentMaterialIndex = 0;
        // Reflection reaches these private static fields: nbrAttempteBeforeInterstitial is set to
        // 1 and isConnectedToGoogleServices to false before the scene loads.
        typeof(GameManager).GetField("nbrAttempteBeforeInterstitial", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 1);
        typeof(InitializeService).GetField("isConnectedToGoogleServices", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        // Output is redirected before the scene loads, so anything printed during loading is
        // captured as well.
        Console.SetOut(output);
        Engine.AddScene(GameScene.Name, GameScene.Build);
        Engine.LoadScene(GameScene.Name);
    }

    static GameManager Game => GameManager.Instance;
    /// <summary>
    /// Throws if the score text is not a whole number.
    /// </summary>
    static int Score => int.Parse(Game.scoreText.text);
    /// <summary>
    /// White when it is active, otherwise Black, even if Black is inactive too.
    /// </summary>
    static GameObject Runner => GameScene.White.activeSelf ? GameScene.White : GameScene.Black;
    static bool Shown(string button) => GameScene.Buttons[button].gameObject.activeInHierarchy;
    static string Icon(string button) => GameScene.Buttons[button].GetComponent<UnityEngine.UI.Image>().sprite.name;

    static void Click(string button)
    {
        // The button name serves as the assertion message, so a failed click names its button; the
        // single frame that follows lets the click take effect.
        Assert.True(Engine.Click(GameScene.Buttons[button]), button);
        Engine.Frame();
    }

    static void Tap()
    {
        Engine.Tap();
        Engine.Frame();
    }

    static bool Until(Func<bool> condition, float seconds = 10)
    {
        // Steps at most seconds / Engine.FrameTime frames, truncated, and stops early once the
        // condition holds; the final check counts a condition met on the last frame. For example,
        // 1 second at a frame time of 0.05 allows 20 frames.
        for (int i = (int)(seconds / Engine.FrameTime); i > 0 && !condition(); i--)
        {
            Engine.Frame();
        }
        return condition();
    }

    static void Run()
    {
        // Brings the game from the menu to the moment White's PlayerController is enabled, waiting
        // up to 10 seconds, and then plays one more frame.
        Click("play");
        Tap();
        Assert.True(Until(() => GameScene.White.GetComponent<PlayerController>().enabled));
        Engine.Frame();
    }

    // With no turn at the first corner, the runner falls off ThirdTile.
    static void Fall()
    {
        Assert.True(Until(() => Shown("retry")));
    }

    static GameObject TileAt(Vector3 p)
    {
        // Returns the first Tile-tagged object within 1 unit of p on both x and z, ignoring
        // height; null means no tile, which Steer reads as having left the path.
        return GameObject.FindGameObjectsWithTag("Tile").FirstOrDefault(t => Math.Abs(t.transform.position.x - p.x) <= 1 && Math.Abs(t.transform.position.z - p.z) <= 1);
    }

    // The scene's jump tiles have a third child, the "Empty" gap.
    static bool IsJump(GameObject tile) => tile != null && tile.transform.childCount == 3;

    // Plays the path as a player would: the white ninja turns at each corner's middle, the black one
    // jumps each gap and hands back once landed.
    static bool Steer(Func<bool> until)
    {
        // Each frame reads the runner's tile and the spot two units ahead along the heading. It
        // also computes past, the signed distance beyond the tile's middle along the heading:
        // heading (0, 0, 1), a tile at z 6 and the runner at z 6.3 give past 0.3. Steer returns
        // false off the path, below y -0.5 or after 2500 frames.
        for (int frames = 0; !until(); frames++)
        {
            Vector3 p = Runner.transform.position, heading = Runner.transform.forward;
            GameObject tile = TileAt(p);
            if (tile == null || p.y < -0.5f || frames > 2500)
            {
                return false;
            }
            GameObject ahead = TileAt(tile.transform.position + heading * 2);
            Vector3 offset = p - tile.transform.position;
            float past = offset.x * heading.x + offset.z * heading.z;
            // White hands over to Black once past the middle of a tile whose next spot is a jump,
            // or when it is already on a jump tile.
            if (Runner == GameScene.White && (IsJump(ahead) && past > 0 || IsJump(tile)))
            {
                Click("switch");
            }
            else if (Runner == GameScene.White && ahead == null && past > 0 || Runner == GameScene.Black && IsJump(tile) && past < -0.4f)
            {
                // White turns where the spot ahead has no tile, once past the middle; Black jumps
                // while still more than 0.4 before the middle of a jump tile.
                Click("action");
            }
            else if (Runner == GameScene.Black && !IsJump(tile) && !IsJump(ahead) && p.y < 0.01f)
            {
                // Black hands back to White only on the ground, below y 0.01, with no jump tile
                // under it or ahead.
                Click("switch");
            }
            Engine.Frame();
        }
        // Until is checked before each frame, so a condition that already holds costs no frame.
        return true;
    }

    [Fact]
    public void SoundTogglesIconAndMusic_AndTheSavedSoundAndLookComeBackOnLoad()
    {
        Click("sound");
        Assert.Equal("Muted", Icon("sound"));
        Assert.True(GameScene.Music.mute);
        Click("map");
        // The reload rebuilds the scene, so the muted icon and the ocean material chosen by the
        // map click must come back from what was saved.
        Engine.LoadScene(GameScene.Name);

        MenuManager menu = MenuManager.Instance;
        Assert.Equal("Muted", Icon("sound"));
        Assert.True(GameScene.Music.mute);
        Assert.Same(menu.nextMaterialToSwitch[0], menu.ocean.GetComponent<MeshRenderer>().material);
        Click("sound");
        Assert.Equal("Sound", Icon("sound"));
        Assert.False(GameScene.Music.mute);
        // Reading with a default of 1 proves that 0 was written, not merely left missing.
        Assert.Equal(0, PlayerPrefs.GetInt("Mute", 1));
    }

    [Fact]
    public void MapCyclesTheThreeLooks_TheOceanWaves_AndTheBuoysRideIt()
    {
        MenuManager menu = MenuManager.Instance;
        OceanWaver waver = menu.ocean.GetComponent<OceanWaver>();
        // Before any click the wave power is 6; the first click picks look 0 with power 0.79, and
        // the second picks look 1 with power 6.
        Assert.Equal(6f, waver.yPower);
        foreach ((int look, float power) in new[] { (0, 0.79f), (1, 6f) })
        {
            Click("map");
            Assert.Same(menu.nextMaterialToSwitch[look], menu.ocean.GetComponent<MeshRenderer>().material);
            Assert.Equal(power, waver.yPower);
            float[] before = menu.ocean.GetComponent<MeshFilter>().mesh.vertices.Select(v => v.y).ToArray();
            Engine.Play(0.5f);
            float[] after = menu.ocean.GetComponent<MeshFilter>().mesh.vertices.Select(v => v.y).ToArray();
            Assert.NotEqual(before, after);
            // After half a second the top vertex must lie between half the power and the full
            // power, and the bottom within the same range below zero; for look 0 that is 0.395 to
            // 0.79.
            Assert.InRange(after.Max(), power * 0.5f, power);
            Assert.InRange(after.Min(), -power, -power * 0.5f);
        }

        Click("play");
        Assert.True(Game.buoy1.activeSelf && Game.buoy2.activeSelf);
        // With look 1 the buoys show and move, staying within 6 of the ocean's height, which is
        // that look's wave power.
        float oceanY = menu.ocean.transform.position.y, first = Game.buoy1.transform.position.y;
        Engine.Play(0.5f);
        Assert.NotEqual(first, Game.buoy1.transform.position.y);
        Assert.InRange(Game.buoy1.transform.position.y, oceanY - 6, oceanY + 6);

        // After the reload a single click gives look 2, so the cycle keeps its place across scene
        // loads; with that look both buoys stay hidden.
        MenuManager.firstTime = true;
        Engine.LoadScene(GameScene.Name);
        Click("map");
        Assert.Same(MenuManager.Instance.nextMaterialToSwitch[2], MenuManager.Instance.ocean.GetComponent<MeshRenderer>().material);
        Click("play");
        Assert.False(Game.buoy1.activeSelf || Game.buoy2.activeSelf);
    }

    [Fact]
    public void SignsInAtStart_AndOfflineTheLeaderboardDoesNothing()
    {
        // The constructor leaves the network reachable, so loading the scene signed the user in.
        Assert.True(Social.localUser.authenticated);

        typeof(InitializeService).GetField("isConnectedToGoogleServices", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        // Clearing Active makes Social fall back to the stub platform, whose user can't sign in;
        // offline, the reload leaves it that way, so the leaderboard click prints no Leaderboard
        // line.
        Social.Active = null;
        Application.internetReachability = NetworkReachability.NotReachable;
        Engine.LoadScene(GameScene.Name);
        Assert.False(Social.localUser.authenticated);
        Click("leaderboard");
        Assert.DoesNotContain("Leaderboard", output.ToString());
    }

    [Fact]
    public void TheFirstTapStartsTheRun_ControlsAfterTheIntro_ThenTheCameraFollows()
    {
        Click("play");
        // A full second without a tap leaves White at z 0 with the start message still up.
        Engine.Play(1);
        Assert.Equal(0, GameScene.White.transform.position.z);
        Assert.True(Game.startMessage.activeSelf);

        Tap();
        Assert.False(Game.startMessage.activeSelf);
        Assert.True(GameScene.Music.isPlaying);
        Engine.Play(0.6f);
        // The controls stay hidden for 0.6 seconds after the tap and appear within the next 0.2.
        Assert.False(Shown("action"));
        Assert.True(Until(() => Shown("action") && Shown("switch") && Shown("pause"), 0.2f));
        Transform rig = GameObject.FindObjectOfType<CameraController>().transform;
        Assert.True(rig.GetComponent<CameraController>().enabled);
        Assert.True(Until(() => GameScene.White.transform.position.z > 2, 1));
        Assert.True(GameScene.White.GetComponent<Animator>().GetBool("Run"));
        // The camera rig trails White by 5 units on z, compared to 3 decimal places.
        Assert.Equal(-5, rig.position.z - GameScene.White.transform.position.z, 3);
    }

    [Fact]
    public void WhiteTurnsLeftThenRight_SwitchHandsOver_BlackJumps_NothingInTheAir()
    {
        Run();
        Assert.True(Until(() => GameScene.White.transform.position.z >= 6));
        // At z 6 the first turn points White along negative x; at x -4 the second turn points it
        // back along positive z.
        Click("action");
        Assert.Equal(-1, GameScene.White.transform.forward.x, 3);
        Assert.True(Until(() => GameScene.White.transform.position.x <= -4));
        Click("action");
        Assert.Equal(1, GameScene.White.transform.forward.z, 3);

        Vector3 at = GameScene.White.transform.position;
        // Switching hides White and puts Black at White's x, at most 0.2 ahead on z, facing the
        // same way, with Black's icons on both buttons.
        Click("switch");
        Assert.False(GameScene.White.activeSelf);
        Assert.Equal(at.x, GameScene.Black.transform.position.x, 2);
        Assert.InRange(GameScene.Black.transform.position.z - at.z, 0, 0.2f);
        Assert.Equal(1, GameScene.Black.transform.forward.z, 3);
        Assert.Equal(("BlackAction", "BlackSwitch"), (Icon("action"), Icon("switch")));

        Click("action");
        Assert.True(Until(() => GameScene.Black.transform.position.y > 0.05f, 0.2f));
        float rising = GameScene.Black.GetComponent<Rigidbody>().velocity.y;
        // A second press in the air adds no lift: the vertical speed must already be below the
        // speed measured during the rise.
        Click("action");
        Assert.True(GameScene.Black.GetComponent<Rigidbody>().velocity.y < rising);
        // Black must be back on the ground within a second before it hands back.
        Assert.True(Until(() => GameScene.Black.transform.position.y <= 0, 1));

        Click("switch");
        Assert.True(GameScene.White.activeSelf);
        Assert.Equal(("WhiteAction", "WhiteSwitch"), (Icon("action"), Icon("switch")));
    }

    [Fact]
    public void EachTileLeftScores_TheTileBehindIsRecycled_SpeedAndCameraFollowTheScore()
    {
        Run();
        Animator camera = Game.camera1.GetComponent<Animator>();
        // Counts only the laid tile kinds by name, so the count stays fixed if tiles left behind
        // are moved forward rather than new ones added.
        Func<int> laid = () => GameObject.FindGameObjectsWithTag("Tile").Count(t => new[] { "LeftTile", "TopTile", "JumpTile1", "JumpTile2" }.Contains(t.name));
        Assert.True(Steer(() => Score == 19));
        Assert.Equal(5f, GameScene.White.GetComponent<PlayerController>().speed);
        int length = laid();
        Assert.True(Steer(() => Score == 20));
        // Speed rises from 5 to 5.5 at a score of 20, for both ninjas.
        Assert.Equal(5.5f, GameScene.White.GetComponent<PlayerController>().speed);
        Assert.Equal(5.5f, GameScene.Black.GetComponent<PlayerController>().speed);
        Assert.Equal(length, laid());
        Assert.True(Steer(() => Score == 50));
        // The camera animator's upCamera flag is set by a score of 50, and cameraFront by 100.
        Assert.True(camera.GetBool("upCamera"));
        Assert.True(Steer(() => Score == 100));
        Assert.True(camera.GetBool("cameraFront"));
        Assert.Equal(length, laid());
    }

    [Fact]
    public void SpawnTileNeverLaysTwoJumpsInARow_AndTheJumpFollowsTheHeading()
    {
        Click("play");
        TileManager tiles = TileManager.Instance;
        Vector3 last = tiles.currentTile.transform.position, step = Vector3.zero;
        bool wasJump = false;
        // Over 500 spawns, step holds the offset of the previous spawn and wasJump records whether
        // it was a jump.
        for (int i = 0; i < 500; i++)
        {
            tiles.SpawnTile();
            Vector3 now = tiles.currentTile.transform.position;
            bool jump = tiles.currentTile.name.StartsWith("Jump");
            Assert.False(jump && wasJump);
            if (jump)
            {
                // JumpTile1 sits 2 along negative x and JumpTile2 2 along positive z, and either
                // must repeat the last offset; at i 0 step is still zero, so that check is
                // skipped. After an offset of (0, 0, 2), only JumpTile2 passes.
                Assert.Equal(tiles.currentTile.name == "JumpTile1" ? new Vector3(-2, 0, 0) : new Vector3(0, 0, 2), now - last);
                Assert.True(i == 0 || step.Equals(now - last), "a jump continues the heading");
            }
            else if (wasJump)
            {
                // The tile after a jump keeps the same offset, so the path never turns right after
                // a gap.
                Assert.Equal(step, now - last);
            }
            (step, last, wasJump) = (now - last, now, jump);
        }
    }

    [Fact]
    public void AFallEndsTheRun_ShowsScoreAndBest_KeepsANewBest_AndReportsIt()
    {
        Run();
        // Without steering, the run ends at the first corner with a score of 4, which as the first
        // score is also a new best.
        Fall();
        Assert.False(GameScene.White.activeSelf);
        Assert.Equal("4", Game.scoreGroupe.transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("New High Score", Game.bestScoreGroupe.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("4", Game.bestScoreGroupe.transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(4, PlayerPrefs.GetInt("HighScore", 0));
        Assert.False(Shown("action") || Shown("switch") || Shown("pause") || GameScene.Music.isPlaying);
        // A single ended run is not enough for an interstitial.
        Assert.DoesNotContain("Interstitial", output.ToString());

        Click("home");
        Click("leaderboard");
        // The stub platform keeps and prints the best score reported for each board.
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: best 4", output.ToString());
    }

    [Fact]
    public void PauseStopsTheRunAndResumesIt()
    {
        Run();
        Engine.Play(0.2f);
        Click("pause");
        float z = GameScene.White.transform.position.z;
        // While paused, a second of play leaves White's z unchanged and the music stopped.
        Engine.Play(1);
        Assert.Equal(z, GameScene.White.transform.position.z);
        Assert.False(GameScene.Music.isPlaying);
        Click("pause");
        Engine.Play(0.2f);
        Assert.True(GameScene.White.transform.position.z > z);
        Assert.True(GameScene.Music.isPlaying);
    }

    [Fact]
    public void RetrySkipsTheMenu_TheThirdRunShowsAnInterstitial_HomeShowsTheMenu()
    {
        Run();
        Fall();
        Click("retry");
        // Retry goes straight to the start message, with the menu's play button hidden.
        Assert.False(Shown("play"));
        Assert.True(Game.startMessage.activeSelf);
        Tap();
        Fall();
        // A score equal to the saved 4 does not beat it, so the label reads Best Score.
        Assert.Equal("Best Score", Game.bestScoreGroupe.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Click("retry");
        Tap();
        Assert.DoesNotContain("Interstitial", output.ToString());
        Fall();
        // The interstitial is printed when the third run ends, not when it starts.
        Assert.Contains("Interstitial ad shown", output.ToString());

        Click("home");
        Assert.True(Shown("play"));
        Assert.False(Shown("retry"));
    }

    [Fact]
    public void TheTutorialGuidesEachStep_ThenSavesItselfAndRestartsWithoutIt()
    {
        // Setting Tuto to 0 and reloading brings the tutorial back for this test only.
        PlayerPrefs.SetInt("Tuto", 0);
        Engine.LoadScene(GameScene.Name);
        Run();
        Assert.True(Game.tutorialMessage.activeSelf);
        Assert.False(GameScene.Buttons["switch"].interactable);
        foreach (string turn in new[] { "left", "right" })
        {
            Assert.True(Until(() => Game.arrow.activeSelf), turn);
            // At each turn the tutorial slows time to 0.2 until the action button is pressed.
            Assert.Equal(0.2f, Time.timeScale);
            Click("action");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Game.arrow.activeSelf);
        }
        Assert.True(Until(() => Game.arrow2.activeSelf));
        Assert.Equal(0.2f, Time.timeScale);
        // At the gap the action button stays locked until switch is pressed, which shows the arrow
        // again and unlocks it.
        Assert.False(GameScene.Buttons["action"].interactable);
        Click("switch");
        Assert.True(Game.arrow.activeSelf && GameScene.Buttons["action"].interactable);
        Click("action");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Until(() => Game.tutorialMessage.GetComponent<TMPro.TextMeshProUGUI>().text == "Success"));
        // Reaching Success saves Tuto as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Tuto", 0));

        Assert.True(Until(() => Game.tutorialMessage.GetComponent<TMPro.TextMeshProUGUI>().text != "Success", 2));
        // After the message a new run starts without the menu; its controls appear with no
        // tutorial, and switch is usable.
        Assert.False(Shown("play"));
        Tap();
        Assert.True(Until(() => Shown("action")));
        Assert.False(Game.tutorialMessage.activeSelf);
        Assert.True(GameScene.Buttons["switch"].interactable);
    }

    [Fact]
    public void TheBannerShowsAtStart_AndAnInterstitialNotReadyIsNotShown()
    {
        // The banner was printed while the scene loaded.
        Assert.Contains("Banner ad shown", output.ToString());
        AdManager.Instance.RequestInterstitial();
        AdManager.Instance.ShowInterstitial();
        // The first Show uses up the loaded ad, so the second finds none and the output ends with
        // the not-ready line.
        AdManager.Instance.ShowInterstitial();
        Assert.Contains("Interstitial ad shown", output.ToString());
        Assert.EndsWith("Interstitial is not ready yet." + Environment.NewLine, output.ToString());
    }
}
