/*
 * Singleton audio manager with one looping BGM source, one looping sound-effect source and a pool
 * of one-shot effect channels (15 by default). GetInstance finds an existing SoundManager, or
 * creates a persistent one and builds its sources. Awake loads every clip into a table keyed by
 * ACIndex. PlaySE throttles repeats per clip, picks an idle channel or steals one holding a larger
 * priority number, and moves the used channel to the end of the list. BGM changes fade the old
 * track out over 1.5 s and the new one in over 3 s.
 */
using UnityEngine;

using System.Collections.Generic;
using DG.Tweening;

namespace ProjectBB
{
	public class SoundManager : MonoBehaviour 
	{
		/// <summary>
		/// Holds one or more variant clips for an ACIndex; GetClip picks one at random. A lower
		/// priority number means more important, since a channel is stolen only when its number is
		/// greater than the new clip's.
		/// </summary>
		public class ClipData
		{
			public ACIndex clipIndex;
			public List<AudioClip> clipList;
			public int priority = 100;
			public float checkTimeGap = DEFAULT_CHECK_TIME_GAP; // 일정 시간 내에 여럿이 울리는 것을 방지
			/// <summary>
			/// Starting at MinValue means the first play of a clip is never throttled.
			/// </summary>
			public System.DateTime lastPlayTime = System.DateTime.MinValue;
			public ClipData (ACIndex _index, int _priority, float _checkTimeGap, params string[] filenames) 
			{
				clipIndex = _index;
				priority = _priority;
				checkTimeGap = _checkTimeGap;

				clipList = new List<AudioClip>();
				foreach (var name in filenames)
				{
					// Each name is loaded from a Resources/Sound path. A name that fails to load
					// adds null to the list.
					var clip = Resources.Load<AudioClip>(string.Format ("Sound/{0}", name));		
					clipList.Add (clip);
				}
			}

			public AudioClip GetClip ()
			{
				return clipList [Random.Range (0, clipList.Count)];
			}
		}

		/// <summary>
		/// Tracks which clip a pooled source last played and that clip's priority, which PlaySE
		/// uses when deciding what to steal.
		/// </summary>
		public class SEChannel
		{
			public ACIndex clipIndex;
			public AudioSource aSource;
			public int priority = 100;

			public SEChannel (int _priority, AudioSource _aSource)
			{
				priority = _priority;
				aSource = _aSource;
			}
		}

		private const float FADE_IN_DURATION = 3f;
		private const float FADE_OUT_DURATION = 1.5f;
		private const float DEFAULT_CHECK_TIME_GAP = 0.05f;

		int channelNumber = 15;
		float bgmVolume = 1f;
		float seVolume = 1f;

		private static SoundManager __instance = null;
		private AudioSource bgmASource;
		private AudioSource loopSeASource;
		private List<SEChannel> seChannelList;

		private Dictionary<ACIndex, ClipData> clipList;

		bool didLoadAllClips;

		ACIndex curBGMIndex;
		ACIndex curLoopSEIndex;

		/// <summary>
		/// A newly created instance gets its sources from InitiateManager here. An instance found
		/// in the scene is returned as it is.
		/// </summary>
		public static SoundManager GetInstance()
		{
			if (__instance == null )
			{
				__instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				if( __instance == null )
				{
					var obj = new GameObject ("SoundManager");
					DontDestroyOnLoad (obj);

					__instance = obj.AddComponent<SoundManager> ();	
					__instance.InitiateManager ();	
				}
			}

			return __instance;
		}

		/// <summary>
		/// When GetInstance uses AddComponent, Unity runs Awake inside that call, so the clips are
		/// loaded before InitiateManager runs.
		/// </summary>
		public void Awake ()
		{
			LoadAllClips ();
		}

