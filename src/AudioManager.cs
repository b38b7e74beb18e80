/*
 * Plays background music and sound effects through a fixed pool of AudioSource components, in
 * response to game events. Awake adds 21 sources: slot 0 holds background music and slots 1 to 20
 * hold effects. Init must run first, because it fills the name-to-clip dictionary, and SetSound
 * ignores any name that is not in it. SetSound picks a slot, PlaySound configures and starts it,
 * LoopSound repeats randomized loops, and the stop methods release slots. Saved player preferences
 * decide whether music and effects actually start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : EventSingleton<AudioManager>
{
	/// <summary>
	/// Wraps one pooled source with the sound assigned to it and the coroutine, if any, that is
	/// repeating it.
	/// </summary>
	public class AudioSourceInfo
	{
		public Coroutine mCoroutine;

		public BasicSoundInfo mBasicSoundInfo;

		public AudioSource mAudioSource;

		public AudioSourceInfo(AudioSource _as)
		{
			mAudioSource = _as;
			mAudioSource.playOnAwake = false;
		}

		/// <summary>
		/// A slot is free when it has no clip, or when it is not playing and has either no sound or
		/// no running coroutine. A randomized loop whose clip ended before its delay is not playing
		/// but still holds a coroutine, so it counts as busy.
		/// </summary>
		public bool IsReady()
		{
			if (mAudioSource.clip == null)
			{
				return true;
			}
			if (mAudioSource.isPlaying)
			{
				return false;
			}
			if (mBasicSoundInfo == null)
			{
				return true;
			}
			if (mCoroutine != null)
			{
				return false;
			}
			return true;
		}
	}

	private const int MAX_AUDIO_SOURCE_COUNT = 20;

	private Dictionary<string, BasicSoundInfo> soundDict = new Dictionary<string, BasicSoundInfo>();

	private List<AudioSourceInfo> instanceAudioSource = new List<AudioSourceInfo>();

	/// <summary>
	/// Kept so that re-enabling music restarts the track, and so Next_Stage can tell whether BGM_1
	/// is still the current track.
	/// </summary>
	private string currentBGMName = string.Empty;

	public bool IsPlayingBGM
	{
		get
		{
			// Defaults to true, so music is on when the key was never saved.
			return NJUtil.PlayerPrefs_Get(PlayerPrefsKey.BGM_Status, defaultValue: true);
		}
		set
		{
			NJUtil.PlayerPrefs_Set(PlayerPrefsKey.BGM_Status, value);
			// Turning music on replays the remembered track on slot 0. Turning it off only stops
			// slot 0 and leaves its clip assigned.
			if (value)
			{
				if (!string.IsNullOrEmpty(currentBGMName))
				{
					SetSound(currentBGMName);
				}
			}
			else
			{
				StopSound_BGM();
			}
		}
	}

	public bool IsPlayingSFX
	{
		get
		{
			return NJUtil.PlayerPrefs_Get(PlayerPrefsKey.SFX_Status, defaultValue: true);
		}
		set
		{
			// Effects that are already playing keep playing; only PlaySound reads this flag, so it
			// only blocks new effects.
			NJUtil.PlayerPrefs_Set(PlayerPrefsKey.SFX_Status, value);
		}
	}

	private void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
		RegisterGameEvent(GameEventType.EndofZoomout);
		RegisterGameEvent(GameEventType.Next_Stage);
		RegisterGameEvent(GameEventType.Dead_Character);
		RegisterGameEvent(GameEventType.HittheHomingCoin);
		RegisterGameEvent(GameEventType.PlaySound);
		RegisterGameEvent(GameEventType.StopSound);
		RegisterGameEvent(GameEventType.StopSound_BGM);
		RegisterGameEvent(GameEventType.StopSound_SFX);
		RegisterGameEvent(GameEventType.StopSound_ALL);
		RegisterGameEvent(GameEventType.OnChangeSFX);
		RegisterGameEvent(GameEventType.OnChangeBGM);
		// Creates one music slot plus 20 effect slots. When every effect slot is busy, SetSound
		// drops the new effect.
		for (int i = 0; i < 21; i++)
		{
			instanceAudioSource.Add(new AudioSourceInfo(gameObject.AddComponent<AudioSource>()));
		}
	}

	public override void OnDestroy()
	{
		UnregisterGameEvent();
		base.OnDestroy();
		soundDict.Clear();
		soundDict = null;
		instanceAudioSource.Clear();
		instanceAudioSource = null;
	}

	public override void HandleGameEvent(GameEvent ge)
	{
		switch (ge.event_type)
		{
		case GameEventType.EndofZoomout:
			currentBGMName = "BGM_1";
			SetSound(currentBGMName);
			break;
		case GameEventType.Next_Stage:
		{
			int stage = ge.ReadInt();
			// The switch happens once: at stage 6 the track changes to BGM_2, and after that
			// currentBGMName is no longer BGM_1. At stage 3, or while BGM_3 is current, nothing
			// changes.
			if (currentBGMName == "BGM_1" && stage > 5)
			{
				currentBGMName = "BGM_2";
				SetSound(currentBGMName);
			}
			break;
		}
		case GameEventType.Dead_Character:
		{
			DeadType deadType = ge.ReadEnum<DeadType>();
			if (deadType == DeadType.HittheThorn || deadType == DeadType.HittheFire)
			{
				SetSound("SFX_28");
			}
			break;
		}
		case GameEventType.HittheHomingCoin:
			SetSound("SFX_32");
			break;
		case GameEventType.PlaySound:
		{
			string soundName = ge.ReadString();
			// Only BGM_3 is remembered here, so re-enabling music resumes it. Other names played
			// through this event are not remembered.
			if (soundName == "BGM_3")
			{
				currentBGMName = soundName;
			}
			if (!string.IsNullOrEmpty(soundName))
			{
				SetSound(soundName);
			}
			break;
		}
		case GameEventType.StopSound:
		{
			string soundName = ge.ReadString();
			if (!string.IsNullOrEmpty(soundName))
			{
				StopSound(soundName);
			}
			break;
		}
		case GameEventType.StopSound_BGM:
			StopSound_BGM();
			break;
		case GameEventType.StopSound_SFX:
			StopSound_SFX();
			break;
		case GameEventType.StopSound_ALL:
			StopSound_ALL();
			break;
		case GameEventType.OnChangeSFX:
			break;
		case GameEventType.OnChangeBGM:
			break;
		}
	}

	public void Init()
	{
		SetSoundSourcesList();
	}

	private void SetSoundSourcesList()
	{
		soundDict.Clear();
		List<TableContext_Sound.Node> allSoundData = MonoSingleton<TableManager>.Instance.GetAllSoundData();
		for (int i = 0; i < allSoundData.Count; i++)
		{
			// Rows with an empty name or a name of "-" are skipped.
			if (!string.IsNullOrEmpty(allSoundData[i].sound_name) && !allSoundData[i].sound_name.Equals("-"))
			{
				SetSoundSourcesList_SUB(allSoundData[i]);
			}
		}
	}

	private void SetSoundSourcesList_SUB(TableContext_Sound.Node _soundListTable)
	{
		if (string.IsNullOrEmpty(_soundListTable.file_path))
		{
			return;
		}
		BasicSoundInfo basicSoundInfo = new BasicSoundInfo();
		basicSoundInfo.mSoundData = _soundListTable;
		// Load_Audio fills the clip through the ref argument. The entry is kept only when the call
		// returns true and a clip was set.
		bool isLoaded = MonoSingleton<AssetBundleManager>.Instance.Load_Audio(_soundListTable, ref basicSoundInfo);
		if (basicSoundInfo.mAudioClip != null && isLoaded)
		{
			string sound_name = _soundListTable.sound_name;
			// The first row with a given name wins, and later rows with the same name are
			// discarded.
			if (!soundDict.ContainsKey(sound_name))
			{
				soundDict.Add(sound_name, basicSoundInfo);
			}
		}
		basicSoundInfo = null;
	}

	private void SetSound(string sound_name)
	{
		if (string.IsNullOrEmpty(sound_name) || sound_name.Equals("-"))
		{
			return;
		}
		if (soundDict.ContainsKey(sound_name))
		{
			// Music always takes over slot 0 and stops whatever track was playing there.
			if (soundDict[sound_name].IsBGM())
			{
				instanceAudioSource[0].mBasicSoundInfo = soundDict[sound_name];
				PlaySound(0);
				return;
			}
			// An effect takes the first ready slot from index 1 upward. If no slot is ready, the
			// request is silently dropped.
			for (int i = 1; i < instanceAudioSource.Count; i++)
			{
				if (instanceAudioSource[i].IsReady())
				{
					instanceAudioSource[i].mBasicSoundInfo = soundDict[sound_name];
					PlaySound(i);
					break;
				}
			}
		}
	}

	private void PlaySound(int index)
	{
		AudioSourceInfo audioSourceInfo = instanceAudioSource[index];
		audioSourceInfo.mAudioSource.Stop();
		audioSourceInfo.mAudioSource.clip = audioSourceInfo.mBasicSoundInfo.GetClip();
		audioSourceInfo.mAudioSource.volume = audioSourceInfo.mBasicSoundInfo.mSoundData.sound_size;
		// Slot 0 always loops. An effect loops natively only when the table's loop flag is set and
		// ran_max is 0; when ran_max is greater than 0, LoopSound handles the repeats instead.
		if (index == 0 || (audioSourceInfo.mBasicSoundInfo.mSoundData.loop && audioSourceInfo.mBasicSoundInfo.mSoundData.ran_max == 0f))
		{
			audioSourceInfo.mAudioSource.loop = true;
		}
		else
		{
			audioSourceInfo.mAudioSource.loop = false;
		}
		// When the matching preference is off, the clip and settings are still assigned but
		// nothing plays.
		if (index == 0)
		{
			if (IsPlayingBGM)
			{
				audioSourceInfo.mCoroutine = null;
				audioSourceInfo.mAudioSource.Play();
			}
		}
		else if (IsPlayingSFX)
		{
			if (audioSourceInfo.mBasicSoundInfo.mSoundData.loop && audioSourceInfo.mBasicSoundInfo.mSoundData.ran_max > 0f)
			{
				audioSourceInfo.mCoroutine = StartCoroutine(LoopSound(index));
			}
			else
			{
				audioSourceInfo.mCoroutine = null;
				audioSourceInfo.mAudioSource.Play();
			}
		}
	}

	private IEnumerator LoopSound(int sourceListIndex)
	{
		AudioSourceInfo _info = instanceAudioSource[sourceListIndex];
		BasicSoundInfo soundInfo = _info.mBasicSoundInfo;
		// With ran_min 2 and ran_max 5, each pass plays for 2 to 5 seconds of real time. A shorter
		// clip leaves silence until the delay ends, and a longer clip is cut off.
		float delay = Random.Range(soundInfo.mSoundData.ran_min, soundInfo.mSoundData.ran_max);
		soundInfo = null;
		_info.mAudioSource.Play();
		// Uses real time, so the delay is unaffected by Time.timeScale.
		yield return new WaitForSecondsRealtime(delay);
		_info.mAudioSource.Stop();
		// Each pass starts a new coroutine and stores its handle, so the stop methods always stop
		// the current one.
		instanceAudioSource[sourceListIndex].mCoroutine = StartCoroutine(LoopSound(sourceListIndex));
	}

	private void StopSound(string sound_name)
	{
		for (int i = 0; i < instanceAudioSource.Count; i++)
		{
			if (instanceAudioSource[i].mBasicSoundInfo != null && instanceAudioSource[i].mBasicSoundInfo.mSoundData.sound_name.Equals(sound_name))
			{
				// Both playback and the coroutine are stopped, and the clip is cleared, so IsReady
				// treats the slot as free again.
				if (!instanceAudioSource[i].IsReady())
				{
					if (instanceAudioSource[i].mAudioSource.isPlaying)
					{
						instanceAudioSource[i].mAudioSource.Stop();
						instanceAudioSource[i].mAudioSource.clip = null;
						instanceAudioSource[i].mAudioSource.loop = false;
					}
					if (instanceAudioSource[i].mCoroutine != null)
					{
						StopCoroutine(instanceAudioSource[i].mCoroutine);
						instanceAudioSource[i].mCoroutine = null;
					}
				}
			}
		}
	}

	private void StopSound_BGM()
	{
		// Only stops playback; the clip and sound info stay, so the track can be restarted later.
		if (instanceAudioSource[0].mAudioSource.isPlaying)
		{
			instanceAudioSource[0].mAudioSource.Stop();
		}
	}

	private void StopSound_SFX()
	{
		for (int i = 1; i < instanceAudioSource.Count; i++)
		{
			if (instanceAudioSource[i].mBasicSoundInfo == null)
			{
				continue;
			}
			// The coroutine is stopped before the source, so no new pass restarts the sound
			// afterwards.
			if (instanceAudioSource[i].mAudioSource.isPlaying && instanceAudioSource[i].mCoroutine != null)
			{
				StopCoroutine(instanceAudioSource[i].mCoroutine);
				instanceAudioSource[i].mAudioSource.Stop();
				instanceAudioSource[i].mAudioSource.clip = null;
				instanceAudioSource[i].mAudioSource.loop = false;
				instanceAudioSource[i].mCoroutine = null;
			}
			else if (instanceAudioSource[i].mAudioSource.isPlaying)
			{
				instanceAudioSource[i].mAudioSource.Stop();
				instanceAudioSource[i].mAudioSource.clip = null;
				instanceAudioSource[i].mAudioSource.loop = false;
			}
			else if (instanceAudioSource[i].mCoroutine != null)
			{
				StopCoroutine(instanceAudioSource[i].mCoroutine);
				instanceAudioSource[i].mCoroutine = null;
			}
		}
	}

	private void StopSound_ALL()
	{
		StopSound_BGM();
		StopSound_SFX();
	}
}
