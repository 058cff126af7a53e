/*
 * On Awake, shows the current song's name and best score from DataManager. HidePreGamePlay
 * deactivates the panel when the grid starts moving or the game ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreGamePlay : MonoBehaviour {

	public Text musicTextRef;

	public Text bestScoreTextRef;

    private void Awake()
    {
        musicTextRef.text = DataManager.mySongs[DataManager.GetCurrentSong() - 1].name;
        bestScoreTextRef.text = DataManager.GetHighScoreForSongNo(DataManager.GetCurrentSong()).ToString();
        
	}

	public void HidePreGamePlay(){
		gameObject.SetActive (false);
	}
}