		/// <summary>
		/// DeleteAll runs first, so calling this again rebuilds every source. A channel count of 0
		/// keeps the current count.
		/// </summary>
		public void InitiateManager (int newChannelNumber = 0) 
		{
			DeleteAll ();

			if (newChannelNumber != 0) {
				channelNumber = newChannelNumber;
			}

			bgmASource = (Instantiate (Resources.Load ("Prefabs/Sound/BGMAudioSource")) as GameObject).GetComponent<AudioSource>();
			bgmASource.transform.SetParent (this.transform);
			bgmASource.loop = true;
			bgmASource.volume = bgmVolume;

			loopSeASource = (Instantiate (Resources.Load ("Prefabs/Sound/LoopingAudioSource")) as GameObject).GetComponent<AudioSource>();
			loopSeASource.transform.SetParent (this.transform);
			loopSeASource.loop = true;
			loopSeASource.volume = seVolume;

			seChannelList = new List<SEChannel>();
			for (int i = 0; i < channelNumber; ++i)
			{
				var source = (Instantiate (Resources.Load ("Prefabs/Sound/SEAudioSource")) as GameObject).GetComponent<AudioSource>();
				source.transform.SetParent (this.transform);
				source.loop = false;
				source.volume = seVolume;
				// New channels start with priority 0 but are idle, so the first search in PlaySE
				// picks them without comparing priorities.
				seChannelList.Add (new SEChannel (0, source));
			}
		}

		/// <summary>
		/// DestroyImmediate removes the old sources at once, so they are gone before replacements
		/// are created in the same frame.
		/// </summary>
		void DeleteAll ()
		{
			if (bgmASource != null) {
				DestroyImmediate (bgmASource.gameObject);
			}
			bgmASource = null;

			if (loopSeASource != null) {
				DestroyImmediate (loopSeASource.gameObject);
			}
			loopSeASource = null;

			if (seChannelList != null) {
				foreach (var c in seChannelList) {
					DestroyImmediate (c.aSource.gameObject);
				}
				seChannelList.Clear ();
			}
			seChannelList = null;
		}

		public void OnDestroy ()
		{
			DeleteAll ();
		}

		/// <summary>
		/// The flag guards against a second call, which would throw because Dictionary.Add rejects
		/// existing keys.
		/// </summary>
		public void LoadAllClips ()
		{
			if (didLoadAllClips) {
				return;
			}
			clipList = new Dictionary<ACIndex, ClipData>();

			// Priority 0 is the most important. SE_HITBLOCK (20), SE_LASER (10) and SE_BOUNCE (10)
			// can be interrupted by the 0 entries, and SE_LASER also has a wider 0.075 s throttle.
			clipList.Add (ACIndex.SE_BUTTON, new ClipData (ACIndex.SE_BUTTON, 0, DEFAULT_CHECK_TIME_GAP, "SE_Button"));
			clipList.Add (ACIndex.SE_STAGESTART, new ClipData (ACIndex.SE_STAGESTART, 0, DEFAULT_CHECK_TIME_GAP, "SE_StageStart"));
			clipList.Add (ACIndex.SE_STAGECLEAR, new ClipData (ACIndex.SE_STAGECLEAR, 0, DEFAULT_CHECK_TIME_GAP, "SE_StageClear"));
			clipList.Add (ACIndex.SE_GAMEOVER, new ClipData (ACIndex.SE_GAMEOVER, 0, DEFAULT_CHECK_TIME_GAP, "SE_GameOver"));
			clipList.Add (ACIndex.SE_STAGEFAILED, new ClipData (ACIndex.SE_STAGEFAILED, 0, DEFAULT_CHECK_TIME_GAP, "SE_StageFailed"));
			clipList.Add (ACIndex.SE_HITBLOCK, new ClipData (ACIndex.SE_HITBLOCK, 20, DEFAULT_CHECK_TIME_GAP, "SE_HitBlock"));
			clipList.Add (ACIndex.SE_ALERT, new ClipData (ACIndex.SE_ALERT, 0, DEFAULT_CHECK_TIME_GAP, "SE_Alert"));
			clipList.Add (ACIndex.SE_GAINBALL, new ClipData (ACIndex.SE_GAINBALL, 0, DEFAULT_CHECK_TIME_GAP, "SE_GainBall"));
			clipList.Add (ACIndex.SE_LASER, new ClipData (ACIndex.SE_LASER, 10, 0.075f, "SE_Laser"));
			clipList.Add (ACIndex.SE_BOMBBLOCK, new ClipData (ACIndex.SE_BOMBBLOCK, 0, DEFAULT_CHECK_TIME_GAP, "SE_BombBlock"));
			clipList.Add (ACIndex.SE_BOUNCE, new ClipData (ACIndex.SE_BOUNCE, 10, DEFAULT_CHECK_TIME_GAP, "SE_Bounce"));
			clipList.Add (ACIndex.SE_ITEMBOMB, new ClipData (ACIndex.SE_ITEMBOMB, 0, DEFAULT_CHECK_TIME_GAP, "SE_ItemBomb"));
			clipList.Add (ACIndex.SE_ITEMSPAWNBALL, new ClipData (ACIndex.SE_ITEMSPAWNBALL, 0, DEFAULT_CHECK_TIME_GAP, "SE_ItemSpawnBall"));
			clipList.Add (ACIndex.SE_ITEMREWIND, new ClipData (ACIndex.SE_ITEMREWIND, 0, DEFAULT_CHECK_TIME_GAP, "SE_ItemRewind"));

			clipList.Add (ACIndex.SE_TITLE, new ClipData (ACIndex.SE_TITLE, 0, DEFAULT_CHECK_TIME_GAP, "SE_Title"));

			didLoadAllClips = true;
		}

