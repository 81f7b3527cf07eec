// Stand-in for the audio toolkit's AudioController: plays nothing, records what was asked.
using System.Collections.Generic;

public static class AudioController
{
	// stand-in: sound ids asked of Play / PlayMusic, in order
	public static readonly List<string> Played = new List<string>();
	public static readonly List<string> MusicPlayed = new List<string>();

	public static void Play(string audioID)
	{
		Played.Add(audioID);
	}

	public static void PlayMusic(string audioID)
	{
		MusicPlayed.Add(audioID);
	}
}
