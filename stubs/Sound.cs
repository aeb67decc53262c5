// Stand-in for the sound helper: there is no audio device here, so it plays nothing; it remembers the
// loaded keys and which BGM plays now.
using System.Collections.Generic;

public static class Sound
{
	public static readonly HashSet<string> loadedSe = new HashSet<string>();
	public static readonly HashSet<string> loadedBgm = new HashSet<string>();
	public static string playingBgm;

	public static void LoadSe(string key, string name) { loadedSe.Add(key); }
	public static void PlaySe(string key, int channel) { }
	public static void LoadBgm(string key, string name) { loadedBgm.Add(key); }
	public static void PlayBgm(string key, bool loop) { playingBgm = loadedBgm.Contains(key) ? key : null; }
	public static void StopBgm() { playingBgm = null; }
}
