// The start: does the engine's part. It builds the game's scene and plays it from commands on
// standard input, one a line (tap, click NAME, wait SECONDS), printing after each what a person
// would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

Engine.AddScene(GameScene.Name, GameScene.Build);
Engine.LoadScene(GameScene.Name);
Show();
for (string line; (line = Console.ReadLine()) != null;)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 1 && words[0] == "tap")
    {
        Engine.Tap();
        Engine.Frame();
    }
    else if (words.Length == 2 && words[0] == "click" && GameScene.Buttons.TryGetValue(words[1], out Button button))
    {
        Engine.Click(button);
        Engine.Frame();
    }
    else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
    {
        Engine.Play(seconds);
    }
    else
    {
        if (words.Length > 0)
        {
            Console.WriteLine($"unknown command '{line}': tap, click {string.Join("|", GameScene.Buttons.Keys)}, wait SECONDS");
        }
        continue;
    }
    Show();
}

static void Show()
{
    Console.WriteLine($"time {Time.time:F2} s, scale {Time.timeScale:F2}");
    Console.WriteLine("ui: " + string.Join(", ", Shown(GameScene.Canvas.transform)));
    GameObject ninja = GameScene.White.activeSelf ? GameScene.White : GameScene.Black.activeSelf ? GameScene.Black : null;
    if (ninja != null)
    {
        Animator animator = ninja.GetComponent<Animator>();
        string flags = string.Concat(new[] { "Run", "Jump", "Idle" }.Where(animator.GetBool).Select(flag => " " + flag));
        Console.WriteLine($"ninja: {ninja.name} at {ninja.transform.position} heading {ninja.transform.forward}{flags}");
    }
    Console.WriteLine("music: " + (GameScene.Music.isPlaying ? "playing" : "stopped") + (GameScene.Music.mute ? ", muted" : ""));
    Vector3 center = (ninja ?? GameScene.White).transform.position;
    IEnumerable<string> tiles = GameObject.FindGameObjectsWithTag("Tile")
        .Where(t => Vector3.Distance(t.transform.position, center) <= 6)
        .Select(t => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.#}, {2:0.#})", t.name, t.transform.position.x, t.transform.position.z));
    Console.WriteLine("tiles: " + string.Join(", ", tiles));
}

// Each shown element under the canvas: its name, text, icon, and "locked" for a button that can't be
// pressed.
static IEnumerable<string> Shown(Transform parent)
{
    for (int i = 0; i < parent.childCount; i++)
    {
        GameObject element = parent.GetChild(i).gameObject;
        if (!element.activeSelf)
        {
            continue;
        }
        TextMeshProUGUI text = element.GetComponent<TextMeshProUGUI>();
        Sprite icon = element.GetComponent<Image>()?.sprite;
        Button button = element.GetComponent<Button>();
        yield return element.name + (text != null ? $" \"{text.text}\"" : "") + (icon != null ? $" [{icon.name}]" : "")
            + (button != null && !button.interactable ? " locked" : "");
        foreach (string shown in Shown(element.transform))
        {
            yield return shown;
        }
    }
}
