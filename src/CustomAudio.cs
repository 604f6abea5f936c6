/*
 * Wraps an AudioSource so a CustomAudioClip plays with its volume driven by the clip data's
 * volumeCurve. Init binds the data and the source. Play starts or resumes the source alongside a
 * coroutine that reshapes the volume every frame. Pause and Stop halt both, and Stop also hands
 * the object back to SFX_Manager. The isPlaying and isPaused flags, shared with the coroutine,
 * decide whether Play resumes, restarts or does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CustomAudio : MonoBehaviour
{
    private CustomAudioClip data;
    public CustomAudioClip Data
    {
        get { return data; }
        private set { data = value; }
    }
    public AudioSource source;
    IEnumerator c_AudioVolume;
    AudioClip clip;


    public void Init(CustomAudioClip data, AudioSource source)
    {
        Data = data;
        this.source = source;
        // Created here so that Pause or Stop called before the first Play still has an enumerator
        // to stop.
        c_AudioVolume = C_AudioVolume();
    }

    bool isPlaying;
    bool isPaused;
    public void Play(bool loop = false, float delay = 0)
    {
        if (source != null)
        {
            if (clip == null)
            {
                clip = Data.AudioClip;
            }
            // Clip and loop are applied before the guard below, so calling Play while already
            // playing still updates looping.
            source.clip = clip;
            source.loop = loop;

            if (isPlaying && !isPaused) return;

            isPlaying = true;
            StopCoroutine(c_AudioVolume);

            if (isPaused)
            {
                source.UnPause();
                // Starts the same enumerator again, which continues after its last yield and keeps
                // its elapsed time t instead of starting over.
                StartCoroutine(c_AudioVolume);
            }
            else
            {
                if (delay == 0)
                {
                    c_AudioVolume = C_AudioVolume();
                    StartCoroutine(c_AudioVolume);
                    source.Play();
                }
                else
                {
                    c_AudioVolume = C_AudioVolume(delay);
                    StartCoroutine(c_AudioVolume);
                    source.PlayDelayed(delay);
                }
            }

            isPaused = false;
        }
        else if (Data != null)
        {
            SFX_Manager.Instance.AddAudio(this);
        }
    }

    public static CustomAudio Play(string audioID, bool loop = false, float delay = 0)
    {
        CustomAudio audio = SFX_Manager.Instance.AddAudio(audioID);
        if (audio != null)
        {
            audio.Play(loop, delay);
        }
        return audio;
    }

    public void Pause()
    {
        if (source != null)
        {
            isPlaying = false;
            isPaused = true;
            StopCoroutine(c_AudioVolume);
            source.Pause();
        }
    }

    public void Stop()
    {
        if (source != null)
        {
            isPlaying = false;
            isPaused = false;
            StopCoroutine(c_AudioVolume);
            source.Stop();
        }
        SFX_Manager.Instance.RemoveAudio(this);
    }

    IEnumerator C_AudioVolume(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        float t = 0;
        while (isPlaying)
        {
            if (source == null)
            {
                isPlaying = false;
                yield break;
            }

            // Volume follows the playback position: a 2 s clip at source.time 0.5 samples the
            // curve at 0.25.
            source.volume = data.volumeCurve.Evaluate(source.time / source.clip.length);
            // t adds up frame time while the coroutine runs, so a non-looping clip is stopped once
            // t reaches the clip length.
            if (!source.loop && (t / source.clip.length >= 1))
            {
                Stop();
            }
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }
    }
}
