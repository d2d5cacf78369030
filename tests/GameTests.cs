// The game's jobs and rules through the example's commands; one class, as the stand-in's state is static.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this runs before each one and resets the
    /// static state Start leaves alone: the saved "onScene" value, the quit flag and the time
    /// scale.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.SetInt("onScene", 0);
        Application.quitRequested = false;
        Time.timeScale = 1;
    }

    // Starts at the menu, carries out the commands and returns the last line.
    static string Run(params string[] commands) => commands.Aggregate(Host.Start(), (_, c) => Host.Do(c));
    /// <summary>
    /// Continues the running game without restarting; with no commands it returns "".
    /// </summary>
    static string Do(params string[] commands) => commands.Aggregate("", (_, c) => Host.Do(c));
    static Transform Find(string name) => GameObject.Find(name)?.transform;
    /// <summary>
    /// The default y of 0.5 is where the 1x1 player rests on the ground.
    /// </summary>
    static void Put(float x, float y = 0.5f) => Find("Player").position = new Vector3(x, y);
    /// <summary>
    /// Steps one frame at a time and needs the sound in a single frame's status, since each status
    /// clears the sounds it lists; 200 frames are about 3.3 s.
    /// </summary>
    static void WaitFor(string sound) => Assert.Contains(Enumerable.Range(0, 200).Select(_ => Do("wait 1")), l => l.Contains(sound));

    static List<T> Frames<T>(int count, System.Func<T> read) =>
        Enumerable.Range(0, count).Select(_ => { Do("wait 1"); return read(); }).ToList();

    [Fact]
    public void MenuPlaysMusicHidesTheLevelsAndUnlocksTheLastPlayed()
    {
        // Leaving a level through the pause menu's run button opens level 1 in the rebuilt menu.
        Assert.Equal("Menu | levels hidden | open: none | sounds: music", Run());
        Assert.Equal("Menu | levels hidden | open: level 1 | sounds: click, music", Run("click play", "esc", "click run"));
    }

    [Fact]
    public void PlayLoadsLevelOneOrTheLastPlayedLevel()
    {
        Assert.StartsWith("Level 1 |", Run("click play"));
        PlayerPrefs.SetInt("onScene", 2);
        Assert.StartsWith("Level 2 |", Run("click play"));
    }

    [Fact]
    public void LevelsShowsTheListWhereOnlyUnlockedLevelsLoad()
    {
        // Nothing is unlocked yet, so the level 1 button is not interactable, the click is dropped
        // and the menu stays.
        Assert.StartsWith("Menu | levels shown |", Run("click levels", "click level 1"));
        PlayerPrefs.SetInt("onScene", 1);
        Assert.StartsWith("Level 1 |", Run("click levels", "click level 1"));
    }

    [Fact]
    public void QuitEndsTheGameFromTheMenuAndFromThePauseMenu()
    {
        Run("click quit");
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
        Run("click play", "esc", "click exit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ButtonsPlayTheClickSound()
    {
        Assert.EndsWith("sounds: click", Run("click levels"));
    }

    [Fact]
    public void PlayerRunsFacingItsWayWithTheRunAnimation()
    {
        // The player is the first sprite made in a level, so the first look line is its own.
        Assert.EndsWith("running", Run("click play", "right 30", "look").Split('\n')[0]);
        Assert.InRange(Find("Player").position.x, 2, 3);
        // Three frames left turn it to y 180; the idle frames after that leave the animator on but
        // not running.
        Assert.Matches(@"^  Player \S+ \S+ turned 180 0 sprite Player, animator on\n", Do("left 3", "wait 2", "look"));
    }

    [Fact]
    public void PlayerJumpsFromTheGroundOnlyShowingRisingThenFallingSprites()
    {
        Assert.EndsWith("sounds: jump", Run("click play", "jump"));
        Assert.Contains("sprite jump 0", Do("wait 10", "look"));
        // A jump in the air plays no sound; after 30 more frames it has landed and can jump again.
        Assert.DoesNotContain("sounds", Do("jump"));
        Assert.Contains("sprite jump 1", Do("wait 30", "look"));
        Assert.EndsWith("sounds: jump", Do("wait 30", "jump"));
    }

    [Fact]
    public void CameraKeepsItsOffsetToThePlayer()
    {
        Run("click play", "right 20", "jump");
        var offset = Find("MainCamera").position - Find("Player").position;
        // The camera starts at (0, 1, -10) and the player at (0, 0.5), so the offset must stay (0,
        // 0.5, -10).
        Assert.True(Vector3.Distance(offset, new Vector3(0, 0.5f, -10)) < 0.001f);
    }

    [Fact]
    public void SpikesSawAndMaceEachCostTenHealthWithTheHitSound()
    {
        // One status collects the sounds of all 90 frames: both coins, then one hit.
        Assert.EndsWith("HEALTH 90 | COIN  2 | sounds: coin, coin, hit", Run("click play", "right 90"));
        Put(13, 2);
        Assert.Contains("HEALTH 80", Do("wait 20"));
        Put(Find("mace").position.x, 3.1f);
        Assert.Contains("HEALTH 70", Do("wait 10"));
    }

    [Fact]
    public void CoinsSpinAndArePickedUpOnce()
    {
        Run("click play");
        var coin = Find("coin").GetComponent<SpriteRenderer>();
        var frames = Frames(20, () => coin.sprite.name);
        Assert.Contains("coin 0", frames.SkipWhile(f => f != "coin 1"));
        Assert.EndsWith("COIN  2 | sounds: coin, coin", Do("right 60"));
        Assert.Null(Find("coin"));
    }

    [Fact]
    public void ChestHealsOnceOpensAndIsGoneAfterThreeAndAHalfSeconds()
    {
        Run("click play");
        // A second chest placed at x 2, in the player's path.
        Object.Instantiate(Find("chest").gameObject, new Vector3(2, 0.5f), default);
        Assert.Matches("HEALTH 100 .*chest", Do("right 90", "jump", "right 40", "wait 30"));
        Assert.Contains("HEALTH 90", Do("left 20"));
        Assert.Contains("HEALTH 90", Do("right 20"));
        var chest = Find("chest").GetComponent<SpriteRenderer>();
        // 160 frames at 60 a second are about 2.7 s, in which the sprite must stay on the last of
        // the three chest frames.
        Assert.All(Frames(160, () => chest.sprite.name), name => Assert.Equal("chest 2", name));
        Assert.Null(Find("chest"));
    }

    [Fact]
    public void WaterKillsAndTheDeathScreenFadesInBeforeTheMenu()
    {
        Run("click play", "left 70");
        Assert.Contains("water 3", Frames(16, () => Find("water").GetComponent<SpriteRenderer>().sprite.name));
        var lines = Enumerable.Range(0, 300).Select(_ => Do("wait 1")).ToList();
        int gameOver = lines.FindIndex(l => l.Contains("GAME OVER"));
        // At the game-over frame the death screen's alpha reads 0.6x and time runs at 0.3.
        Assert.Matches(@"^Level 1 \| player [^|]+\| GAME OVER \| death screen 0\.6\d \| time x0\.3$", lines[gameOver]);
        // The menu must come at least 100 frames after the game-over line, within the 300 frames
        // run.
        Assert.InRange(lines.FindIndex(l => l.StartsWith("Menu")), gameOver + 100, 300);
    }

    [Fact]
    public void PortalLoadsTheNextLevelWhichRecordsItself()
    {
        Run("click play");
        Put(31);
        Assert.Matches("^Level 2 .*portal", Do("right 30"));
        Assert.Equal(2, PlayerPrefs.GetInt("onScene"));
    }

    [Fact]
    public void EscapePausesAndResumesAndRunGoesBackToTheMenu()
    {
        // Paused with a time scale of 0, no fixed step runs, so thirty frames right leave the
        // player at its start.
        Assert.EndsWith("player (0.00, 0.50) | HEALTH 100 | COIN  0 | paused", Run("click play", "click run", "esc", "right 30"));
        Assert.DoesNotContain("paused", Do("esc"));
        Do("right 30");
        Assert.InRange(Find("Player").position.x, 2, 3);
        Assert.StartsWith("Menu", Do("esc", "click run"));
    }

    [Fact]
    public void MaceFiresOnlyAtAPlayerInViewAndTurnsAwayWhenFarOff()
    {
        Run("click play");
        var mace = Find("mace").GetComponent<SpriteRenderer>();
        float Step()
        {
            var xs = Frames(10, () => mace.transform.position.x);
            // The largest per-frame move among the ten samples, which is the patrol speed per
            // frame.
            return xs.Zip(xs.Skip(1), (a, b) => System.Math.Abs(a - b)).Max();
        }
        // At the start the wall at x 19 lies between the player and the mace, so it never fires.
        Assert.DoesNotContain("fire", Do("wait 200"));
        Put(22);
        Assert.Contains("fire", Do("wait 100"));
        Assert.Equal("forward", mace.sprite.name);
        Assert.InRange(Step(), 0.13f, 0.15f);
        Put(-100);
        Do("wait 5");
        Assert.Equal("back", mace.sprite.name);
        // Turned away, it moves at about half the speed it has while firing.
        Assert.InRange(Step(), 0.07f, 0.09f);
    }

    [Fact]
    public void BulletHitsThePlayerForOneHealthOrVanishesAfterTwoSeconds()
    {
        Run("click play");
        Put(22);
        // The copy has no patrol points, since Instantiate copies no children, and the original is
        // parked far below, out of the way.
        Object.Instantiate(Find("mace").gameObject, new Vector3(24, 2), default);
        Find("mace").position = new Vector3(24, -100);
        WaitFor("fire");
        Assert.EndsWith("HEALTH 99 | COIN  0 | sounds: bullet", Do("wait 30"));
        Assert.Null(GameObject.FindGameObjectWithTag("bullet"));
        WaitFor("fire");
        var bullet = GameObject.FindGameObjectWithTag("bullet");
        Put(31);
        // Out of the line of fire, the bullet should last about 120 frames, two seconds at 60
        // frames a second.
        Assert.InRange(Frames(130, () => GameObject.FindGameObjectWithTag("bullet") == bullet).Count(shown => shown), 115, 125);
    }

    [Theory]
    [InlineData("mace", 21, 27, false)]
    [InlineData("saw", 12, 14, true)]
    public void PatrolsTurnAtBothEndsAndTheSawSpins(string name, float first, float last, bool spins)
    {
        Run("click play");
        // 300 frames are five seconds; the extremes must reach each end point within a few tenths.
        var xs = Frames(300, () => Find(name).position.x);
        Assert.InRange(xs.Min(), first - 0.3f, first + 0.2f);
        Assert.InRange(xs.Max(), last - 0.2f, last + 0.3f);
        Assert.Equal(spins, Find(name).rotation.eulerAngles.z != 0);
    }
}
