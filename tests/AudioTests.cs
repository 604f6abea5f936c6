/*
 * Runs the game through the Play helper to check how loud music makes the camera zoom and how
 * sound effects are played, removed and cut into subclips. Folder copies the placeholder sounds
 * from Play.Audio into a new temporary folder, writes the chosen tracks over them as 8 kHz WAVs,
 * and tests pass that folder to Play.Game. ZoomStarts waits 0.02 s per step, counts its own clock
 * by Time.deltaTime, and records each zoom start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Wave;
using UnityEngine;
using Xunit;

public class AudioTests
{
    // The placeholder sounds, with the given tracks replaced by the given 8 kHz samples.
    static string Folder(int channels, float[] samples, params string[] tracks)
    {
        string folder = Directory.CreateTempSubdirectory("magnet-audio").FullName;
        foreach (string wav in Directory.GetFiles(Play.Audio))
            File.Copy(wav, Path.Combine(folder, Path.GetFileName(wav)));
        // Each named track is written after the copy, so its WAV replaces the placeholder of that
        // name; with two channels the samples are taken as interleaved left and right values.
        foreach (string track in tracks)
            using (var writer = new WaveFileWriter(Path.Combine(folder, track + ".wav"), new WaveFormat(8000, 16, channels)))
                writer.WriteSamples(samples, 0, samples.Length);
        return folder;
    }

    // Both music tracks as 3 s of loud beats: a 250 Hz tone for 0.1 s every 0.5 s.
    static string BeatsFolder() => Folder(1,
        Enumerable.Range(0, 24000).Select(i => i % 4000 < 800 ? 0.9f * MathF.Sin(2 * MathF.PI * 250 * i / 8000) : 0).ToArray(), "Music1", "Music2");

    // The times at which the camera's size leaves its rest of 5, over the given seconds.
    static List<float> ZoomStarts(float seconds)
    {
        var starts = new List<float>();
        bool zoomed = false;
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            Play.Do("wait 0.02");
            // A start counts only when the previous step was not below 5, so a zoom that lasts
            // several steps counts once and the camera must return to rest before another can
            // count.
            if (!zoomed && Camera.main.orthographicSize < 4.9f) starts.Add(t);
            zoomed = Camera.main.orthographicSize < 5;
        }
        return starts;
    }

    [Fact]
    public void LoudBeatsZoomTheCameraWithACoolDownAndANewTrackFollows()
    {
        Play.Game("Easy", BeatsFolder());
        List<float> starts = ZoomStarts(2.9f);
        // The beats fall at 0, 0.5, … 2.5 s, six in 2.9 s; with at least 1 s between zoom starts,
        // checked next, only two or three of them can zoom.
        Assert.InRange(starts.Count, 2, 3);
        Assert.All(starts.Zip(starts.Skip(1)), pair => Assert.True(pair.Second - pair.First >= 1));
        Assert.Equal(5, Camera.main.orthographicSize);
        AudioSource music = BackMusic.Instance.GetComponent<AudioSource>();
        Play.Do("wait 0.2");
        Assert.True(music.isPlaying);
        Assert.InRange(music.time, 0.01f, 0.2f);
    }

    [Fact]
    public void SilentMusicLeavesTheCameraAtRest()
    {
        Play.Game("Easy");
        Assert.Empty(ZoomStarts(1));
        Assert.Equal(0, Camera.main.transform.eulerAngles.z);
    }

    [Fact]
    public void AnEffectPlaysWithItsVolumeCurveAndIsRemovedWhenDone()
    {
        Play.Game("Easy");
        CustomAudio audio = CustomAudio.Play("explosion_2");
        Assert.Contains(audio, SFX_Manager.Instance.audios);
        Play.Do("wait 0.5");
        // The volume falls linearly from 1 at the clip's start to 0.5 at its end; for example, 0.5
        // s into a 1 s clip it should be 0.75, to two decimals.
        Assert.Equal(1 - 0.5f * audio.source.time / audio.source.clip.length, audio.source.volume, 2);
        AudioSource source = audio.source;
        Play.Do("wait 0.6");
        Assert.True(audio == null && source == null);
        Assert.DoesNotContain(audio, SFX_Manager.Instance.audios);
    }

    [Fact]
    public void AnUnknownIdLogsAnErrorAndGivesNull()
    {
        Play.Game("Easy");
        string output = Play.Capture(() => Assert.Null(CustomAudio.Play("nope")));
        Assert.Contains("Error: There is no audio with ID: nope", output);
    }

    [Fact]
    public void IntervalsCutSubclipsOfTheirLengthsKeepingBothChannels()
    {
        // 1.2 s of stereo: the left channel holds half the time in seconds, the right its negative.
        Play.Game("Easy", Folder(2, Enumerable.Range(0, 19200).Select(i => (i / 2) / 8000f * (i % 2 == 0 ? 0.5f : -0.5f)).ToArray(), "magnetCrack"));
        CustomAudioClip crack = SFX_Manager.Instance.audioClipsDic["magnetCrack"];
        Assert.EndsWith("-sub", crack.AudioClip.name);
        List<AudioClip> subclips = Play.Field<List<AudioClip>>(crack, "audioClips");
        Assert.Equal(new[] { 0.2f, 0.4f }, subclips.Select(c => MathF.Round(c.length, 3)));
        Assert.Equal(2, subclips[1].channels);
        var last = new float[2];
        // Frame 3199 is the last of the 0.4 s subclip (3200 frames at 8 kHz); a left value of 0.3
        // comes from about source frame 4800 (0.6 s), so the subclip begins about 0.2 s in, right
        // after the 0.2 s one.
        subclips[1].GetData(last, 3199);
        Assert.Equal(0.3f, last[0], 3);
        Assert.Equal(-0.3f, last[1], 3);
    }
}
