/*
 * Holds a clip and its playback settings and hands itself to SoundManager.Instance for playing,
 * choosing the UI, music or FX method from type. Play does this on request, and OnEnable does it
 * when playOnAwake is set. Most fields carry Header and Space attributes that only draw notes in
 * the inspector, and FormerlySerializedAs keeps values saved under earlier field names.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;

[Serializable]
public class SoundSource : MonoBehaviour
{
    public AudioClip Clip;
    /// <summary>
    /// The order values draw the notes as Header, Space, Header, Space and so on. Each negative
    /// Space cuts 9 pixels from the gap before the next line, so the separate headers read as one
    /// paragraph.
    /// </summary>
    [Space(-9f, order = 1)]
    [Header("Sound will play just once with", order = 0)]
    [Space(-9f, order = 3)]
    [Header("default audio settings i.e. ", order = 2)]
    [Space(-9f, order = 5)]
    [Header("settings below will not be applied.", order = 4)]
    [Space(-9f, order = 7)]
    [Header("Use IsPlayOneShoot = false if you want", order = 6)]
    [Space(-9f, order = 9)]
    [Header("apply specific audio settings for clip", order = 8)]
    [SerializeField]
    [FormerlySerializedAs("IsPlayOneShoot")]
    public bool isPlayOneShoot;

    [SerializeField] [FormerlySerializedAs("Type")]
    [Space(-9f, order = 1)]
    [Header("If you choose FX type make sure that you", order = 0)]
    [Space(-9f, order = 3)]
    [Header("added empty AudioSource to the same", order = 2)]
    [Space(-9f, order = 5)]
    [Header("gameobject as that script.", order = 4)]
    [Space(-9f, order = 7)]
    [Header("Otherwise it will cause performance issue", order = 6)]
    [Space(-9f, order = 9)]
    [Header("because AudioSource will be added at runtime.", order = 8)]
    public AudioType type;
    [Space(-9f, order = 2)]
    [Header("Or you can specify audioSource for fx here.", order = 1)]
    [Space(-9f, order = 4)]
    [Header("Keep in mind that audioSource settings", order = 3)]
    [Space(-9f, order = 6)]
    [Header("will be override by Sound Source settings", order = 5)]
    public AudioSource audioSource;
    [SerializeField] [FormerlySerializedAs("PlayOnAwake")]
    public bool playOnAwake;
    [SerializeField] [FormerlySerializedAs("Loop")]
    public bool loop;
    /// <summary>
    /// Range only limits the inspector slider; values set from code are not clamped here.
    /// </summary>
    [SerializeField] [FormerlySerializedAs("Volume")] [Range(0f, 1f)]
    public float volume = 1f;
    [SerializeField] [FormerlySerializedAs("Pitch")] [Range(0f, 1f)]
    public float pitch = 1f;
    [SerializeField] [FormerlySerializedAs("Reverb")] [Range(0f, 1f)]
    public float reverb = 1f;

    public AudioRolloffMode Rolloff;
    public float MinDistance = 1f;
    public float MaxDistance = 100f;
    [Header("Sets how much this Clip is affected by 3D spatialisation calculations")] 
    [Range(0f, 1f)] 
    public float SpatialBlend = 1f;

    public AudioMixerGroup Group;
    
    public void Play()
    {
        PlayDependOnSoundType();
    }

    /// <summary>
    /// OnEnable runs on each activation, so with playOnAwake the sound plays again every time the
    /// object is re-enabled, not only on its first Awake.
    /// </summary>
    private void OnEnable()
    {
        if (playOnAwake)
        {
            PlayDependOnSoundType();
        }
    }

    private void PlayDependOnSoundType()
    {
        switch (type)
        {
            case AudioType.UI:
                SoundManager.Instance.PlayUiSoundSource(this);
                break;
            case AudioType.MUSIC:
                SoundManager.Instance.PlayMusicSoundSource(this);
                break;
            case AudioType.FX:
                SoundManager.Instance.PlayFxSoundSource(this);
                break;
        }
    }
    
    /// <summary>
    /// UI is the zero value, so a newly added component defaults to the UI route.
    /// </summary>
    public enum AudioType
    {
        UI,
        FX,
        MUSIC
    }
}
