using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result popup at the end of every round, won or lost.
/// </summary>
public class SongResult : MonoBehaviour {

	public Text resultTextRef;

	public Text scoreTextRef;

	public Text bestScoreTextRef;

	public void SongFail(){
		resultTextRef.text = DataManager.isGameWin ? "Song Completed" : "Song Failed";
		scoreTextRef.text = DataManager.currentScore.ToString();
		bestScoreTextRef.text = DataManager.GetHighScoreForSongNo(DataManager.GetCurrentSong()).ToString();
	}
}
