/*
 * Drives the game scene through Play: each test boots a fresh scene at a difficulty, sends clicks
 * and waits as typed commands, and asserts on what "look" prints, reading positions, labels, audio
 * states and object counts from that text. Some checks read singletons such as
 * SFX_Manager.Instance and Camera.main directly.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Counts lines whose first word is the name followed by " (", so "Magnet1" never counts
    /// "Magnet10"; the name is used as regex text.
    /// </summary>
    static int Count(string look, string name) => Regex.Matches(look, $@"^\s*{name} \(", RegexOptions.Multiline).Count;

    static void Near(float expected, float actual, float within) => Assert.InRange(actual, expected - within, expected + within);

    [Fact]
    public void WallsScrollTheScoreCountsAndTheSpawnerStartsAfterFiveSeconds()
    {
        Play.Game("Medium");
        string look = Play.Do("look");
        Assert.Equal((-2.81f, 0f), Play.At(look, "LeftWallRoot"));
        Assert.Equal((2.81f, 0f), Play.At(look, "RightWallRoot"));
        float y = Play.At(look, "LeftWall1").y;
        look = Play.Do("wait 2", "look");
        // At Medium speed 2.5 the walls fall 2.5 × 2 = 5 units in two seconds, and both score
        // labels then read 2.
        Near(y - 5, Play.At(look, "LeftWall1").y, 0.06f);
        Assert.Contains("text \"score: 2\"", Play.Line(look, "ScoreWhite"));
        Assert.Contains("text \"score: 2\"", Play.Line(look, "ScoreBlack"));
        // About 4.9 s in, the lowest wall piece has wrapped but no obstacle exists yet; 0.2 s more
        // crosses five seconds and the first clone appears.
        look = Play.Do("wait 2.9", "look");
        Assert.True(Play.At(look, "LeftWall0").y > 5, "the lowest wall piece wraps to the top");
        Assert.DoesNotContain("(Clone)", look);
        Assert.Contains("(Clone)", Play.Do("wait 0.2", "look"));
    }

    [Fact]
    public void LeftFlipsItsPieceAndScoreColourAndMovesItsMagnetWithBothButtonsLocked()
    {
        Play.Game("Medium");
        string look = Play.Do("Left", "wait 0.1", "look");
        Assert.Contains("black", Play.Line(look, "ScoreWhite"));
        // 0.1 s into the move the filter's invert value must lie strictly inside its range,
        // showing the transition is still running.
        float invert = float.Parse(Regex.Match(Play.Line(look, "LeftMagnetFilter"), @"invert ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        Assert.InRange(invert, 0.05f, 0.95f);
        Assert.Contains("[button locked]", Play.Line(look, "Left"));
        Assert.Contains("[button locked]", Play.Line(look, "Right"));
        Assert.Contains("no button takes the click", Play.Do("Right"));
        Assert.Contains("audio magnetMove", Play.Line(look, "SFX_Manager"));
        Assert.Contains("audio magnetClink", Play.Line(look, "SFX_Manager"));
        // After 0.9 s the move is done: invert is 1, the left magnet is at its wall, the right one
        // at home, and both buttons take clicks again.
        look = Play.Do("wait 0.8", "look");
        Assert.Contains("invert 1", Play.Line(look, "LeftMagnetFilter"));
        Assert.Equal((-2.2f, -3f), Play.At(look, "LeftMagnet"));
        Assert.Equal((1.2f, -3f), Play.At(look, "RightMagnet"));
        Assert.Contains("[button]", Play.Line(look, "Left"));
        Assert.Contains("[button]", Play.Line(look, "Right"));
    }

    [Fact]
    public void FlipsPassThroughAllEightTransitionsOfThePositionStateMachine()
    {
        Play.Game("Easy");
        // After each flip, where the left and the right magnet stand: home ±1.2, wall ±2.2, centre ±0.35.
        var steps = new[]
        {
            ("Left", -2.2f, 1.2f),    // start -> left
            ("Left", -1.2f, 1.2f),    // left -> start
            ("Right", -1.2f, 2.2f),   // start -> right
            ("Left", -0.35f, 0.35f),  // right -> middle
            ("Left", -1.2f, 2.2f),    // middle -> right
            ("Right", -1.2f, 1.2f),   // right -> start
            ("Left", -2.2f, 1.2f),    // start -> left, a second departure
            ("Right", -0.35f, 0.35f), // left -> middle
            ("Right", -2.2f, 1.2f),   // middle -> left
        };
        foreach (var (button, left, right) in steps)
        {
            // 0.8 s lets each move finish, which the unlocked Left button confirms; 0.3 is the
            // position tolerance.
            string look = Play.Do(button, "wait 0.8", "look");
            Near(left, Play.At(look, "LeftMagnet").x, 0.3f);
            Near(right, Play.At(look, "RightMagnet").x, 0.3f);
            Assert.Contains("[button]", Play.Line(look, "Left"));
        }
    }

    [Fact]
    public void HealthDrainsInTheCentreCrackingTheMagnetsAndHealsBackOutside()
    {
        Play.Game("Easy");
        // Left then Right puts both magnets in the centre, where they show crack stage 1 and the
        // health bar's x scale is 0.84.
        string look = Play.Do("Left", "wait 0.8", "Right", "wait 0.8", "look");
        Assert.Equal(2, Count(look, "Magnet1"));
        Assert.Contains("scale (0.84, 1)", Play.Line(look, "HealthBar"));
        Assert.Contains("audio magnetCrack", look);
        Assert.Contains("audio magnetSlide silent", Play.Line(look, "SFX_Manager"));
        Assert.Contains("audio tension playing", Play.Line(look, "SFX_Manager"));
        // The shake is brief, so the camera is sampled now and at three 0.02 s steps; any
        // off-origin sample passes.
        Assert.Contains(new[] { look }.Concat(Enumerable.Range(0, 3).Select(_ => Play.Do("wait 0.02", "look"))),
            l => Play.At(l, "Main Camera") != (0f, 0f));
        CamShaker.Instance.Shake(2);
        // Cracks deepen while in the centre: stage 2 after 1.3 s more, stage 3 after 1.8 s beyond
        // that.
        Assert.Equal(2, Count(Play.Do("wait 1.3", "look"), "Magnet2"));
        look = Play.Do("wait 1.8", "look");
        Assert.Equal(2, Count(look, "Magnet3"));
        Assert.Contains("audio anticipation", look);

        // Left from the centre moves to the right position; six seconds outside refill health,
        // swap tension for slide audio, recentre the camera and clear the cracks.
        string output = Play.Do("Left", "wait 6", "look");
        Assert.Contains("Full health!", output);
        Assert.Contains("audio magnetSlide playing", Play.Line(output, "SFX_Manager"));
        Assert.Contains("audio tension silent", Play.Line(output, "SFX_Manager"));
        UnityEngine.AudioSource slide = SFX_Manager.Instance.audios.Single(a => a.Data.iD == "magnetSlide").source;
        // Slide volume falls linearly over the clip, checked to two decimals: halfway through it
        // is 1 - 0.5 × 0.5 = 0.75.
        Assert.Equal(1 - 0.5f * slide.time / slide.clip.length, slide.volume, 2);
        Assert.Equal(new UnityEngine.Vector3(0, 0, -10), UnityEngine.Camera.main.transform.localPosition);
        Assert.Equal(2, Count(output, "Magnet0"));
        Assert.Equal(0, Count(output, "Magnet3"));
        Assert.Null(Play.Line(output, "HealthBar"));
    }

    [Fact]
    public void HealthAtZeroBurstsBothMagnetsAndLosesTheGame()
    {
        Play.Game("Easy");
        string output = Play.Do("Left", "wait 0.8", "Right", "wait 5.2", "look");
        Assert.Contains("Game is Over!", output);
        Assert.Contains("audio explosion_1", output);
        Assert.Contains("text \"YOU LOST YOUR LIFE\"", Play.Line(output, "LoseWhiteText"));
        // No collider survives and no sparks show, unlike a wall crash.
        Assert.Equal(0, Count(output, "Collider"));
        Assert.DoesNotContain("sparks on", output);
        // The pieces fly off: none stays where it was half a second before.
        string later = Play.Do("wait 0.5", "look");
        // Pairs each "PieceN (x, y)" match before and after by order; four pieces are expected.
        var pieces = Regex.Matches(output, @"Piece\d \(.*?\)").Zip(Regex.Matches(later, @"Piece\d \(.*?\)"));
        Assert.Equal(4, pieces.Count());
        Assert.All(pieces, p => Assert.NotEqual(p.First.Value, p.Second.Value));
    }
}
