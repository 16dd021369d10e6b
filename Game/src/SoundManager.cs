using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Low-level audio channels. Each PlayClip opens a channel and returns its id; the channel keeps
/// the clip, the loop flag and the volume until it is stopped. Stand-in: no sound is output.
/// </summary>
public class SoundManager
{
	//============================================================================
	// Declare
	//============================================================================
	public class Channel
	{
		public AudioClip clip;
		public bool loop;
		public int priority;
		public float volume = 1f;
	}

	static SoundManager instance;

	int next_channel = 1;
	Dictionary<int, Channel> channels = new Dictionary<int, Channel>();

	public static SoundManager GetSingleton()
	{
		if (instance == null)
			instance = new SoundManager();
		return instance;
	}

	//============================================================================
	// Functions
	//============================================================================
	public int PlayClip(AudioClip clip, bool loop = false, int priority = 0)
	{
		int id = next_channel++;
		Channel channel = new Channel();
		channel.clip = clip;
		channel.loop = loop;
		channel.priority = priority;
		channels.Add(id, channel);
		return id;
	}

	public void SetVolume(int channel_id, float volume)
	{
		Channel channel;
		if (channels.TryGetValue(channel_id, out channel))
			channel.volume = volume;
	}

	public void StopChannel(int channel_id)
	{
		channels.Remove(channel_id);
	}

	/// <summary>
	/// The channel while it plays, or null once it was stopped.
	/// </summary>
	public Channel GetChannel(int channel_id)
	{
		Channel channel;
		channels.TryGetValue(channel_id, out channel);
		return channel;
	}
}