		/// <summary>
		/// _NONE replays the current index. If the same track is already playing nothing happens; a
		/// different track first fades out the old one.
		/// </summary>
		public void PlayBGM (ACIndex bgmIndex = ACIndex._NONE) 
		{
			if (bgmIndex == ACIndex._NONE) {
				bgmIndex = curBGMIndex;
			}

			if (bgmASource.isPlaying) {
				if (curBGMIndex == bgmIndex) {
					return;
				}

				StopBGM (() => {
					DoFadeInPlayBGM (bgmIndex);
				});
				return;
			} 

			DoFadeInPlayBGM (bgmIndex);
		}

		public void DoFadeInPlayBGM (ACIndex bgmIndex = ACIndex._NONE) 
		{
			// The dictionary indexer throws for an index that was never registered in
			// LoadAllClips.
			bgmASource.clip = clipList [bgmIndex].GetClip ();
			if (bgmASource.clip == null) {
				return;
			}

			curBGMIndex = bgmIndex;
			bgmASource.Play();
			// The volume is zeroed right after Play and tweened up to bgmVolume over 3 seconds.
			bgmASource.volume = 0f;
			bgmASource.DOFade (bgmVolume, FADE_IN_DURATION);
		}

		public void StopBGM (System.Action callback = null) 
		{
			// The source is stopped only when the 1.5-second fade finishes, and then the optional
			// callback runs, which is how PlayBGM chains the next track.
			bgmASource.DOFade (0f, FADE_OUT_DURATION).OnComplete (() => {
				bgmASource.Stop ();

				if (callback != null) {
					callback ();
				}
			});
		}

		/// <summary>
		/// The new volume is written directly to the source and remembered as the target for later
		/// fades.
		/// </summary>
		public void SetBGMVolume (float newVolume) 
		{
			if (bgmVolume == newVolume) {
				return;
			}

			bgmASource.volume = newVolume;

			bgmVolume = newVolume;
		}

