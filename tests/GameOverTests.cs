/*
 * Crashes a Hard game after seeding the stored high score, then checks what follows the crash: the
 * saved high score, the music fading to silence, spawning stopped, the lose screen's delayed
 * fade-in, and the way back to the menu or into a fresh game. Each check reads lines of
 * Play.Do("look") or the prefs file.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class GameOverTests
{
    // Hard, with the left magnet sent to its wall: it crashes at about 6.6 s with a score of 8.
    static string Crash(int storedHighScore)
    {
        Play.Game("Hard", highScore: storedHighScore);
        return Play.Do("Left", "wait 7");
    }

    [Fact]
    public void GameOverFadesTheMusicKeepsAHigherScoreAndShowsTheLosePanelLater()
    {
        string output = Crash(3);
        Assert.Contains("Game is Over!", output);
        Assert.Contains("PP_highScore=8", File.ReadAllText(Play.Prefs));
        string look = Play.Do("look");
        Assert.Contains("text \"8\"", Play.Line(look, "LoseScoreWhite"));
        Assert.Matches(@"audio Music\d playing volume 0\.\d+ pitch 0\.\d+", Play.Line(look, "BackMusic"));
        // Right after the crash the lose screen is invisible and takes no clicks, so its button
        // cannot be pressed yet.
        Assert.Contains("alpha 0 no-clicks", Play.Line(look, "LoseScreen"));
        Assert.Contains("no button takes the click", Play.Do("TryAgainWhite"));
        // At 10.5 s, about 3.9 s after the crash, the music is silent and the screen is still
        // fading in; by 13 s it is fully shown.
        look = Play.Do("wait 3.5", "look");
        Assert.Contains("silent volume 0 pitch 0", Play.Line(look, "BackMusic"));
        Assert.Matches(@"alpha 0\.\d+ no-clicks", Play.Line(look, "LoseScreen"));
        Assert.False(Play.Field<bool>(Play.Field<ObstacleSpawner>(GameController.Instance, "spawner"), "canSpawn"));
        look = Play.Do("wait 2.5", "look");
        Assert.Contains("alpha 1 LoseScreenPanel", Play.Line(look, "LoseScreen"));

        // The menu button brings back scene 0 with the new high score, and so does a restart of the program.
        look = Play.Do("MenuWhite", "wait 0.02", "look");
        Assert.Contains("text \"HIGH SCORE\\n8\"", Play.Line(look, "HighScoreWhite"));
        // A fresh boot reads the score back from the prefs file, which shows it was kept on disk.
        Example.Scenes.Boot(Play.Audio);
        Assert.Contains("text \"HIGH SCORE\\n8\"", Play.Line(Play.Do("look"), "HighScoreBlack"));
    }

    [Fact]
    public void ALowerScoreLeavesTheHighScore()
    {
        Crash(1000);
        Assert.Contains("PP_highScore=1000", File.ReadAllText(Play.Prefs));
    }

    [Fact]
    public void TryAgainStartsAFreshGame()
    {
        Crash(0);
        string look = Play.Do("wait 6.5", "TryAgainBlack", "wait 0.02", "look");
        Assert.Contains("text \"score: 0\"", Play.Line(look, "ScoreWhite"));
        Assert.Equal((-1.2f, -3f), Play.At(look, "LeftMagnet"));
        Assert.Single(Regex.Matches(look, @"\) GameManager"));
        Assert.Equal(2, Regex.Matches(look, @"Collider \(").Count);
        Assert.Null(Play.Line(look, "HealthBar"));
        Assert.Contains("audio magnetMove", Play.Line(Play.Do("Left", "wait 0.1", "look"), "SFX_Manager"));
    }
}
