/*
 * Plays background music through one AudioSource and sound effects through one AudioSource per
 * effect, all on this GameObject. Start loads the clip lists named by startBGMPath and startSEPath
 * with coroutines, and sets IsCompleteLoadStartBGM and IsCompleteLoadStartSE when each finishes.
 * Play calls throw for clips not yet loaded into bgmDict or seDict. Which BGM is playing is found
 * by matching the clip's name to the BGM member name. Fades use iTween tweens on this GameObject,
 * so fades, stops, pauses and resumes also stop, pause or resume those tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Util.Sounds
{
  [RequireComponent(typeof(AudioSource))]
  public class SoundManager : SingletonMonoBehaviour<SoundManager>
  {
    /// <summary>
    /// Shared by every BGM, so playing one BGM replaces the clip of any other.
    /// </summary>
    private AudioSource bgmSource;
    private Dictionary<BGM, AudioClip> bgmDict;
    /// <summary>
    /// Each SE gets its own AudioSource, so different effects can sound at the same time while any
    /// one effect plays once at a time.
    /// </summary>
    private Dictionary<SE, AudioSource> seDict;
    private string seDir = "Sounds/SE/";
    private const string bgmDir = "Sounds/BGM/";
    /// <summary>
    /// Set only by the PauseBGM overloads and cleared by ResumBGM, so ResumBGM does nothing unless
    /// a pause happened.
    /// </summary>
    private bool isPause = false;

    public float BGMVolume = 1.0f;
    public float SEVolume = 1.0f;

    [SerializeField, Tooltip("開始時に読み込むBGMのSoundObjectsのパス")]
    private string startBGMPath = "ScriptableObjects/Sounds/BGM";

    [SerializeField, Tooltip("開始時に読み込むSEのSoundObjectsのパス")]
    private string startSEPath = "ScriptableObjects/Sounds/SE";
    private void Start()
    {
      bgmSource = gameObject.GetComponent<AudioSource>();
      bgmSource.playOnAwake = false;
      bgmSource.loop = true;

      bgmDict = new Dictionary<BGM, AudioClip>();
      seDict = new Dictionary<SE, AudioSource>();

      // An empty path marks loading as already finished, so code waiting on the flag does not wait
      // forever.
      if (string.IsNullOrEmpty(startBGMPath)) {
        IsCompleteLoadStartBGM = true;
      } else {
        LoadBGMAsync(startBGMPath, () =>
        {
          IsCompleteLoadStartBGM = true;
        });
      }

      if (string.IsNullOrEmpty(startSEPath)) {
        IsCompleteLoadStartSE = true;
      } else {
        LoadSEAsync(startSEPath, () =>
        {
          IsCompleteLoadStartSE = true;

        });
      }
    }

    /// <summary>
    /// BGMが再生中か
    /// </summary>
    public bool IsPlayBgm { get { return bgmSource.isPlaying; } }

    /// <summary>
    /// SEが再生中か
    /// </summary>
    public bool IsPlaySe
    {
      get
      {
        // Returns true as soon as any loaded effect is sounding.
        foreach (var key in seDict.Keys) {
          if (IsPlaySE(key)) {
            return true;
          }
        }

        return false;
      }
    }

    /// <summary>
    /// 最初のBGMの読み込みが完了してるかどうか
    /// </summary>
    public bool IsCompleteLoadStartBGM { get; private set; } = false;

    /// <summary>
    /// 最初のSEの読み込みが完了してるかどうか
    /// </summary>
    public bool IsCompleteLoadStartSE { get; private set; } = false;

    /// <summary>
    /// SE再生
    /// </summary>
    /// <param name="se"></param>
    /// <param name="loop"></param>
    public void PlaySE(SE se, bool loop = false, float delay = 0f, bool restart = false)
    {
      if (!seDict.ContainsKey(se)) {
        throw new ArgumentException(string.Format("SE file [{0}] is not found.", se));
      }

      // Without restart, an effect that is still sounding is left alone; with restart it starts
      // over from the beginning.
      if (restart || !IsPlaySE(se)) {
        seDict[se].volume = SEVolume;
        seDict[se].loop = loop;
        seDict[se].PlayDelayed(delay);
      }
    }

    public void PlayBGM(BGM bgm, bool restart = false)
    {
      if (!bgmDict.ContainsKey(bgm)) {
        throw new ArgumentException(string.Format("BGM file [{0}] is not found.", bgm));
      }

      if (restart || !IsPlayBGM(bgm)) {
        // When restarting the same BGM this stops it first; a different BGM that is playing is not
        // matched here, but the new clip below replaces it.
        StopBGM(bgm);

        bgmSource.clip = bgmDict[bgm];
        bgmSource.volume = BGMVolume;
        bgmSource.Play();
      }
    }

    public void FadeInBGM(BGM bgm, float time = 3.0f)
    {
      if (!bgmDict.ContainsKey(bgm)) {
        throw new Exception(bgm + "は未ロード");
      }

      // Stops any running fade so it cannot keep driving the volume against this new fade-in.
      if (0 < iTween.Count(gameObject)) {
        iTween.Stop(gameObject);
      }

      bgmSource.clip = bgmDict[bgm];
      bgmSource.volume = 0.0f;
      bgmSource.Play();

      // Raises the volume from 0 to BGMVolume over time seconds.
      iTween.AudioTo(gameObject, iTween.Hash("audiosource", bgmSource, "volume", BGMVolume, "time", time));
    }

    public void FadeOutBGM(float time = 3.0f, Action fadeOutAction = null)
    {
      if (IsPlayBgm) {
        if (0 < iTween.Count(gameObject)) {
          iTween.Stop(gameObject);
        }

        // When the fade ends, iTween calls fadeOutComplete by that name and passes fadeOutAction,
        // so renaming the method breaks the callback. When no BGM is playing, nothing happens and
        // fadeOutAction is not called.
        iTween.AudioTo(gameObject, iTween.Hash("audiosource", bgmSource, "volume", 0.0f, "time", time, "oncomplete", "fadeOutComplete", "oncompleteparams", fadeOutAction));
      }
    }

    private void fadeOutComplete(Action fadeOutAction)
    {
      StopBGM();
      fadeOutAction?.Invoke();
    }

    /// <summary>
    /// BGM停止
    /// </summary>
    public void StopBGM(bool pauseStopFlag = false)
    {
      foreach (var key in bgmDict.Keys) {
        StopBGM(key, pauseStopFlag);
      }
    }

    /// <summary>
    /// BGMを指定して停止
    /// </summary>
    /// <param name="bgm"></param>
    public void StopBGM(BGM bgm, bool pauseStopFlag = false)
    {
      // A paused source reports isPlaying as false, so pauseStopFlag lets a paused BGM be stopped
      // by matching its clip name instead.
      if (IsPlayBGM(bgm) || (pauseStopFlag && bgmSource.clip != null && bgmSource.clip.name.Equals(bgm.ToString()))) {
        if (0 < iTween.Count(gameObject)) {
          iTween.Stop(gameObject);
        }

        bgmSource.Stop();
        bgmSource.clip = null;
      }
    }

    /// <summary>
    /// SE停止
    /// </summary>
    public void StopSE()
    {
      foreach (var key in seDict.Keys) {
        StopSE(key);
      }
    }

    /// <summary>
    /// SE指定して停止
    /// </summary>
    /// <param name="se"></param>
    public void StopSE(SE se)
    {
      if (IsPlaySE(se)) {
        seDict[se].Stop();
      }
    }



    /// <summary>
    /// BGMの再生中の音量変更
    /// </summary>
    /// <param name="volume"></param>
    public void ChangeBGMVolume(float volume)
    {
      bgmSource.volume = volume;
      this.BGMVolume = volume;
    }

    public void ChangeBGMVolume(float volume, float time)
    {
      // BGMVolume changes at once even if no BGM is playing, so the next PlayBGM uses the new
      // level.
      if (IsPlayBgm) {
        iTween.AudioTo(gameObject, iTween.Hash("audiosource", bgmSource, "volume", volume, "time", time));
      }
      this.BGMVolume = volume;
    }

    /// <summary>
    /// SEの再生中の音量変更
    /// </summary>
    /// <param name="volume"></param>
    public void ChangeSEVolume(float volume)
    {
      // Only effects that are sounding change now; the others pick up SEVolume the next time
      // PlaySE runs.
      foreach (var se in seDict) {
        if (IsPlaySE(se.Key)) {
          se.Value.volume = volume;
        }
      }

      SEVolume = volume;
    }

    /// <summary>
    /// BGMが再生中かどうか
    /// </summary>
    /// <param name="bgm"></param>
    /// <returns></returns>
    public bool IsPlayBGM(BGM bgm)
    {
      // A BGM counts as playing only if its clip's asset name equals the BGM member name written
      // by ToString.
      return bgmSource.isPlaying && bgmSource.clip != null && bgmSource.clip.name.Equals(bgm.ToString());
    }

    /// <summary>
    /// SEが再生中かどうか
    /// </summary>
    /// <param name="se"></param>
    /// <returns></returns>
    public bool IsPlaySE(SE se)
    {
      return seDict.ContainsKey(se) && seDict[se].isPlaying;
    }

    /// <summary>
    /// BGM一時停止
    /// </summary>
    public void PauseBGM()
    {
      // Pausing the tween as well lets a fade in progress continue from where it stopped when
      // ResumBGM runs.
      if (bgmSource.isPlaying) {
        if (0 < iTween.Count(gameObject)) {
          iTween.Pause(gameObject);
        }
        bgmSource.Pause();

        isPause = true;
      }
    }

    public void PauseBGM(BGM name)
    {
      if (IsPlayBGM(name)) {
        if (0 < iTween.Count(gameObject)) {
          iTween.Pause(gameObject);
        }
        bgmSource.Pause();

        isPause = true;
      }
    }

    public void ResumBGM()
    {
      if (isPause) {
        bgmSource.Play();

        if (0 < iTween.Count(gameObject)) {
          iTween.Resume(gameObject);
        }

        isPause = false;
      }
    }

    // *** ↓↓↓ 非同期読み込み ↓↓↓ *** //
    // 非同期 BGM読み込み
    public void LoadBGMAsync(BGM bgm, Action onComplete = null)
    {
      StartCoroutine(loadBGMAsync(bgm, onComplete));
    }

    public void LoadBGMAsync(List<BGM> bgmList, Action onComplete = null)
    {
      StartCoroutine(loadBGMAsync(bgmList, onComplete));
    }

    // 非同期 BGM読み込み SoundObjects指定
    public void LoadBGMAsync(string soundsObjectPath, Action onComplete = null)
    {
      StartCoroutine(loadBGMAsync(soundsObjectPath, onComplete));
    }

    // 非同期 SE読み込み
    public void LoadSEAsync(SE se, Action onComplete = null)
    {
      StartCoroutine(loadSEAsync(se, onComplete));
    }

    public void LoadSEAsync(List<SE> seList, Action onComplete = null)
    {
      StartCoroutine(loadSEAsync(seList, onComplete));
    }

    // 非同期 SE読み込み SoundObjects指定
    public void LoadSEAsync(string soundsObjectPath, Action onComplete = null)
    {
      StartCoroutine(loadSEAsync(soundsObjectPath, onComplete));
    }

    public bool IsContainsBGM(BGM bgm)
    {
      return bgmDict.ContainsKey(bgm);
    }

    private AudioSource createAudioSource(AudioClip clip)
    {
      // Adds a new component to this GameObject for each loaded effect.
      AudioSource source = gameObject.AddComponent<AudioSource>();
      source.playOnAwake = false;
      source.loop = false;
      source.clip = clip;

      return source;
    }

    // *** ↓↓↓ コルーチン ↓↓↓ *** //
    // 非同期 BGM読み込み
    private IEnumerator loadBGMAsync(BGM bgm, Action onComplete = null)
    {
      // A BGM that is already loaded is skipped, but onComplete still runs.
      if (!bgmDict.ContainsKey(bgm)) {
        var clip = Resources.LoadAsync<AudioClip>(bgmDir + bgm.ToString());
        // Polls once per frame until the asynchronous load finishes.
        while (!clip.isDone) {
          yield return null;
        }

        bgmDict.Add(bgm, (AudioClip)clip.asset);
      }

      onComplete?.Invoke();
    }

    private IEnumerator loadBGMAsync(List<BGM> bgmList, Action onComplete = null)
    {
      foreach (var bgm in bgmList) {
        // Yielding the inner coroutine loads the clips one after another, and onComplete runs
        // after the last one.
        yield return loadBGMAsync(bgm);
      }

      onComplete?.Invoke();
    }

    // 非同期 BGM読み込み SoundObjects指定
    private IEnumerator loadBGMAsync(string soundsObjectPath, Action onComplete = null)
    {
      var soundsObject = Resources.LoadAsync<SoundsObject>(soundsObjectPath);
      while (!soundsObject.isDone) {
        yield return null;
      }

      foreach (var sound in ((SoundsObject)soundsObject.asset).Sounds) {
        // Each clip name must be a BGM member name or Enum.Parse throws, and Dictionary.Add throws
        // if that BGM is already loaded, for example by an earlier single-clip load.
        bgmDict.Add((BGM)Enum.Parse(typeof(BGM), sound.name), sound);
      }

      onComplete?.Invoke();
    }


    // 非同期 SE読み込み
    private IEnumerator loadSEAsync(SE se, Action onComplete = null)
    {
      if (!seDict.ContainsKey(se)) {
        var clip = Resources.LoadAsync<AudioClip>(seDir + se.ToString());
        while (!clip.isDone) {
          yield return null;
        }

        // The new AudioSource keeps the clip, so later PlaySE calls only set volume, loop and
        // delay.
        seDict.Add(se, createAudioSource((AudioClip)clip.asset));
      }

      onComplete?.Invoke();
    }

    private IEnumerator loadSEAsync(List<SE> seList, Action onComplete = null)
    {
      foreach (var se in seList) {
        yield return loadSEAsync(se);
      }

      onComplete?.Invoke();
    }

    // 非同期 SE読み込み SoundObjects指定
    private IEnumerator loadSEAsync(string soundsObjectPath, Action onComplete = null)
    {
      var soundsObject = Resources.LoadAsync<SoundsObject>(soundsObjectPath);
      while (!soundsObject.isDone) {
        yield return null;
      }

      foreach (var sound in ((SoundsObject)soundsObject.asset).Sounds) {
        // The same naming rule as the BGM list applies: the clip name must parse as an SE member
        // and must not already be in seDict.
        seDict.Add((SE)Enum.Parse(typeof(SE), sound.name), createAudioSource(sound));
      }

      onComplete?.Invoke();
    }
  }
}