		public void CalmDownBGM ()
		{
			if (!bgmASource.isPlaying) {
				return;
			}
			// Fades to 20% of the set volume over 1 second; with bgmVolume 1 this is 0.2.
			// RestoreBGMVolume tweens back to the full value.
			bgmASource.DOFade (bgmVolume * 0.2f, 1f);
		}

		public void RestoreBGMVolume ()
		{
			if (!bgmASource.isPlaying) {
				return;
			}
			bgmASource.DOFade (bgmVolume, 1f);
		}

		public static void _PlaySE (ACIndex clipIndex, float delay = 0f, bool playOnlyOne = false)
		{
			GetInstance ().PlaySE (clipIndex, delay, playOnlyOne);
		}

		public void PlaySE (ACIndex clipIndex, float delay = 0f, bool playOnlyOne = false) 
		{
			// Throttle measured in wall-clock time. With the 0.05 s gap, a second request 0.03 s
			// after the last play is dropped.
			var ts = System.DateTime.Now - clipList [clipIndex].lastPlayTime;
			if (ts.TotalSeconds <= clipList [clipIndex].checkTimeGap) {
				return;
			}

			// With playOnlyOne, a request is ignored while any channel is still playing the same
			// index.
			if (playOnlyOne) {
				foreach (var c in seChannelList) {
					if (c.aSource.isPlaying && c.clipIndex == clipIndex) {
						return;
					}
				}
			}

			SEChannel targetChannel = null;

			foreach (var c in seChannelList) {
				if (!c.aSource.isPlaying) {
					targetChannel = c;
					break;
				}
			}

			// With no idle channel, the first channel whose priority number is higher is stolen.
			// For example, SE_BUTTON (0) can cut off SE_HITBLOCK (20), but SE_HITBLOCK cannot cut
			// off another SE_HITBLOCK, since 20 > 20 is false.
			if (targetChannel == null) {
				foreach (var c in seChannelList) {
					if (c.priority > clipList [clipIndex].priority) {
						targetChannel = c;
						break;
					}
				}
			}

			if (targetChannel == null) {
				return;
			}

			if (targetChannel.aSource.isPlaying) {
				targetChannel.aSource.Stop ();
			}

			targetChannel.clipIndex = clipIndex;
			targetChannel.aSource.clip = clipList [clipIndex].GetClip ();
			targetChannel.priority = clipList [clipIndex].priority;
			targetChannel.aSource.PlayDelayed (delay);

			// Moving the channel to the end keeps the list ordered from least to most recently
			// started, so both searches reach older channels first.
			seChannelList.Remove (targetChannel);
			seChannelList.Add (targetChannel);

			// Only actual plays update this time, so dropped requests do not extend the throttle
			// window.
			clipList [clipIndex].lastPlayTime = System.DateTime.Now;
		}

		/// <summary>
		/// Requesting the loop that is already playing does not restart it; a different index
		/// replaces it.
		/// </summary>
		public void PlayLoopingSE (ACIndex clipIndex)
		{
            if (loopSeASource.isPlaying) {
                if (curLoopSEIndex == clipIndex) {
                    return;
                }
                loopSeASource.Stop ();
            }

            loopSeASource.clip = clipList [clipIndex].GetClip ();
			curLoopSEIndex = clipIndex;
            loopSeASource.Play ();
		}

		public void StopLoopingSE ()
		{
			if (loopSeASource.isPlaying) {
				loopSeASource.Stop ();
			}
			// Clearing the index means the next PlayLoopingSE of any index starts fresh.
			curLoopSEIndex = ACIndex._NONE;
		}

		/// <summary>
		/// Applies to the looping source and every pooled channel. The stored value is also used
		/// for sources built by a later InitiateManager.
		/// </summary>
		public void SetSEVolume (float newVolume) 
		{
			if (seVolume == newVolume) {
				return;
			}

			loopSeASource.volume = newVolume;

			foreach (var c in seChannelList) {
				c.aSource.volume = newVolume;
			}

			seVolume = newVolume;
		}
	}
		
}
