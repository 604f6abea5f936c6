using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CustomAudioClip
{
    public string iD = "";
    [SerializeField] private AudioClip audioClipRaw;
    [SerializeField] private List<AudioInterval> intervals = new();
    public AnimationCurve volumeCurve;
    private List<AudioClip> audioClips = new();
    private bool initialized;

    public AudioClip AudioClip
    {
        get
        {
            if (!initialized)
            {
                Init();
            }

            return audioClips[Random.Range(0, audioClips.Count)];
        }
    }

    /// <summary>
    /// Initializes the audio clips by creating subclips from the raw audio clip, or adding the entire clip if there are no intervals.
    /// </summary>
    private void Init()
    {
        if (intervals.Count == 0)
        {
            audioClips.Add(audioClipRaw);
        }
        else
        {
            foreach (var interval in intervals)
            {
                audioClips.Add(MakeSubclip(audioClipRaw, interval.start, interval.end));
            }
        }


        initialized = true;
    }

    /// <summary>
    /// Creates a subclip from an AudioClip, based on the specified start and stop times.
    /// </summary>
    /// <param name="clip">The original AudioClip.</param>
    /// <param name="start">The start time of the subclip.</param>
    /// <param name="stop">The stop time of the subclip.</param>
    /// <returns>The new subclip AudioClip.</returns>
    private AudioClip MakeSubclip(AudioClip clip, float start, float stop)
    {
        int frequency = clip.frequency;
        float timeLength = stop - start;
        int samplesLength = (int) (frequency * timeLength);
        AudioClip newClip = AudioClip.Create(clip.name + "-sub", samplesLength, clip.channels, frequency, false);
        float[] data = new float[samplesLength * clip.channels];
        clip.GetData(data, (int) (frequency * start));
        newClip.SetData(data, 0);
        return newClip;
    }
}
