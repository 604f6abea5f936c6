/*
 * Boots the menu scene, optionally with a stored high score, and checks the high-score labels, the
 * masking of the animated panel, the Play and Back navigation, and that each difficulty button
 * loads the game scene with the GameManager values in its table row.
 */
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuShowsTheHighScoreAndAnimatesOnePanel()
    {
        Play.Boot(highScore: 42);
        string look = Play.Do("look");
        Assert.Contains("text \"HIGH SCORE\\n42\"", Play.Line(look, "HighScoreWhite"));
        Assert.Contains("text \"HIGH SCORE\\n42\"", Play.Line(look, "HighScoreBlack"));
        // Exactly one controller line ends without the "(off)" marker and exactly one carries it,
        // so only one of the two panels animates.
        Assert.Single(Regex.Matches(look, @"MaskChildController\s*$", RegexOptions.Multiline));
        Assert.Single(Regex.Matches(look, @"MaskChildController \(off\)"));
        // The animated panel now sits inside its moving mask; the other stays where it was built.
        string later = Play.Do("wait 1", "look");
        // After a second one panel rests at (0, 2) or (0, -2) with its controller off, while an
        // indented Menu line under MenuMask keeps its controller without the marker.
        Assert.Matches(@"Menu \(0, (2|-2)\) MaskChildController \(off\)", later);
        Assert.Matches(@"MenuMask \(.*\n\s+\w+Menu \(.*MaskChildController\s*\n", later);
    }

    [Fact]
    public void PlayShowsTheDifficultyPanelAndBackReturns()
    {
        Play.Boot();
        string look = Play.Do("Play", "look");
        Assert.Null(Play.Line(look, "MainMenuPanel"));
        Assert.NotNull(Play.Line(look, "Hard"));
        look = Play.Do("Back", "look");
        Assert.NotNull(Play.Line(look, "Play"));
        Assert.Null(Play.Line(look, "DifficultyPanel"));
    }

    [Fact]
    public void EachDifficultyLoadsTheGameWithItsSpeedAndPoints()
    {
        foreach (var (button, difficulty, speed, points) in new[] { ("Easy", GameDifficulty.Easy, 1f, 0.25f), ("Medium", GameDifficulty.Medium, 2.5f, 1f), ("Hard", GameDifficulty.Hard, 5f, 1.25f) })
        {
            // Each difficulty boots afresh, deleting the prefs file, and waits one frame into the
            // game scene.
            Play.Boot();
            string output = Play.Do("Play", button, "wait 0.02", "look");
            Assert.DoesNotContain("Error", output);
            Assert.NotNull(Play.Line(output, "GameController"));
            // Only one GameManager object may exist in the loaded scene.
            Assert.Single(Regex.Matches(output, @"\) GameManager"));
            Assert.Equal(difficulty, GameManager.Instance.GameDifficulty);
            Assert.Equal(speed, GameManager.Instance.GameVelocity);
            Assert.Equal(points, GameManager.Instance.GamePointsMultiplier);
        }
    }
}
