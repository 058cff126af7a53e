/*
 * Runs the classic mode. Each correct black-tile tap raises the score. Reaching one third and two
 * thirds of the song's note count awards a star and speeds up the grid. The first tap, at the
 * start or after a continue, starts the scroll, and the last note schedules the stop and the win.
 * Stars and best score go to DataManager, which keeps only improvements.
 */
using UnityEngine;

public class ClassicModeScripts : ModeParentScript {

    private bool isFirstTouch;

	private int tapLimit;
	
	int tapCounter;
	
	int tapForStar;

	int collectedStars;

	void Awake(){
		// This is set in Awake, which runs during Instantiate, so GameManagerScript reads false
		// when it passes resetTiles to the grid.
		setNeedToResetValue ();
	}

	public override void SetFirstTouch() {
		isFirstTouch = false;
	}

	public override void loadInitialData(){
		tapLimit = DataManager.mySongs [DataManager.GetCurrentSong () - 1].sound.Length;
		// Example: 30 notes give tapForStar 10, so stars come at taps 10 and 20, and the third
		// comes at tap 30.
		tapForStar = tapLimit / 3;
		tapCounter = 0;

        if (GridManagerScript.instance == null)
        {
            Debug.Log("NULL   GridManager");
        }
		GridManagerScript.instance.createRows (tapLimit, DataManager.mySongs[DataManager.GetCurrentSong()-1].speed, DataManager.mySongs[DataManager.GetCurrentSong()-1].increment);
		TextHandler.instance.setInitialString(tapCounter.ToString());
    }

	private void setNeedToResetValue(){
		resetTiles = false;
	}



	public override void clickedOnBlackTile(){

        
        if (!isFirstTouch)
        {
            GridManagerScript.instance.moveGridDown(15);
            isFirstTouch = true;
        }
		tapCounter++;
		TextHandler.instance.UpdateScoreTo(tapCounter);
		CheckForStar ();
		if (tapCounter == tapLimit)
		{
			collectedStars = 3;
			manageData ();
		}
	}

	public override void ChangeTouchCountTo(int touchCountValue){
		tapCounter = touchCountValue;
	}

	private void CheckForStar(){
		if(tapCounter == tapForStar*2){
			TextHandler.instance.CollectedStar(2);
			// After a continue rewinds the count, reaching a threshold again still shows the star
			// but skips the unlock and the speed increase, which were already applied.
			if(collectedStars == 2){return;}
			collectedStars = 2;

			if(DataManager.SetUnlockedSongsTo(DataManager.GetCurrentSong()+1)){
				GridManagerScript.instance.ShowUnlockedMessage();
			}

			GridManagerScript.instance.IncreaseSpeed();
		}
		else if(tapCounter == tapForStar){
			TextHandler.instance.CollectedStar(1);
			if(collectedStars == 1){return;}
			collectedStars = 1;
			GridManagerScript.instance.IncreaseSpeed();
		}

	}

	private void StopGridMovement(){
		GridManagerScript.instance.StopGridMovement ();
	}

	void manageData(){
        // Both steps are called by name. The grid is asked to stop 0.5 s later, once it has
        // scrolled past the end message, and the win is recorded 4 s later.
        Invoke("StopGridMovement", 0.5f);
		Invoke ("modeCompleted",4f);
	}

	void modeCompleted(){
		Debug.Log ("Setting game win");
		DataManager.isGameWin = true;
		SaveProgress ();
		GridManagerScript.instance.GameOver ();
	}

	public override void SaveProgress(){
		DataManager.currentScore = tapCounter;
		DataManager.SetHighScoreForSongNo(DataManager.GetCurrentSong(),tapCounter);
		DataManager.SetStarsForSongNo(DataManager.GetCurrentSong(),collectedStars);
	}

	public override void stopTimer(){
		TextHandler.instance.gameObject.SetActive (false);
	}
	    

}
