using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects, voices and background music of the scene, on the "soundControl" object. Plays
/// through SoundManager with the volumes the options window keeps in Memory (VolumeSE, VolumeBGM,
/// VolumeVOICE); the main BGM channel is Memory.MainBGM_Chanel.
/// </summary>
public class System_Sound : MonoBehaviour
{
	//============================================================================
	// Declare
	//============================================================================
	public AudioClip[] SE_List;		// by se id (se_list)
	public AudioClip[] BGM_List;	// by bgm id (bgm_list)

	public string Last_Voice = string.Empty;

	int se_channel = -1;
	int voice_channel = -1;
	int talk_channel = -1;
	int sub_bgm_channel = -1;

	//============================================================================
	// Settings
	//============================================================================
	void Awake()
	{
		// First run: the options window reads these keys without defaults.
		if (!PlayerPrefs.HasKey("SET_VOICE"))
		{
			Save.SaveBool("SET_SE", true);
			Save.SaveBool("SET_BGM", true);
			Storage.Save("SET_BGM_VOLUME", 0.5f);
			Storage.Save("SET_VOICE", true);
			Storage.Save("VOICE_PLAY_STATE", false);
		}

		// The values Menu_Config writes: SET_SE/SET_BGM with Save, the rest with Storage.
		Memory.Instance.VolumeSE = Load.LoadBool("SET_SE") ? 1f : 0f;
		Memory.Instance.VolumeBGM = Load.LoadBool("SET_BGM") ? (float)Storage.Load("SET_BGM_VOLUME", 0.5f) : 0f;
		Memory.Instance.VolumeVOICE = (bool)Storage.Load("SET_VOICE", true) ? 1f : 0f;
		Memory.Instance.VoicePlayState = (bool)Storage.Load("VOICE_PLAY_STATE", false);
	}

	//============================================================================
	// Sound effects and voices
	//============================================================================
	public void PlaySE_ID(int se_id)
	{
		if (Memory.Instance.VolumeSE <= 0f)
			return;

		SoundManager.GetSingleton().StopChannel(se_channel);
		se_channel = SoundManager.GetSingleton().PlayClip(GetClip(SE_List, se_id));
		SoundManager.GetSingleton().SetVolume(se_channel, Memory.Instance.VolumeSE);
	}

	public void PlaySE_Mandrake(string voice)
	{
		PlayVoice(Memory.Instance.VoiceHarvest, voice);
	}

	public void PlaySE_VoiceDot(string voice)
	{
		PlayVoice(Memory.Instance.VoiceDot, voice);
	}

	public void PlaySE_VoiceDot(AudioClip clip)
	{
		Last_Voice = clip != null ? clip.name : string.Empty;
		if (Memory.Instance.VolumeVOICE <= 0f)
			return;

		SoundManager.GetSingleton().StopChannel(voice_channel);
		voice_channel = SoundManager.GetSingleton().PlayClip(clip);
		SoundManager.GetSingleton().SetVolume(voice_channel, Memory.Instance.VolumeVOICE);
	}

	public void PlaySE_Tutorial(string voice)
	{
		PlayVoice(Memory.Instance.VoiceTutorial, voice);
	}

	// Story lines: one at a time, the next line cuts the previous one.
	public void PlaySE_Talk(string voice)
	{
		Last_Voice = voice;
		PlaySE_TalkStop();
		if (Memory.Instance.VolumeVOICE <= 0f || Memory.Instance.VoiceStory == null || !Memory.Instance.VoiceStory.ContainsKey(voice))
			return;

		talk_channel = SoundManager.GetSingleton().PlayClip(Memory.Instance.VoiceStory[voice]);
		SoundManager.GetSingleton().SetVolume(talk_channel, Memory.Instance.VolumeVOICE);
	}

	public void PlaySE_TalkStop()
	{
		SoundManager.GetSingleton().StopChannel(talk_channel);
		talk_channel = -1;
	}

	void PlayVoice(Dictionary<string, AudioClip> clips, string voice)
	{
		Last_Voice = voice;
		if (Memory.Instance.VolumeVOICE <= 0f || clips == null || !clips.ContainsKey(voice))
			return;

		SoundManager.GetSingleton().StopChannel(voice_channel);
		voice_channel = SoundManager.GetSingleton().PlayClip(clips[voice]);
		SoundManager.GetSingleton().SetVolume(voice_channel, Memory.Instance.VolumeVOICE);
	}

	//============================================================================
	// Background music
	//============================================================================
	/// <summary>
	/// The garden/town music: replaces the main channel and remembers the id in MainBGM_Prev.
	/// </summary>
	public void PlayBGM_Main(int bgm_id)
	{
		StopSubBGM();
		SoundManager.GetSingleton().StopChannel(Memory.Instance.MainBGM_Chanel);
		Memory.Instance.MainBGM_Chanel = SoundManager.GetSingleton().PlayClip(GetClip(BGM_List, bgm_id), true);
		SoundManager.GetSingleton().SetVolume(Memory.Instance.MainBGM_Chanel, Memory.Instance.VolumeBGM);
		Memory.Instance.MainBGM_Prev = bgm_id;
	}

	/// <summary>
	/// Music of a story or an expedition, played over the (silenced) main channel.
	/// </summary>
	public void PlayBGM_ID(int bgm_id)
	{
		StopSubBGM();
		sub_bgm_channel = SoundManager.GetSingleton().PlayClip(GetClip(BGM_List, bgm_id), true);
		SoundManager.GetSingleton().SetVolume(sub_bgm_channel, Memory.Instance.VolumeBGM);
	}

	public void PlayBGM_Stop()
	{
		StopSubBGM();
	}

	/// <summary>
	/// Ends the music of PlayBGM_ID and brings the main channel back to the BGM volume.
	/// </summary>
	public void PlayBGM_ResumeMain()
	{
		StopSubBGM();
		if (SoundManager.GetSingleton().GetChannel(Memory.Instance.MainBGM_Chanel) == null)
		{
			PlayBGM_Main(Memory.Instance.MainBGM_Prev);
			return;
		}
		SoundManager.GetSingleton().SetVolume(Memory.Instance.MainBGM_Chanel, Memory.Instance.VolumeBGM);
	}

	/// <summary>
	/// Volume of one channel; it applies at once, without a fade over fade_time.
	/// </summary>
	public void SetVolume(int channel, float volume, float fade_time)
	{
		SoundManager.GetSingleton().SetVolume(channel, volume);
	}

	void StopSubBGM()
	{
		SoundManager.GetSingleton().StopChannel(sub_bgm_channel);
		sub_bgm_channel = -1;
	}

	AudioClip GetClip(AudioClip[] list, int id)
	{
		if (list == null || id < 0 || id >= list.Length)
			return null;
		return list[id];
	}
}
