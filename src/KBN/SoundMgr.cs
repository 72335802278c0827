using System;
using UnityEngine;

namespace KBN
{
	// Plays the game's music (one looping or single track) and sound effects by name from
	// Resources, each switchable on and off; the switches are kept in PlayerPrefs. It is a
	// component on its own kept GameObject (the network runs its request coroutines on it).
	public class SoundMgr : MonoBehaviour
	{
		private const string MUSIC_KEY = "GAME_MUSIC";
		private const string EFFECT_KEY = "GAME_SFX";

		private static SoundMgr s_instance;

		private AudioSource musicSource;
		private bool musicEnabled;
		private bool effectEnabled;
		private string curMusic;

		public static SoundMgr instance()
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("SoundMgr");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SoundMgr>();
				s_instance.Setup();
			}
			return s_instance;
		}

		private void Setup()
		{
			if (musicSource != null)
			{
				return;
			}
			musicEnabled = PlayerPrefs.GetInt(MUSIC_KEY, 1) != 0;
			effectEnabled = PlayerPrefs.GetInt(EFFECT_KEY, 1) != 0;
			musicSource = gameObject.AddComponent<AudioSource>();
		}

		public bool IsMusicPlaying()
		{
			return musicSource != null && musicSource.isPlaying;
		}

		public void SetMusicEnable(bool enable)
		{
			musicEnabled = enable;
			PlayerPrefs.SetInt(MUSIC_KEY, enable ? 1 : 0);
			if (musicSource != null)
			{
				if (enable)
				{
					if (musicSource.clip != null && !musicSource.isPlaying)
					{
						musicSource.Play();
					}
				}
				else
				{
					musicSource.Stop();
				}
			}
		}

		public void SetEffectEnable(bool enable)
		{
			effectEnabled = enable;
			PlayerPrefs.SetInt(EFFECT_KEY, enable ? 1 : 0);
		}

		private AudioClip LoadClip(string name, string type)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			return Resources.Load(TextureMgr.FolderOf(type) + name, typeof(AudioClip)) as AudioClip;
		}

		public void PlayEffect(string name, string type)
		{
			if (!effectEnabled)
			{
				return;
			}
			AudioClip clip = LoadClip(name, type);
			if (clip != null)
			{
				AudioSource.PlayClipAtPoint(clip, Vector3.zero);
			}
		}

		public void PlayMusic(string name, bool loop, string type)
		{
			Setup();
			if (curMusic == name && musicSource.isPlaying)
			{
				return;
			}
			curMusic = name;
			musicSource.Stop();
			musicSource.clip = LoadClip(name, type);
			musicSource.loop = loop;
			if (musicEnabled && musicSource.clip != null)
			{
				musicSource.Play();
			}
		}

		public void PlaySplashMusic()
		{
			PlayMusic("splash", false, TextureType.AUDIO);
		}

		// The sound of opening a building's menu: "open_building_<type id>".
		public void PlayOpenBuildMenu(int buildingTypeId)
		{
			PlayEffect("open_building_" + buildingTypeId, TextureType.AUDIO);
		}

		public void PlayRelativeToGear(string name)
		{
			PlayEffect(name, "Audio/Gear/");
		}
	}
}
