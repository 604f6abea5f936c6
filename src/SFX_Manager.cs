using System.Collections.Generic;
using UnityEngine;

//Manages CustomAudio scripts
public class SFX_Manager : MonoBehaviour
{
    [HideInInspector] public List<CustomAudio> audios = new List<CustomAudio>();
    public Dictionary<string, CustomAudioClip> audioClipsDic = new Dictionary<string, CustomAudioClip>();
    [SerializeField] private List<CustomAudioClip> audioClips;
    private static SFX_Manager instance;

    public static SFX_Manager Instance { get => instance; private set => instance = value; }

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }

        foreach (CustomAudioClip clip in audioClips)
        {
            audioClipsDic.Add(clip.iD, clip);
        }
    }

    /// <summary>
    /// Adds an audio clip to the audio manager.
    /// </summary>
    /// <param name="audioID">The ID of the audio clip.</param>
    /// <returns>The added CustomAudio object.</returns>
    public CustomAudio AddAudio(string audioID)
    {
        if (audioClipsDic.TryGetValue(audioID, out var clip))
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            CustomAudio audio = gameObject.AddComponent<CustomAudio>();
            audio.Init(clip, source);
            audios.Add(audio);

            return audio;
        }

        Debug.LogError("There is no audio with ID: " + audioID, this);
        return null;
    }

    /// <summary>
    /// Adds an existing CustomAudio to the SFX_Manager's list of audios.
    /// </summary>
    /// <param name="audio">The CustomAudio to be added.</param>
    /// <returns>None.</returns>
    /// <remarks>
    /// This method adds an existing CustomAudio to the SFX_Manager's list of audios and creates an AudioSource
    /// component for it on the SFX_Manager's GameObject.
    /// This is used for functions like CustomAudio.Play() that create a CustomAudio and send it back for future reuse.
    /// </remarks>
    public void AddAudio(CustomAudio audio)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        audio.source = source;
        audios.Add(audio);
    }

    /// <summary>
    /// Removes an existing CustomAudio from the SFX_Manager's list of audios.
    /// </summary>
    /// <param name="audio">The CustomAudio to be removed.</param>
    /// <returns>None.</returns>
    /// <remarks>
    /// This method removes an existing CustomAudio from the SFX_Manager's list of audios and
    /// destroys the AudioSource and CustomAudio components associated with it.
    /// </remarks>
    public void RemoveAudio(CustomAudio audio)
    {
        if (audios.Contains(audio))
        {
            audios.Remove(audio);
        }

        if (audio.source != null)
        {
            Destroy(audio.source);
            Destroy(audio);
        }
    }
}
