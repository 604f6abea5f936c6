/*
 * Plays Hard games, at velocity 5, and follows obstacle clones in the "look" text: their fall
 * speed, spawning as one leaves the trigger, the spawner's pool of six reused obstacles, and the
 * crash of a magnet parked at its wall.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ObstacleTests
{
    /// <summary>
    /// Feeds each clone line alone to Play.At, with its first word as the name, so clones sharing a
    /// name each yield their own position.
    /// </summary>
    static (float x, float y)[] Clones(string look) =>
        look.Split('\n').Where(l => l.Contains("Obstacle(Clone)")).Select(l => Play.At(l, l.Trim().Split(' ')[0])).ToArray();

    [Fact]
    public void ObstaclesFallAtTheDifficultysSpeedAndTheNextSpawnsAsOneLeavesTheTrigger()
    {
        Play.Game("Hard");
        string look = Play.Do("wait 5.04", "look");
        var first = Assert.Single(Clones(look));
        Assert.InRange(first.y, 5.5f, 6);
        // Two Row objects sit at x = ±2.81, the wall positions.
        Assert.Equal(2, Regex.Matches(look, @"Row \((-2\.81|2\.81), ").Count);
        look = Play.Do("wait 0.2", "look");
        // 0.2 s at speed 5 is a 1 unit drop, compared to one decimal.
        Assert.Equal(first.y - 1, Assert.Single(Clones(look)).y, 1);
        Assert.Equal(2, Clones(Play.Do("wait 0.4", "look")).Length);
    }

    [Fact]
    public void TheSpawnerReusesFinishedObstaclesOnceThePoolIsFullAndMagnetsAtHomeGoOn()
    {
        Play.Game("Hard");
        string output = Play.Do("wait 15", "look");
        var spawner = Play.Field<ObstacleSpawner>(GameController.Instance, "spawner");
        Assert.Equal(6, Play.Field<List<Obstacle>>(spawner, "pool").Count);
        Assert.Equal(6, spawner.transform.childCount);
        // Every clone was made before 8 s and had fallen by 11 s: the ones falling now were put back in play.
        Assert.Contains(Clones(output), c => c.y > 0);
        Assert.DoesNotContain("Game is Over!", output);
    }

    [Fact]
    public void AMagnetAtItsWallCrashesIntoARow()
    {
        Play.Game("Hard");
        string output = Play.Do("Left", "wait 7", "look");
        Assert.Contains("Game is Over!", output);
        Assert.Contains("audio explosion_2", output);
        Assert.Contains("text \"YOU CRASHED\"", Play.Line(output, "LoseWhiteText"));
        // The left piece's collider is read through non-public fields; only the right magnet's
        // collider, at its home (1.2, -3), stays listed.
        var left = Play.Field<PlayerPiece>(Play.Field<Player>(GameController.Instance, "player"), "leftPiece");
        Assert.False(left.GetComponent<Collider>().enabled);
        Assert.Single(Regex.Matches(output, @"Collider \(1\.2, -3\)"));
        Assert.Single(Regex.Matches(output, "sparks on"));
    }
}
