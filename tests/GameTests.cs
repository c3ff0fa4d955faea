/*
 * Plays whole runs through Host's frame loop and checks the active scene, the printed screen, the
 * static score and timer fields, and the sound lines written to the console. The constructor
 * removes the saved preferences and redirects output before starting the game, so each test begins
 * at TitleScene with no high score. The helpers turn keys, clicks, waits and flights into frames.
 * Flights go between the stars as Scenes places them: A (-12, -6), B (12, -6) and C (0, 8).
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh through the example's scenes and plays it frame by frame, with
/// input as the example's command loop gives it.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects all console output, so the "♪ jump" style lines from AudioSource.Play can be
    /// searched and counted.
    /// </summary>
    private readonly StringWriter printed = new StringWriter();

    public GameTests() {
        // Deletes the file PlayerPrefs keeps beside the binaries, so no high score carries over
        // between tests; File.Delete does nothing when the file is absent.
        File.Delete(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        Console.SetOut(printed);
        Scenes.Start();
    }

    /// <summary>
    /// Looked up afresh on every use because a reload builds a new Mouse; it is null when no active
    /// object holds one.
    /// </summary>
    private static Mouse Mouse => UnityEngine.Object.FindObjectOfType<Mouse>();
    private static string Scene => SceneManager.GetActiveScene().name;

    private static void Key() => Host.Frame(key: true);
    private static void Click(float x, float y) => Host.Frame(button: 0, x: x, y: y);

    private static void Wait(float seconds) {
        // Uses the same rounding as the example's wait: 0.18 s gives 9 frames, and 120.1 s gives
        // 6005.
        for (int frames = (int)Math.Round(seconds * 50); frames > 0; --frames) {
            Host.Frame();
        }
    }

    private static void WaitFor(string scene) {
        // Stops after 500 frames, 10 s at full speed, and then fails on the scene check instead of
        // looping forever.
        for (int frames = 0; frames < 500 && Scene != scene; ++frames) {
            Host.Frame();
        }
        Assert.Equal(scene, Scene);
    }

    /// <summary>
    /// Lets the star turn until the mouse faces the point, then jumps.
    /// </summary>
    private static void JumpToward(float x, float y) {
        // Aims from the star's centre, not from the mouse. The angle from that centre to the
        // target is compared with the mouse's up direction, and IEEERemainder folds the gap into
        // -π..π, so a whole turn counts as none. The tolerance of 0.02 rad must be met within 200
        // frames.
        Vector2 star = Mouse.prevStar.transform.position;
        for (int frames = 0; frames < 200; ++frames) {
            Vector2 up = Mouse.transform.up;
            double off = Math.Atan2(y - star.y, x - star.x) - Math.Atan2(up.y, up.x);
            if (Math.Abs(Math.IEEERemainder(off, 2 * Math.PI)) < 0.02) {
                break;
            }
            Host.Frame();
        }
        // A left click without a point: GetMouseButtonDown(0) is true for this frame, and
        // OnMouseDown reaches only a collider that holds (0, 0).
        Host.Frame(button: 0);
    }

    private static void FlyTo(float x, float y) {
        JumpToward(x, y);
        // Landing shows as the mouse having a parent again; the check below takes that parent to
        // be the star at (x, y) and fails if it never lands.
        for (int frames = 0; frames < 100 && Mouse.transform.parent == null; ++frames) {
            Host.Frame();
        }
        Assert.Equal(new Vector2(x, y), (Vector2)Mouse.transform.parent.position);
    }

    private static void ClearLevel() {
        // The click puts the mouse on A; A→B then draws AB, and B→C draws BC.
        Click(-12f, -6f);
        FlyTo(12f, -6f);
        FlyTo(0f, 8f);
    }

    private static void ShowClearScreen(params int[] levelScores) {
        // Fills the static list without playing and loads the results scene; the pending load
        // takes effect at the end of this one frame.
        ScoreManager.levelScores.AddRange(levelScores);
        SceneManager.LoadScene("ClearScene");
        Host.Frame();
    }

    [Fact]
    public void TitleResetsTheRunAndAnyKeyStartsTheFirstLevel() {
        // Spoils the run state first, so the checks show that TitleScene restores ten lives and an
        // empty score list.
        ScoreManager.lifeCount = 2;
        ScoreManager.levelScores.Add(50);
        SceneManager.LoadScene("TitleScene");
        Host.Frame();
        Assert.Equal(10, ScoreManager.lifeCount);
        Assert.Empty(ScoreManager.levelScores);
        Key();
        Assert.Equal("MainScene", Scene);
    }

    [Fact]
    public void ClickOnAStarLandsTheMouseOnItsRimFacingOutward() {
        Key();
        // (5, 5) misses every star, so no live mouse is expected on screen and the clock should
        // not have started.
        Click(5f, 5f);
        Assert.DoesNotContain("live", Host.Screen());
        Assert.False(Timer.timerStart);
        Click(-12f, -6f);
        // On the rim, 1.5 × 2.048 from the centre, facing away from it.
        Vector2 rim = Mouse.transform.position - Mouse.transform.up * 3.072f;
        // With a precision of 3, Assert.Equal rounds both values to three decimal places before
        // comparing.
        Assert.Equal(-12f, rim.x, 3);
        Assert.Equal(-6f, rim.y, 3);
        Assert.Contains("live", Host.Screen());
        Wait(1f);
        Assert.True(Timer.timer < 120f);
    }

    [Fact]
    public void LeftClickJumpsAlongTheFacingAndSpendsAJump() {
        Key();
        Click(-12f, -6f);
        Vector3 start = Mouse.transform.position, up = Mouse.transform.up;
        Host.Frame(button: 0);
        Wait(0.18f);
        // Ten frames at 30 units a second.
        Vector2 expected = start + up * 6f;
        Assert.Equal(expected.x, Mouse.transform.position.x, 3);
        Assert.Equal(expected.y, Mouse.transform.position.y, 3);
        Assert.Contains("Jumps Left: 9", Host.Screen());
        Assert.Contains("♪ jump", printed.ToString());
    }

    [Fact]
    public void RightClickFlipsTheSpinOfTheStarUnderTheMouse() {
        Key();
        Click(-12f, -6f);
        Host.Frame(button: 1);
        Vector2 before = Mouse.transform.up;
        Host.Frame();
        Vector2 after = Mouse.transform.up;
        Assert.Equal(-1f, Mouse.prevStar.GetComponent<StarController>().rotateDir);
        // A negative cross product of the facing before and after means the one frame turned it
        // clockwise, matching rotateDir -1.
        Assert.True(before.x * after.y - before.y * after.x < 0f);
    }

    [Fact]
    public void ReachingALinkedStarDrawsTheLine() {
        Key();
        Click(-12f, -6f);
        FlyTo(12f, -6f);
        // AB now has the trail sprite at its midpoint (0, -6) and angle 0, as Scenes.Line placed
        // it; BC still has no sprite, so it is not listed.
        Assert.Contains("AB (0.00, -6.00) 0.0° trail", Host.Screen());
        Assert.DoesNotContain("BC", Host.Screen());
    }

    [Fact]
    public void DrawingTheLastLineClearsTheLevelAndLoadsTheNext() {
        Key();
        ClearLevel();
        Assert.Contains("explode", Host.Screen());
        WaitFor("MainScene2");
        // Split yields one piece more than there are matches, so subtracting one counts the
        // gunpowder lines, of which two are expected.
        Assert.Equal(2, printed.ToString().Split("♪ gunpowder").Length - 1);
        Assert.Single(ScoreManager.levelScores);
        Assert.Equal(7, Mouse.jumpCount);
        Assert.Equal(15f, Timer.maxTimer);
    }

    // Each case also lets later failures fire in the same attempt (the mouse flies on off the
    // play area, the clock runs on): only the first one costs a life.
    [Theory]
    [InlineData("back along a drawn line")]
    [InlineData("crossing a drawn line")]
    [InlineData("off the play area")]
    [InlineData("out of jumps")]
    [InlineData("black hole")]
    public void EachFailureCostsOneLifeAndReloadsTheLevel(string failure) {
        Key();
        // Every case starts on A except the crossing case, which starts on B so that flying B→C
        // draws BC.
        Click(failure == "crossing a drawn line" ? 12f : -12f, -6f);
        Mouse attempt = Mouse;
        switch (failure) {
            case "back along a drawn line":
                FlyTo(12f, -6f);
                JumpToward(-12f, -6f);
                break;
            case "crossing a drawn line":
                FlyTo(0f, 8f);
                FlyTo(-12f, -6f);
                // (6, 1) is the midpoint of BC, so this jump from A must cross the drawn line.
                JumpToward(6f, 1f);
                // Before the mouse is off the play area.
                Wait(0.7f);
                Assert.Equal(9, ScoreManager.lifeCount);
                break;
            case "off the play area":
                Host.Frame(button: 0);
                break;
            case "out of jumps":
                Mouse.jumpCount = 1;
                FlyTo(0f, 8f);
                break;
            case "black hole":
                JumpToward(0f, -12f);
                Wait(0.4f);
                Assert.Contains("dead", Host.Screen());
                break;
        }
        // Runs until this attempt's Mouse is destroyed, for at most 200 frames; a destroyed object
        // converts to false.
        for (int frames = 0; frames < 200 && attempt; ++frames) {
            Host.Frame();
        }
        Assert.False(attempt);
        Assert.Equal("MainScene", Scene);
        Assert.Equal(9, ScoreManager.lifeCount);
        Assert.Contains("♪ mouse", printed.ToString());
    }

    [Fact]
    public void WhenTheClockRunsOutTheTimeOutTextShowsAndAnyKeyReloads() {
        Key();
        Click(-12f, -6f);
        Mouse attempt = Mouse;
        // 6005 frames, just past 120 s of game time.
        Wait(120.1f);
        Assert.Contains("TIME OUT", Host.Screen());
        Key();
        Assert.False(attempt);
        Assert.Equal(9, ScoreManager.lifeCount);
        Assert.DoesNotContain("TIME OUT", Host.Screen());
    }

    [Fact]
    public void AFailureWithNoLivesLeftEndsTheGame() {
        Key();
        // With no lives left, the first failure (a jump straight off A) must end the game, and the
        // count must stay at zero.
        ScoreManager.lifeCount = 0;
        Click(-12f, -6f);
        Host.Frame(button: 0);
        WaitFor("GameOverScene");
        Assert.Equal(0, ScoreManager.lifeCount);
        // A key right away is expected to be ignored; only after half a second does a key go to
        // the title, where lives return to ten.
        Key();
        Assert.Equal("GameOverScene", Scene);
        Wait(0.5f);
        Key();
        Assert.Equal("TitleScene", Scene);
        Assert.Equal(10, ScoreManager.lifeCount);
    }

    [Fact]
    public void AfterTheSixthLevelTheResultsSumTheScoresAndKeepTheBest() {
        Key();
        foreach (var level in Scenes.Levels) {
            WaitFor(level);
            ClearLevel();
        }
        WaitFor("ClearScene");
        string screen = Host.Screen();
        int total = 0;
        for (int i = 0; i < 6; ++i) {
            total += ScoreManager.levelScores[i];
            // Six scores split three and three, L1–L3 under Left and L4–L6 under Right; Screen
            // puts each label's parent name before " > ".
            Assert.Contains((i < 3 ? "Left" : "Right") + " > L" + (i + 1) + ": " + ScoreManager.levelScores[i], screen);
        }
        Assert.Contains("TOTALSCORE : " + total, screen);
        // The constructor removed any saved value, so this first total must also be the high
        // score.
        Assert.Contains("HIGHSCORE : " + total, screen);
        Key();
        Assert.Equal("ClearScene", Scene);
        Wait(0.5f);
        Key();
        Assert.Equal("TitleScene", Scene);
    }

    [Fact]
    public void PauseStopsTheClockTheSpinAndTheFlightAndResumeRestartsThem() {
        Key();
        Click(-12f, -6f);
        Host.Frame(button: 0);
        // Pauses in mid-flight, right after the jump; a second of frames must then leave the
        // screen text and the clock exactly as they were.
        PauseManager.Pause();
        string paused = Host.Screen();
        float clock = Timer.timer;
        Wait(1f);
        Assert.Equal(paused, Host.Screen());
        Assert.Equal(clock, Timer.timer);
        PauseManager.Resume();
        Wait(0.1f);
        Assert.NotEqual(paused, Host.Screen());
        Assert.True(Timer.timer < clock);
    }

    [Fact]
    public void LevelScoreIsTimeLeftPercentAndLivesEachTimesTheBuildIndex() {
        SceneManager.LoadScene("MainScene2");
        Host.Frame();
        Timer.timer = 7.5f;
        ScoreManager.lifeCount = 3;
        ScoreManager.Instance.SaveScores();
        // MainScene2 has build index 2, and its maxTimer is 15 as checked above, so 7.5 s left is
        // 50 percent. The expected score is 50 × 2 + 3 × 2 × 10 = 160.
        Assert.Equal(50 * 2 + 3 * 2 * 10, ScoreManager.levelScores[0]);
    }

    [Fact]
    public void ResultsPutTheFirstHalfRoundedDownOnTheLeft() {
        // Five scores: 5 / 2 rounds down to 2, so L1 and L2 go on the Left and L3 to L5 on the
        // Right.
        ShowClearScreen(10, 20, 30, 40, 50);
        string screen = Host.Screen();
        Assert.Contains("Left > L2: 20", screen);
        Assert.Contains("Right > L3: 30", screen);
        Assert.Contains("Right > L5: 50", screen);
        Assert.DoesNotContain("Left > L3", screen);
    }

    [Fact]
    public void HighScoreIsWrittenOnlyWhenBeatenAndReadByTheNextRun() {
        ShowClearScreen(150);
        // Starting again without deleting the file shows that the 150 written by the first results
        // screen is read back; the lower 100 then leaves both the screen and the file at 150.
        Scenes.Start();
        Assert.Equal(150, ScoreManager.highScore);
        ShowClearScreen(100);
        Assert.Contains("HIGHSCORE : 150", Host.Screen());
        Assert.Equal(150, PlayerPrefs.GetInt("HighScore", 0));
    }

    [Fact]
    public void ClearingOnTheLastJumpWinsOverRunningOutOfJumps() {
        Key();
        Click(-12f, -6f);
        FlyTo(12f, -6f);
        // With one jump left, reaching C draws BC, and that must clear the level without losing a
        // life.
        Mouse.jumpCount = 1;
        FlyTo(0f, 8f);
        WaitFor("MainScene2");
        Assert.Equal(10, ScoreManager.lifeCount);
    }
}
