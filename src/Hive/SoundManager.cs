/*
 * A lazily created singleton that owns two audio sources on one GameObject kept across scene
 * loads: a looping one for music and one for one-shot effects. Music and effects are muted
 * separately. Muting music stops its source, while a muted effect is simply not played. Clips are
 * loaded from Resources by path, and a null clip plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects from Resources; muted sound does not play.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;

    private AudioSource _music;

    private AudioSource _sfx;

    private bool _muteMusic;

    public static SoundManager Instance
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a new GameObject with fresh sources
            // is built if the old one was destroyed.
            if (_instance == null)
            {
                var go = new GameObject("SoundManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SoundManager>();
                _instance._music = go.AddComponent<AudioSource>();
                _instance._music.loop = true;
                _instance._sfx = go.AddComponent<AudioSource>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Muting stops the music; unmuting plays the current music again.
    /// </summary>
    public bool MuteMusic
    {
        get { return _muteMusic; }
        set
        {
            _muteMusic = value;

            if (value)
                _music.Stop();
            else if (_music.clip != null && !_music.isPlaying)
                _music.Play();
        }
    }

    public bool MuteSfx { get; set; }

    public AudioClip GetClip(string path)
    {
        return Resources.Load<AudioClip>(path);
    }

    public void PlayMusic(string path)
    {
        _music.Stop();
        // The clip is stored even while music is muted, so clearing MuteMusic later starts it.
        _music.clip = GetClip(path);

        if (!_muteMusic && _music.clip != null)
            _music.Play();
    }

    public void StopMusic()
    {
        _music.Stop();
        // Clearing the clip keeps a later unmute from restarting the stopped music.
        _music.clip = null;
    }

    public void PlaySfx(string path)
    {
        PlaySfx(GetClip(path));
    }

    /// <summary>
    /// Plays one of the clips at random.
    /// </summary>
    public void PlaySfx(List<AudioClip> clips)
    {
        if (clips != null && clips.Count > 0)
            PlaySfx(clips[Help.Random.Next(clips.Count)]);
    }

    public void PlaySfx(AudioClip clip)
    {
        if (!MuteSfx && clip != null)
            _sfx.PlayOneShot(clip);
    }
}
