/*
 * Pairs a sound file name with a game_loading flag, both set by the constructor.
 */
using UnityEngine;

public struct stSoundData {
	public string filename;
	public bool game_loading;

	public stSoundData(string filename_, bool game_loading_) {
		filename = filename_;
		game_loading = game_loading_;
	}
}
