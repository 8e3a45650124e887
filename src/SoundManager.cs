/*
 * Plays background music and sound effects from clips in a SoundPool asset loaded from Resources.
 * Static methods are backed by one SoundManager object, which is found or created on demand and
 * kept across scene loads. BGM uses a single looping AudioSource, while each SE clip gets its own
 * lazily created AudioSource, found by clip name. Volume and mute settings live in PlayerPrefs and
 * are pushed to these sources by Initialize. Play calls return early while the loaded scene is
 * named after SceneName.Main.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

[System.Reflection.ObfuscationAttribute (Feature = "renaming" , ApplyToMembers = false )]
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Name of the track last started; PlayBgm ignores a request for this name, and StopBgm clears
    /// it.
    /// </summary>
    public static string NowBgmName = string.Empty;
	private static SoundPool	_soundPool;
	private static SoundManager _instance;

	public static void Initialize()
	{
		ConfigSet();
		Volume.Initialize();
		Mute.Initialize();
	}

	private void Awake()
	{
		Initialize();
	}

	private static SoundPool SoundPool
	{
		get
		{
			// Loaded by the class name, so the asset must be named SoundPool under a Resources
			// folder.
			if( _soundPool == null )
				_soundPool = Resources.Load<SoundPool>(typeof(SoundPool).Name);

			return _soundPool;
		}
	}

	/// <summary>
	/// Uses an existing manager in the scene first, or else builds one with an AudioListener; in
	/// play mode the object survives scene loads.
	/// </summary>
	private static SoundManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType<SoundManager>();
				if( _instance == null )
				{
					var go = new GameObject(typeof(SoundManager).Name);
					_instance = go.AddComponent<SoundManager>();
					go.AddComponent<AudioListener>();
				}
				if( Application.isPlaying && _instance != null )
				{
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}

	private static GameObject CreateGameObject(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if( parent != null )
			go.transform.SetParent(parent);
		return go;
	}

	private static T CreateComponent<T>(string name, Transform parent = null) where T : Component
	{
		return CreateGameObject(name, parent).AddComponent<T>();
	}

	[SerializeField]
	private AudioSource _bgmSource;
	/// <summary>
	/// Created under the manager on first use, set to loop and not to play on awake.
	/// </summary>
	private static AudioSource BgmSource
	{
		get
		{
			if( Instance._bgmSource == null )
			{
				Instance._bgmSource = CreateComponent<AudioSource>("Bgm", Instance.transform);
				Instance._bgmSource.loop = true;
				Instance._bgmSource.playOnAwake = false;
			}
			return Instance._bgmSource;
		}
	}

	private Transform _seParent;
	[SerializeField]
	private AudioSource[] _seSources;
	public static AudioSource[] SeSources
	{
		get
		{
			if( Instance._seSources == null )
			{
				if( Instance._seParent == null )
					Instance._seParent = CreateGameObject("Se", Instance.transform).transform;

				// Creates one source per SE clip, in SoundPool order and named after the clip,
				// only while no array exists yet.
				Instance._seSources = new AudioSource[SoundPool.Se.Length];

				for( int i = 0, iMax = Instance._seSources.Length; i < iMax; ++i )
				{
					Instance._seSources[i] = CreateComponent<AudioSource>(SoundPool.Se[i].name, Instance._seParent);
					Instance._seSources[i].clip = SoundPool.Se[i];
					Instance._seSources[i].loop = false;
					Instance._seSources[i].playOnAwake = false;
				}
			}
			return Instance._seSources;
		}
	}

	/// <summary>
	/// Does nothing when asked for the track already named in NowBgmName, and a name matching no
	/// clip leaves the current track playing.
	/// </summary>
	public static void PlayBgm(string name)
    {
        
        if (Application.loadedLevelName == SceneName.Main.ToString())
        {
            //メインの場合音楽を鳴らさない
            return;
        }

		if( NowBgmName == name )
			return;

        for ( int i = 0, iMax = SoundPool.Bgm.Length; i < iMax; ++i )
        {
			// The clip check also avoids restarting a clip already loaded on the source.
			if( SoundPool.Bgm[i].name == name && BgmSource.clip != SoundPool.Bgm[i] )
			{
				BgmSource.Stop();
				BgmSource.clip = SoundPool.Bgm[i];
				BgmSource.Play();
                NowBgmName = name;
				break;
			}
		}
	}

	public static void PlayBgm(SoundName.Bgm name)
	{
		PlayBgm(name.ToString());
	}

	public static void PlaySe(string name)
	{
        if (Application.loadedLevelName == SceneName.Main.ToString())
        {
            //メインの場合音楽を鳴らさない
            return;
        }

		// Plays only the first source whose clip name matches; calling again restarts that source,
		// so rapid repeats cut each other off.
		for( int i = 0, iMax = SeSources.Length; i < iMax; ++i )
		{

			if( SeSources[i].clip.name == name )
			{
				SeSources[i].Play();
				break;
			}
		}
	}

	public static void PlaySe(SoundName.Se name)
	{
		PlaySe(name.ToString());
	}

	/// <summary>
	/// Uses PlayOneShot on the matching source, so repeated calls overlap instead of restarting,
	/// and it passes the saved SE volume as the volume scale.
	/// </summary>
	public static void PlaySeOnShot(string name)
	{
        if (Application.loadedLevelName == SceneName.Main.ToString())
        {
            //メインの場合音楽を鳴らさない
            return;
        }

		for( int i = 0, iMax = SeSources.Length; i < iMax; ++i )
		{

			if( SeSources[i].clip.name == name )
			{
				SeSources[i].PlayOneShot(SeSources[i].clip, SoundManager.Volume.Se);
				break;
			}
		}
	}

	public static void PlaySeOnShot(SoundName.Se name)
	{
		PlaySeOnShot(name.ToString());
	}

	public static void StopBgm()
	{
		BgmSource.Stop();
		// Forgetting the track lets PlayBgm start it again.
		BgmSource.clip = null;
		NowBgmName = string.Empty;
	}

	/// <summary>
	/// Stops every SE source.
	/// </summary>
	public static void StopSe()
	{
		for( int i = 0, iMax = SeSources.Length; i < iMax; ++i )
		{
			SeSources[i].Stop();
		}
	}

	public static void StopSe(string name)
	{
		for( int i = 0, iMax = SeSources.Length; i < iMax; ++i )
		{
			if( SeSources[i].clip.name == name )
			{
				SeSources[i].Stop();
				break;
			}
		}
	}

	public static class Volume
	{
		private const string BgmKey = "SoundManager.Volume.BgmKey";
		private const string SeKey = "SoundManager.Volume.SeKey";

		/// <summary>
		/// Assigns each stored value to itself so the setter pushes it to the sources; a value
		/// never stored reads as 1.
		/// </summary>
		public static void Initialize()
		{
			Bgm = Bgm;
			Se = Se;
		}

		public static float Bgm
		{
			get
			{
				return PlayerPrefs.GetFloat(BgmKey, 1);
			}

			set
			{
				// Applies the value to the live source, then saves it.
				SoundManager.BgmSource.volume = value;
				PlayerPrefs.SetFloat(BgmKey, value);
				PlayerPrefs.Save();
			}
		}

		public static float Se
		{
			get
			{
				return PlayerPrefs.GetFloat(SeKey, 1);
			}

			set
			{
				for( int i = 0, iMax = SoundManager.SeSources.Length; i < iMax; ++i )
				{
					SoundManager.SeSources[i].volume = value;
				}
				PlayerPrefs.SetFloat(SeKey, value);
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// Stored as 1 for muted and 0 otherwise; a value never stored reads as unmuted.
	/// </summary>
	public static class Mute
	{
		private const string BgmKey = "SoundManager.Mute.BgmKey";
		private const string SeKey = "SoundManager.Mute.SeKey";

		public static void Initialize()
		{
			Bgm = Bgm;
			Se = Se;
		}

		public static bool Bgm
		{
			get
			{
				return PlayerPrefs.GetInt(BgmKey, 0) == 1;
			}

			set
			{
				SoundManager.BgmSource.mute = value;
				PlayerPrefs.SetInt(BgmKey, value ? 1 : 0);
			}
		}

		public static bool Se
		{
			get
			{
				return PlayerPrefs.GetInt(SeKey, 0) == 1;
			}

			set
			{
				for( int i = 0, iMax = SoundManager.SeSources.Length; i < iMax; ++i )
				{
					SoundManager.SeSources[i].mute = value;
				}
				PlayerPrefs.SetInt(SeKey, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// Mutes BGM or SE when the matching saved config value is 0, and any other value unmutes;
	/// Initialize calls this before applying volumes.
	/// </summary>
	public static void ConfigSet()
	{
		SoundManager.Mute.Bgm = SaveData.ConfigBGM == 0 ? true : false;
		SoundManager.Mute.Se = SaveData.ConfigSE == 0 ? true : false;
	}

    /// <summary>
    /// MEを鳴らすとき音量を調整する
    /// </summary>
    public static void PlayMe( string name, float volume = 0f)
    {
        // Plays the first matching SE source and passes its length on. With no match the length
        // stays 0, so the dip is applied and the ramp back starts almost at once. This overload
        // dips BGM to silence by default, while the enum overload dips it to 0.2.
        if (Application.loadedLevelName == SceneName.Main.ToString())
        {
            //メインの場合音楽を鳴らさない
            return;
        }

        float clipLength = 0f;

        for (int i = 0, iMax = SeSources.Length; i < iMax; ++i)
        {

            if (SeSources[i].clip.name == name)
            {
                clipLength = SeSources[i].clip.length;
                SeSources[i].Play();
                break;
            }
        }

        if (Instance != null)
        {
            Instance.MeBgmVolumeContorol(clipLength, volume);
        }
        
    }
    public static void PlayMe(SoundName.Se name, float volume = 0.2f)
    {
        PlayMe(name.ToString(), volume);
    }


    /// <summary>
    /// SE中、BGMを下げる処理
    /// </summary>
    public void MeBgmVolumeContorol(float seSeconds, float volume = 0.2f)
    {
        // Drops the playing BGM's volume at once, leaving the saved setting as it is. Restarting the
        // routine lets a later jingle extend the dip.
        SoundManager.BgmSource.volume = volume;

        if (meCheckRoutine != null)
            StopCoroutine(meCheckRoutine);

        meCheckRoutine = MeCheckRoutine(seSeconds);

        StartCoroutine(meCheckRoutine);
    }

    /// <summary>
    /// Handle to the running ramp, kept so a new jingle or a scene load can stop it.
    /// </summary>
    IEnumerator meCheckRoutine;

    /// <summary>
    /// SEが鳴っている間待つ
    /// </summary>
    IEnumerator MeCheckRoutine(float waitTime)
    {
        // For a 3 s jingle the ramp begins at 2.5 s; a clip shorter than 0.5 s gives a wait of
        // zero or less.
        yield return new WaitForSeconds( waitTime - 0.5f );////BGM復帰を0.5秒前から行う

        // Rises 0.02 per frame back to the saved volume. From 0.2 to 1 that is 40 frames, about
        // 0.67 s at 60 fps.
        while (SoundManager.BgmSource.volume < SoundManager.Volume.Bgm)
        {
            SoundManager.BgmSource.volume += 0.02f;
            yield return null;
        }

        // Snaps to the saved volume exactly, since float steps can overshoot.
        SoundManager.BgmSource.volume = SoundManager.Volume.Bgm;

        yield break;
    }

    /// <summary>
    /// シーンが切り替わったら効果音をもとに戻す
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        // A scene change stops the ramp and restores the saved BGM volume.
        if (meCheckRoutine != null)
            StopCoroutine(meCheckRoutine);

        SoundManager.BgmSource.volume = SoundManager.Volume.Bgm;
    }


}
