/*
 * Plays random background clips and, when the audio spectrum spikes, rotates and zooms the main
 * camera in a curve-driven pulse. Update reads the spectrum each frame and starts Zoom, which
 * writes camRotation and the orthographic size. Update applies camRotation every frame, even after
 * a loss. A cooldown coroutine gates new pulses. LoseGame stops clip changes and spectrum checks
 * while it fades pitch and volume to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BackMusic : MonoBehaviour
{
    AudioSource m_audioSource;

    Camera mainCam;
    [SerializeField] AnimationCurve camCurve;
    [SerializeField] float zoomForce;
    [SerializeField] float camMaxRotation;
    [SerializeField] float zoomTime;
    [SerializeField] float zoomCD;
    bool inCD;
    float camRotation;

    bool loseGame;

    [SerializeField] AudioClip[] clips;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one stored.
    /// </summary>
    public static BackMusic Instance;

    private void Awake()
    {
        Instance = this;
        mainCam = Camera.main;
        m_audioSource = GetComponent<AudioSource>();
        PlayRandomClip();
    }

    void PlayRandomClip()
    {
        m_audioSource.clip = clips[Random.Range(0, clips.Length)];
        m_audioSource.Play();
    }

    bool zooming;
    private void Update()
    {
        mainCam.transform.localRotation = Quaternion.Euler(0, 0, camRotation);

        if (loseGame)
            return;

        if (!m_audioSource.isPlaying)
            PlayRandomClip();

        float[] spectrumData = new float[256];
        m_audioSource.GetSpectrumData(spectrumData, 0, FFTWindow.Rectangular);
        float lvl = 0;
        // Skips the first and last of the 256 bins and keeps the loudest doubled bin, divided by
        // volume so quieter playback still triggers; at volume 0 it divides by 1. Example: a bin
        // of 0.7 at volume 1 gives 1.4, which is over the 1.3 threshold.
        for (int i = 1; i < spectrumData.Length - 1; i++)
        {
            float bin = (spectrumData[i] * 2) / (m_audioSource.volume == 0 ? 1 : m_audioSource.volume);
            if (bin > lvl)
                lvl = bin;
        }

        if(lvl > 1.3f && !inCD)
        {
            StopAllCoroutines();
            StartCoroutine(Zoom(lvl));
        }
    }

    IEnumerator Zoom(float force)
    {
        float t = 0;
        inCD = true;
        StartCoroutine(restoreCD());
        float startRot = 0;
        float startZoom = 5;
        // Stronger hits last longer and zoom more: zoomTime 0.2 with force 1.5 gives 0.32 seconds,
        // and zoomForce 1 gives a target size of 5 - 1.2 = 3.8.
        float effectTime = zoomTime * (1 + (force * 0.4f));

        float rotTarget = Random.Range(-camMaxRotation, camMaxRotation);
        float zoomTarget = startZoom - (zoomForce * (force * 0.8f));

        while (t <= effectTime)
        {
            float time = t / effectTime;
            float effect = camCurve.Evaluate(time);
            // The lerp runs from the target back to rest, so a curve value of 0 means full effect
            // and 1 means none.
            float angle = Mathf.Lerp(rotTarget, startRot, effect);
            float zoom = Mathf.Lerp(zoomTarget, startZoom, effect);

            camRotation = angle;
            mainCam.orthographicSize = zoom;
            t += Time.deltaTime;
            yield return null;
        }

        camRotation = startRot;
        mainCam.orthographicSize = startZoom;
    }

    IEnumerator restoreCD()
    {
        yield return new WaitForSeconds(zoomCD);
        inCD = false;
    }

    public void LoseGame()
    {
        loseGame = true;
        StartCoroutine(C_LoseGame());
    }
    IEnumerator C_LoseGame()
    {
        float totalTime = 1.5f;
        float t = 0;
        float startVolume = m_audioSource.volume;

        while (t <= totalTime)
        {
            float effect = t / totalTime;
            m_audioSource.pitch = Mathf.Lerp(1, 0, effect);
            m_audioSource.volume = Mathf.Lerp(startVolume, 0, effect);
            t += Time.deltaTime;
            yield return null;
        }

        m_audioSource.Stop();
    }
}
