/*
 * Holds game-wide static state and saves per-song progress in PlayerPrefs under a key prefix plus
 * the 1-based song number. Awake must run before other scripts read mySongs, which it parses from
 * the Songs text asset. The setters for stars, score and unlocked count only ever raise the stored
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataManager : MonoBehaviour {

	private static int MAX_SONGS = 31;

	public static bool isToLoadSongSelection = false;
	public static bool isGameWin = false;
	public static int targetCounterToStart = 0;

	private static string SONG_STARS = "PIANO_STARS_FOR_SONG_";
	public static int currentScore;
	private static string SONG_SCORE = "PIANO_SCORE_FOR_SONG_";
	private static string UNLOCKED_SONGS = "PIANO_SONGS_ALLOWED_TO_PLAY";
	private static string CURRENT_SONG = "PIANO_CURRENT_SONG";

	public static List<MyClass> mySongs;

    static List<int> speed = new List<int>(){ 12, 15, 18, 21, 24, 27, 30, 33, 36, 39, 42, 45, 47, 50,53, 56, 59, 62, 65, 68 };
	

	void Awake(){
		mySongs = JsonUtility.FromJson<SongList>(Resources.Load<TextAsset>("Songs").text).songs;
	}

	public static int GetMaxSongs(){
		return MAX_SONGS;
	}

	#region Song_Star_&_Song_Score

	public static void SetStarsForSongNo(int songNo,int collectedStars){
		if(collectedStars > GetStarsForSongNo(songNo)){
			PlayerPrefs.SetInt(SONG_STARS+songNo,collectedStars);
		}
	}
	
	public static int GetStarsForSongNo(int songNo){
		return PlayerPrefs.GetInt(SONG_STARS+songNo,0);
	}
	
	public static void SetHighScoreForSongNo(int songNo,int scoreToSave){
		if(scoreToSave > GetHighScoreForSongNo(songNo)){
			PlayerPrefs.SetInt(SONG_SCORE+songNo,scoreToSave);
		}
	}
	
	public static int GetHighScoreForSongNo(int songNo){
		return PlayerPrefs.GetInt(SONG_SCORE+songNo,0);
	}
	
	/// <summary>
	/// Returns true only when the new count is within MAX_SONGS and above the stored one, which
	/// defaults to 1. For example, with 5 stored, asking for 6 gives true and asking for 5 gives
	/// false.
	/// </summary>
	public static bool SetUnlockedSongsTo(int songToUnlock){
		if(songToUnlock <= MAX_SONGS && songToUnlock > GetUnlockedSongs()){
			PlayerPrefs.SetInt(UNLOCKED_SONGS,songToUnlock);
			return true;
		}
		return false;
	}

	public static int GetUnlockedSongs(){
		return PlayerPrefs.GetInt(UNLOCKED_SONGS,1);
	}

	public static void SetCurrentSongTo(int songToSet){
		PlayerPrefs.SetInt(CURRENT_SONG,songToSet);
	}

	public static int GetCurrentSong(){
		return PlayerPrefs.GetInt(CURRENT_SONG,1);
	}
	#endregion


	#region Song_Speed

	public static int GetInitialSpeedForCurrentLevel(){
		int songNo = GetCurrentSong();
		// Songs past 20 share the last of the 20 speeds: song 25 becomes 20 and reads speed[19],
		// which is 68.
		if(songNo > 20) {
            songNo = 20;
        }
        return speed[songNo - 1];
	}
	#endregion

}
