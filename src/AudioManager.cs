/*
 * Central audio player, reached through the static Instance assigned in Awake, built on five child
 * AudioSources found by name. One-shot sounds all share the sound source and are damped by how
 * often the same clip has already played this frame; LateUpdate clears those counts. Menu, arsenal
 * and battle tracks switch by crossfading volumes with DOTween. The vanilla and battle sources
 * swap by tweening one to 0 and pausing it on completion while the other resumes and tweens up to
 * 1.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this with no duplicate check, so the last AudioManager to wake is the one
    /// Instance returns.
    /// </summary>
    private static AudioManager s_instance;
    public static AudioManager Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Per-clip volume overrides used by PlaySound(AudioSet); if a clip appears twice, the last
    /// matching entry wins because the loop never breaks.
    /// </summary>
    public List<AudioSet> ManualVolumeList;
    private AudioSource m_musicPlayer;
    private AudioSource m_mainMenuMusicPlayer;
    private AudioSource m_arsenalMusicPlayer;
    private AudioSource m_battleMusicPlayer;
    private AudioSource m_soundPlayer;
    private int m_musicPlayedIndex;
    private float m_musicTimer;
    private bool m_isMusicPaused;
    public float MusicCrossFadeDuration = 1;
    //播放音频的时候会逐渐减少音量
    private float[] m_soundVolumeDampArr = { 1, 0.5f, 0.25f, 0.125f };
    private Dictionary<AudioClip, int> m_soundPlayedInOneFrame = new Dictionary<AudioClip, int>();

    private void Awake()
    {
        s_instance = this;
        // Each child must exist under exactly this name, or Find returns null and GetComponent
        // throws.
        m_musicPlayer = transform.Find("MusicPlayer").GetComponent<AudioSource>();
        m_mainMenuMusicPlayer = transform.Find("MainMenuMusicPlayer").GetComponent<AudioSource>();
        m_arsenalMusicPlayer = transform.Find("ArsenalMusicPlayer").GetComponent<AudioSource>();
        m_battleMusicPlayer = transform.Find("BattleMusicPlayer").GetComponent<AudioSource>();
        m_soundPlayer = transform.Find("SoundPlayer").GetComponent<AudioSource>();
        m_musicPlayedIndex = 0;
        m_musicTimer = 99;
        m_isMusicPaused = false;
        // Vanilla music starts paused; CrossMusicToVanilla or PauseVanillaMusic(false) resumes it.
        PauseVanillaMusic(true);

    }

    private void Update()
    {

    }

    private void LateUpdate()
    {
        m_soundPlayedInOneFrame.Clear();
    }

    /// <summary>
    /// Returns the damp for this play and counts it: a clip's first play in a frame gets 1, then
    /// 0.5, 0.25, 0.125, and from the fifth on 0. A null clip throws here because it cannot be a
    /// dictionary key.
    /// </summary>
    private float GetSoundClipVolumeDamp(AudioClip clip)
    {
        if (!m_soundPlayedInOneFrame.ContainsKey(clip))
        {
            m_soundPlayedInOneFrame.Add(clip, 0);
        }

        int times = m_soundPlayedInOneFrame[clip]++;//先取，再加one
        return times < m_soundVolumeDampArr.Length ? m_soundVolumeDampArr[times] : 0;
    }

    //播放声音
    public void PlaySound(AudioClip sound, float volume)
    {
        float volumeDamp = GetSoundClipVolumeDamp(sound);

        if (volumeDamp > 0)
        {
            // Example: volume 1 on the second play in a frame gives 1 * 0.5 * 0.67 = 0.335.
            m_soundPlayer.PlayOneShot(sound, volume * volumeDamp * 0.67f);
        }
    }

    public void PlaySound(AudioSet audioSet)
    {
        if (audioSet.Sound == null)
        {
            return;
        }
        float volume = audioSet.Volume;
        foreach (var manualSet in ManualVolumeList)
        {
            if (manualSet.Sound == audioSet.Sound)
            {
                volume = manualSet.Volume;
            }
        }

        PlaySound(audioSet.Sound, volume);
    }

    //切换背景音乐
    public void PlayMusic(int index = 0)
    {
        // Only volumes change, not playback: 0 fades main menu to 1, 1 arsenal, 2 battle, and any
        // other index fades all three to 0.
        m_mainMenuMusicPlayer.DOFade(index == 0 ? 1 : 0, MusicCrossFadeDuration);
        m_arsenalMusicPlayer.DOFade(index == 1 ? 1 : 0, MusicCrossFadeDuration);
        m_battleMusicPlayer.DOFade(index == 2 ? 1 : 0, MusicCrossFadeDuration);
    }

    IEnumerator PlayBattle(float musicLength)
    {
        yield return new WaitForSeconds(musicLength);
        m_battleMusicPlayer.Play();
    }

    public void PauseVanillaMusic(bool isPaused)
    {
        m_isMusicPaused = isPaused;
        if (isPaused)
        {
            m_musicPlayer.Pause();
        }
        else
        {
            m_musicPlayer.Play();
        }
    }

    public void PauseBattleMusic(bool isPaused)
    {
        if (isPaused)
        {
            m_battleMusicPlayer.Pause();
        }
        else
        {
            m_battleMusicPlayer.Play();
        }
    }


    public void CrossMusicToBattle(float duration)
    {
        // Vanilla is paused only when its fade finishes, while battle resumes at once so its rise
        // to 1 is audible.
        DOTween.To(() => m_musicPlayer.volume,
                (x) => m_musicPlayer.volume = x,
                0, duration)
            .OnComplete(() => PauseVanillaMusic(true));
        PauseBattleMusic(false);
        DOTween.To(() => m_battleMusicPlayer.volume,
                (x) => m_battleMusicPlayer.volume = x,
                1, duration);
    }

    public void CrossMusicToVanilla(float duration)
    {
        DOTween.To(() => m_battleMusicPlayer.volume,
                (x) => m_battleMusicPlayer.volume = x,
                0, duration)
            .OnComplete(() => PauseBattleMusic(true));
        PauseVanillaMusic(false);
        DOTween.To(() => m_musicPlayer.volume,
            (x) => m_musicPlayer.volume = x,
            1, duration);
    }

    public void DuckBattleMusic(float volume, float duration = 0.5f)
    {
        DOTween.To(() => m_battleMusicPlayer.volume,
            (x) => m_battleMusicPlayer.volume = x, volume, duration);
    }

    public void RestoreDuckingBattleMusic(float duration = 0.5f)
    {
        DOTween.To(() => m_battleMusicPlayer.volume,
            (x) => m_battleMusicPlayer.volume = x, 1f, duration);
    }
}
