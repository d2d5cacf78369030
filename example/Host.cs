// Does the engine's part: builds the scenes in code, runs 60 frames a second, reads commands from stdin.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Parent of the two lock images, set by BuildMenu; Status reads it only while scene 0, the
    /// menu, is active, because after a level loads it still points at the old menu's objects.
    /// </summary>
    static Transform locks;

    public static void Main()
    {
        Console.WriteLine(Start());
        for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
            Console.WriteLine(Do(line));
    }

    // Registers the scenes and opens the menu.
    public static string Start()
    {
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(("Menu", BuildMenu));
        SceneManager.scenes.Add(("Level 1", () => BuildLevel(true)));
        SceneManager.scenes.Add(("Level 2", () => BuildLevel(false)));
        // LoadScene only records the request, so the menu is built by the first frame's
        // SceneManager.Apply, which the one-frame wait runs before reporting.
        SceneManager.LoadScene(0);
        return Do("wait 1");
    }

    public static string Do(string command)
    {
        // Splitting into at most two parts keeps names with spaces whole: "click level 1" gives
        // the verb "click" and the rest "level 1".
        var words = command.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        // A rest that is not a number means one frame, so "click play" runs one frame and "right
        // 30" runs thirty.
        var frames = int.TryParse(rest, out var n) ? n : 1;
        if (words[0] == "jump") Input.buttonsDown.Add("Jump");
        if (words[0] == "esc") Input.keysDown.Add(KeyCode.Escape);
        // The click fires before any frame runs, and only on an active, interactable button; any
        // other click is dropped, but the frame still runs.
        if (words[0] == "click" && GameObject.Find(rest)?.GetComponent<Button>() is { interactable: true } button) button.onClick();
        if (words[0] == "look") return string.Join("\n", Object.FindObjectsOfType<SpriteRenderer>().Select(Look).Append(Status()));
        // Every command but right and left, wait and jump included, releases the axis, and the
        // value holds for all of this command's frames; look returns above and leaves it as it
        // was.
        Input.axes["Horizontal"] = words[0] == "right" ? 1 : words[0] == "left" ? -1 : 0;
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Engine.Frame(1 / 60f);
            // Presses are cleared after the first frame, so a jump or escape is seen once however
            // many frames follow.
            Input.buttonsDown.Clear();
            Input.keysDown.Clear();
        }
        return Status();
    }

    static string Status()
    {
        var scene = SceneManager.GetActiveScene();
        var parts = new List<string> { scene.name };
        var player = GameObject.FindGameObjectWithTag("Player")?.GetComponent<Player>();
        if (player != null)
        {
            parts.Add("player " + Position(player.transform));
            // Texts come in creation order, so health, coin and game-over appear in that order; an
            // empty text, like the game-over text at first, is skipped.
            parts.AddRange(Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != "").Select(t => t.text));
            if (player.deathScreen.gameObject.activeSelf) parts.Add($"death screen {player.deathScreen.color.a:0.00}");
            if (Time.timeScale != 1) parts.Add(Time.timeScale == 0 ? "paused" : $"time x{Time.timeScale}");
        }
        if (scene.buildIndex == 0)
        {
            parts.Add(GameObject.Find("level 1") != null || locks.gameObject.activeSelf ? "levels shown" : "levels hidden");
            // Children 0 and 1 are the locks of levels 1 and 2, in the order BuildMenu made them;
            // a disabled lock image marks its level open.
            var open = Enumerable.Range(0, 2).Where(i => !locks.GetChild(i).GetComponent<Image>().enabled).Select(i => "level " + (i + 1));
            parts.Add("open: " + (open.Any() ? string.Join(", ", open) : "none"));
        }
        if (AudioSource.played.Count > 0) parts.Add("sounds: " + string.Join(", ", AudioSource.played.Select(s => s.name)));
        AudioSource.played.Clear();
        return string.Join(" | ", parts);
    }

    static string Look(SpriteRenderer r)
    {
        var angles = r.transform.rotation.eulerAngles;
        var animator = r.GetComponent<Animator>();
        var state = animator == null ? "" : !animator.enabled ? ", animator off" : animator.GetBool("isRunning") ? ", running" : ", animator on";
        return $"  {r.gameObject.name} {Position(r.transform)} turned {angles.y:0} {angles.z:0} sprite {r.sprite.name}{state}";
    }

    static string Position(Transform t) => $"({t.position.x:0.00}, {t.position.y:0.00})";

    static void BuildMenu()
    {
        var menu = Make("Menu").AddComponent<Menu>();
        Sound(menu.gameObject, "music", "click");
        foreach (var (name, n) in new[] { ("play", 1), ("levels", 2), ("quit", 3) }) Button(name, null, () => menu.buttonN(n), menu.buttonEfect);
        var levelPackage = Make("levelPackage").transform;
        locks = Make("lockPackage").transform;
        for (int level = 1; level <= 2; level++)
        {
            // A for loop variable is shared by all iterations, so each lambda captures this copy;
            // capturing level itself would pass 3 from every button.
            int index = level;
            Button("level " + level, levelPackage, () => menu.levelsButtonN(index), menu.buttonEfect).interactable = false;
            Make("lock " + level, parent: locks).AddComponent<Image>();
        }
    }

    static void BuildLevel(bool withPortal)
    {
        // The camera starts 0.5 above the player's start at (0, 0.5), an offset of (0, 0.5, -10);
        // position is a field here, so its z is set in place.
        Make("MainCamera", 0, 1).transform.position.z = -10;
        var player = Body("Player", 0, 0.5f, 1, 1);
        player.layer = 8;
        player.AddComponent<Rigidbody2D>().gravityScale = 3;
        player.AddComponent<Animator>();
        Sound(player, "hit", "jump", "coin", "portal", "unused", "chest", "bullet", "click");
        var script = player.AddComponent<Player>();
        script.jumpA = Sprites("jump", 2);
        (script.healthT, script.coinCaT, script.gameOverT) = (Text("HEALTH 100"), Text("COIN  0"), Text(""));
        script.deathScreen = Make("death screen").AddComponent<Image>();
        script.deathScreen.gameObject.SetActive(false);
        Button("run", null, () => script.buttonNum(1), script.buttonEfect);
        Button("exit", null, () => script.buttonNum(2), script.buttonEfect);

        // The ground, and a wall that hides the player from the mace until the player has passed it.
        foreach (var (x, y) in Enumerable.Range(-3, 39).Select(x => (x, -0.5f)).Append((19, 0.5f)).Append((19, 1.5f)))
        {
            // Make rather than Body: each tile keeps the default 1x1 collider and gets no sprite,
            // so look never lists tiles; the ground runs from x -3 to 35 with tops at y 0.
            var tile = Make("tile", x, y);
            tile.layer = 9;
            tile.AddComponent<Collider2D>();
        }
        Body("water", -6, -1.5f, 4, 2.4f, true).AddComponent<Water>().waterA = Sprites("water", 4);
        for (int x = 3; x <= 4; x++) Body("coin", x, 0.5f, 0.5f, 0.5f, true).AddComponent<Coin>().coinA = Sprites("coin", 4);
        Body("spikes", 7, 0.25f, 1, 0.5f);
        var chest = Body("chest", 10, 0.5f, 1, 1, true).AddComponent<Chest>();
        chest.chestA = Sprites("chest", 3);
        // Disabled, the Chest script gets no Start or Update from the frame loop, though the
        // physics still sends contact messages to every script on the object.
        chest.enabled = false;
        var saw = Body("saw", 13, 0.5f, 1, 1);
        saw.AddComponent<Saw>();
        // The points are children of the saw, but Transform keeps world positions, so they stay at
        // x 12 and 14 while the saw moves.
        Make("saw point", 12, 0.5f, saw.transform);
        Make("saw point", 14, 0.5f, saw.transform);
        var mace = Body("mace", 24, 2, 1, 1);
        Sound(mace, "fire");
        var shooter = mace.AddComponent<Mace>();
        // Layers 8 (player) and 9 (tiles), 256 | 512 = 768, so a ray from the mace stops at the
        // wall tiles at x 19 before reaching a player behind them.
        shooter.layerM = 1 << 8 | 1 << 9;
        (shooter.forwardM, shooter.backM) = (new Sprite { name = "forward" }, new Sprite { name = "back" });
        // Made with inScene false, the bullet is outside the scene, neither moved nor updated;
        // Instantiate puts copies in, and zero gravity keeps them on a straight line.
        shooter.bullet = Body("bullet", 0, 0, 0.3f, 0.3f, true, inScene: false);
        shooter.bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
        shooter.bullet.AddComponent<Bullet>();
        Make("mace point", 21, 2, mace.transform);
        Make("mace point", 27, 2, mace.transform);
        if (withPortal) Body("portal", 33, 1, 1, 2, true);
    }

    // An object tagged with its name.
    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, bool inScene = true)
    {
        var g = new GameObject(name, inScene) { tag = name };
        g.transform.position = new Vector3(x, y);
        g.transform.SetParent(parent);
        return g;
    }

    // An object with a box collider and a placeholder sprite of its name.
    static GameObject Body(string name, float x, float y, float width, float height, bool trigger = false, bool inScene = true)
    {
        var g = Make(name, x, y, null, inScene);
        var box = g.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return g;
    }

    static void Sound(GameObject g, params string[] names) => Array.ForEach(names, name => g.AddComponent<AudioSource>().name = name);

    static Text Text(string text)
    {
        var t = Make("text").AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Button(string name, Transform parent, Action click, Action effect)
    {
        var button = Make(name, parent: parent).AddComponent<Button>();
        // click runs before effect; a scene load that click requests only takes effect at the next
        // Apply, so effect still runs among the old scene's objects.
        button.onClick = () => { click(); effect(); };
        return button;
    }

    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = name + " " + i }).ToArray();
}
