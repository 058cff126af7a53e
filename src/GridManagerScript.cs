/*
 * Builds and scrolls the tile grid and decides pass or fail for each tap. loadInitialData must run
 * first to read tile size and starting positions from the white prefab. createRows then spawns one
 * row per note, each with a single black tile carrying the note's clip. moveGridContinuously
 * lowers targetPosition by the current speed while Update eases the RectTransform toward it, and
 * nextTouchRowId is the only row whose taps count. A wrong tap, or a black tile reaching the fail
 * trigger, freezes play, saves through the mode script and shows the result popup two seconds
 * later. ContinueGame rewinds ten rows and resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class GridManagerScript : MonoBehaviour {

    private GameObject[] tempRowList;

	public PreGamePlay preGamePlayRef;

    public static GridManagerScript instance;

	public Sprite StartSpriteRef;

	public GameObject whiteTilePrefeb;
	private GameObject tGameObject_;

	public GameObject blackTilePrefeb;

	public GameObject whiteTileMediumPrefab;

	public GameObject blackTileMediumPrefab;

	public GameObject whiteTileLongPrefab;

	public GameObject blackTileLongPrefab;

	public GameObject songCompletePopup;

	public GameObject linesParentRef;

	/// <summary>
	/// One array per created row, in creation order, each holding the row's tiles by column. An
	/// empty list means the next row is the first.
	/// </summary>
	public List<GameObject[]> gridList;

	private GameObject levelRef;

	public bool gameEndOnWhiteTileClicked;

	//La variable initial position determines the starting position of all the boxes
	

	private Vector3 initialPosition;
    private Vector3 tempPosition;
	/// <summary>
	/// The anchored position that Update eases toward. moveGridContinuously lowers its y each tick,
	/// and RearrangeTiles sets it to bring a row back into place.
	/// </summary>
	private Vector3 targetPosition;
    
	//height of each box
	
	private float heightUnit;
    private float WidthUnit;
    /// <summary>
    /// Y of the latest row, plus extra height after medium and long rows; the next row goes one
    /// heightUnit above it.
    /// </summary>
    private float lastY;
	
	public int noOfSquaresInRow;

    /// <summary>
    /// Divides the easing fraction in Update, so larger values cover less of the gap each frame.
    /// </summary>
    private float step = 0.2f;

    /// <summary>
    /// Row number for the next created row; createRows never resets it, so further calls continue
    /// the numbering.
    /// </summary>
    public int currentRowId;

	private bool lerpPosition = false;

    /// <summary>
    /// Set on the first failure so later taps and fail triggers are ignored; cleared when
    /// LerpToNewPosition finishes after a continue.
    /// </summary>
    private bool isGameOver = false;

	public AudioSource ErrorSoundRef;

	public Color startSpriteColor;

    private bool needToResetRows = true;

	public bool isTilesCounterRunning;

	public Animator unlockedAnimatorRef;

    /// <summary>
    /// The row number whose taps count. blackTileClicked advances it and ContinueGame rewinds it.
    /// </summary>
    public int nextTouchRowId;

    /// <summary>
    /// Black-tile column of the previous row, written by createRows and read by GetRandomIndex.
    /// </summary>
    private int prevIndex = 0;

	public RectTransform EndMessageRectRef;

    int counter = 0;

    MyClass currentSongDetails;

    /// <summary>
    /// Only y is used: it is how far targetPosition drops per tick of moveGridContinuously, so it
    /// acts as the scroll speed.
    /// </summary>
    Vector3 positionToMove;

    GameObject touchedWhiteObject;

    int incrementValue = 1;

    RectTransform gridManagerRectRef;

    GameObject blankGameObject;

    /// <summary>
    /// Registers the singleton that the mode and fail scripts reach the grid through.
    /// </summary>
    void Start () {

        instance = this;
        gridManagerRectRef = gameObject.GetComponent<RectTransform>();
        positionToMove = Vector3.zero;
	}

    public float GetSpeed()
    {
        return positionToMove.y;
    }
	
	void Update () {

		if (lerpPosition) {
            // The fraction is heightUnit / (step × gap). For example, with step 1, heightUnit 100,
            // grid y 0 and target -200, t is 0.5 and the grid moves to -100. A gap of 50 gives t
            // 2, which Lerp clamps to 1, so the grid snaps. A target above the grid gives a
            // negative t, which clamps to 0.
            tempPosition = Vector3.Lerp(gridManagerRectRef.anchoredPosition, targetPosition, 1 / (step * ((gridManagerRectRef.anchoredPosition.y) - targetPosition.y) / heightUnit));


            gameObject.GetComponent<RectTransform>().anchoredPosition = tempPosition;

			if(gridManagerRectRef.anchoredPosition3D==targetPosition){
                gridManagerRectRef.anchoredPosition = targetPosition;
			}

        }
	}

	/// <summary>
	/// Must run before createRows. heightUnit, WidthUnit, initialPosition and lastY all come from
	/// the white prefab's RectTransform. targetPosition starts at the grid's current position, so
	/// Update has nothing to move before play.
	/// </summary>
	public void loadInitialData(GameObject levelRef, bool needToReset)
    {
        this.levelRef = levelRef;
        needToResetRows =  needToReset;

        heightUnit = whiteTilePrefeb.GetComponent<RectTransform>().rect.height;
        WidthUnit = whiteTilePrefeb.GetComponent<RectTransform>().rect.width;
        initialPosition = whiteTilePrefeb.GetComponent<RectTransform>().anchoredPosition;
        targetPosition = transform.GetComponent<RectTransform>().anchoredPosition;
        gridList = new List<GameObject[]>();

		
		// Four columns; GetRandomIndex and the row loop in createRows both use this count.
		noOfSquaresInRow = 4;

        tempRowList = new GameObject[noOfSquaresInRow];

        lastY = whiteTilePrefeb.GetComponent<RectTransform>().anchoredPosition.y;
	}

    /// <summary>
    /// The first row may use any column. Later rows avoid repeating the previous column by shifting
    /// left, or right from column 0. For example, previous 2 and draw 2 give 1; previous 0 and draw
    /// 0 give 1.
    /// </summary>
    private int GetRandomIndex()
    {
        if(gridList.Count == 0)
        {
            return UnityEngine.Random.Range(0, noOfSquaresInRow);

        }
        int index = UnityEngine.Random.Range(0, noOfSquaresInRow);
        if (index == prevIndex)
        {
            if (prevIndex > 0)
            {
                index = prevIndex - 1;
            }
            else if(prevIndex < noOfSquaresInRow -1)
            {
                index = prevIndex + 1;
            }
        }
        return index;
    }

    /// <summary>
    /// Expects at least noOfRows entries in the current song's sound list, each a clip name
    /// followed by comma-separated flags. ",l" makes the row long and ",m" makes it medium, with
    /// long checked first. Sets the starting speed and the per-star increment, and returns noOfRows
    /// unchanged.
    /// </summary>
    public int createRows(int noOfRows, int _startSpeed, int _incrementValue)
    {
        positionToMove.y = _startSpeed;
        incrementValue = _incrementValue;
        string clipName, noteString;
        string[] splittedStrings;
        bool isLongTile = false;
        bool isMediumTile = false;
        currentSongDetails = DataManager.mySongs[DataManager.GetCurrentSong() - 1];
        int comparingIndex = 0;
      
		for(int i=0;i<noOfRows;i++)
        {
			
            isLongTile = isMediumTile = false;
            comparingIndex = GetRandomIndex();
            prevIndex = comparingIndex;
            // A fresh array per row is needed because gridList keeps a reference to each one.
            tempRowList = new GameObject[noOfSquaresInRow];
            for (int j=0;j<noOfSquaresInRow;j++)
            {
                noteString = currentSongDetails.sound[i];
                splittedStrings = noteString.Split(',');
                clipName = splittedStrings[0];
                // The same note string is tested for every column, so the whole row shares one
                // height.
                if (noteString.Contains(",l"))
                {
                    isLongTile = true;
                }
                else if (noteString.Contains(",m"))
                {
                    isMediumTile = true;
                }

                GameObject tempBox;
                if (j == comparingIndex)
                {
                    if (isLongTile)
                    {
                        tempBox = (GameObject)Instantiate(blackTileLongPrefab, Vector3.zero, Quaternion.identity);
                        tempBox.GetComponent<RectangleScript>().longPress = true;
                    }
                    else if(isMediumTile)
                    {
                        tempBox = (GameObject)Instantiate(blackTileMediumPrefab, Vector3.zero, Quaternion.identity);
                        tempBox.GetComponent<RectangleScript>().mediumPress = true;
                    }
                    else
                    {
                        tempBox = (GameObject)Instantiate(blackTilePrefeb, Vector3.zero, Quaternion.identity);
                    }

                    tempBox.transform.SetParent(transform);
					// Only the very first row's black tile gets the start sprite, a white colour
					// and startSpriteColor.
					if(gridList.Count == 0) {
						tempBox.GetComponent<Image>().sprite = StartSpriteRef;
						tempBox.GetComponent<Image>().color = Color.white;
						tempBox.GetComponent<RectangleScript>().SetStartSprite(startSpriteColor);
					}

					// The clip is loaded from Resources under Sound/, named by the text before the
					// first comma; only black tiles get a clip.
					tempBox.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sound/"+ clipName);
					tempBox.GetComponent<RectangleScript>().gridManagerScriptRef = this;
                }
                else
                {
                    if (isLongTile)
                    {
                        tempBox = (GameObject)Instantiate(whiteTileLongPrefab, Vector3.zero, Quaternion.identity);
                    }
                    else if (isMediumTile)
                    {
                        tempBox = (GameObject)Instantiate(whiteTileMediumPrefab, Vector3.zero, Quaternion.identity);
                        
                    }
                    else
                    {
                        tempBox = (GameObject)Instantiate(whiteTilePrefeb, Vector3.zero, Quaternion.identity);
                       
                    }
                    tempBox.transform.SetParent(transform);
					counter++;
					tempBox.GetComponent<RectangleScript>().gridManagerScriptRef = this;
					tempBox.GetComponent<RectangleScript>().isWhiteTile = true;

                }
                tempBox.GetComponent<RectangleScript>().setRowNumber(currentRowId);
                // All tiles in a row share y = lastY + heightUnit and step right by WidthUnit per
                // column. For example, heightUnit 100 and lastY 0 put the row at 100.
                tempBox.GetComponent<RectTransform>().anchoredPosition = new Vector3(initialPosition.x + j * WidthUnit, lastY + heightUnit, -1);
				tempBox.transform.name = string.Empty+currentRowId;
                tempRowList[j] = tempBox;
                // Tiles take the end message's scale so both match on screen.
                tempBox.GetComponent<RectTransform>().localScale = EndMessageRectRef.localScale;
                
            }
            gridList.Add(tempRowList);
            currentRowId++;
            // Example: with heightUnit 100, a long row placed at 100 leaves lastY at 300, so the
            // next row lands at 400.
            lastY = gridList[gridList.Count - 1][0].GetComponent<RectTransform>().anchoredPosition.y;
            
            if (isMediumTile)
            {
                lastY += heightUnit;
            }else if (isLongTile)
            {
                lastY += heightUnit * 2;
            }

            // Runs after every row, so the final call leaves the end message two heightUnits above
            // the last lastY.
            PlaceEndMessage();

        }
        
        return noOfRows;
    }

	public void PlaceEndMessage(){
		EndMessageRectRef.anchoredPosition3D = new Vector3(0,(lastY + heightUnit*2),-1);
	}
    

	/// <summary>
	/// Only a white tile in the row expected next ends the game; white tiles in other rows are
	/// ignored.
	/// </summary>
	public void whiteTileClicked(GameObject touchedObject){
        
        if (isGameOver)
        {
            return;
        }
        if (touchedObject.GetComponent<RectangleScript>().getRowNumber() == nextTouchRowId)
        {
            
            gameEndOnWhiteTileClicked = true;
            ErrorSoundRef.Play();
            // Clearing lerpPosition stops Update's easing and also ends the loop in
            // moveGridContinuously.
            targetPosition = tempPosition = transform.position;
            lerpPosition = false;
            isGameOver = true;
            touchedWhiteObject = touchedObject;
            touchedObject.GetComponent<Animator>().SetBool("PlayBlinkTransition", true);
            levelRef.GetComponent<ModeParentScript>().stopTimer();
            levelRef.GetComponent<ModeParentScript>().SaveProgress();
            GameManagerScript.instance.setTouchAllowedValue(false);
            moveGridUpOnLevelFail(touchedObject);
           

			DataManager.isGameWin = false;
			// GameOver is invoked by name two seconds later, leaving time for the blink and moveUp
			// to play.
			Invoke ("GameOver",2f);
		}
	}

	/// <summary>
	/// A tap on the expected row's black tile plays its note, advances nextTouchRowId and tells the
	/// mode script, then fades the tile to half alpha. Taps on other rows still reach
	/// bringNextTileUp.
	/// </summary>
	public void blackTileClicked(GameObject touchedObject){
        if (isGameOver)
        {
            return;
        }
        if (touchedObject.GetComponent<RectangleScript>().getRowNumber() == nextTouchRowId)
        {

            touchedObject.GetComponent<AudioSource>().Play();
            nextTouchRowId++;
            levelRef.GetComponent<ModeParentScript>().clickedOnBlackTile();
            changeSpriteColor(touchedObject);
            // Untagging keeps LevelFailDetector from failing the round when this tile later leaves
            // the screen, and keeps bringNextTileUp from selecting it.
            touchedObject.tag = "Untagged";
        }
        bringNextTileUp();
	}

    /// <summary>
    /// Scans every child and sets z to -5 on the BlackTile-tagged tile of row nextTouchRowId.
    /// </summary>
    private void bringNextTileUp()
    {
        foreach (Transform item in transform)
        {
            if (item.CompareTag("BlackTile"))
            {
                if (item.gameObject.GetComponent<RectangleScript>().getRowNumber() == nextTouchRowId)
                {
                    item.position = new Vector3(item.position.x, item.position.y, -5);
                }
            }
        }
    }

    private void changeSpriteColor(GameObject touchedObject)
    {
        Color newColor = touchedObject.GetComponent<Image>().color;
        newColor.a = 0.5f;
        touchedObject.GetComponent<Image>().color = newColor;
    }

    /// <summary>
    /// Each call starts another moveGridContinuously loop, so targetPosition falls faster while two
    /// run. ClassicModeScripts calls it once per first touch.
    /// </summary>
    public void moveGridDown(float newStep = 15){
        preGamePlayRef.HidePreGamePlay();
        lerpPosition = true;
        step = 1f;
        StartCoroutine(moveGridContinuously());
    }

    IEnumerator moveGridContinuously()
    {
        while (lerpPosition)
        {
            yield return new WaitForSeconds(0.01f);
            step = 1f;
            // With speed 12 the target drops 12 units per tick; an IncreaseSpeed with increment 3
            // makes it 15.
            targetPosition -= positionToMove;
        }
    }

    public void IncreaseSpeed()
    {
        positionToMove.y += incrementValue;
    }

    public void StopGridMovement()
    {
        StartCoroutine(CheckToStopGridMovement());
    }

    IEnumerator CheckToStopGridMovement()
    {
        // Polls every 0.1 s. For example, with the end message at y 3000, it waits until the
        // grid's y is at or below -3000.
        while (gridManagerRectRef.anchoredPosition.y > (EndMessageRectRef.anchoredPosition3D.y * -1f))
        {
            yield return new WaitForSeconds(0.1f);
        }
        lerpPosition = false;
    }
    
	/// <summary>
	/// stopMovingGridDown is empty on the base class unless a mode overrides it.
	/// </summary>
	public void moveGridUpOnLevelFail(GameObject touchedObject){
        
        lerpPosition = false;

		GameManagerScript.instance.setTouchAllowedValue(false);

		levelRef.GetComponent<ModeParentScript>().stopMovingGridDown();
        // Only a tile below world y 0 triggers the upward scroll.
        if (touchedObject.transform.position.y < 0)
            StartCoroutine(moveUp(touchedObject));
	}

	public void BlackTileIsOutOfScreen(GameObject objectOutOfScreen){
        if (isGameOver)
        {
            return;
        }
        isGameOver = true;
        // The animator is re-enabled because RearrangeTiles and ContinueGame switch tile animators
        // off.
        objectOutOfScreen.GetComponent<Animator>().enabled = true;
		objectOutOfScreen.GetComponent<Animator>().SetBool("PlayBlinkTransition", true);
		levelRef.GetComponent<ModeParentScript>().stopTimer();
		GameManagerScript.instance.setTouchAllowedValue(false);
		moveGridUpOnLevelFail (objectOutOfScreen);
		DataManager.isGameWin = false;
		levelRef.GetComponent<ModeParentScript> ().SaveProgress ();
		Invoke ("GameOver", 2f);
	}

	/// <summary>
	/// Raises the grid 20 units per step until the tile reaches world y 200. A tile at -50 takes 13
	/// steps, ending at 210.
	/// </summary>
	IEnumerator moveUp(GameObject touchedObject){
		yield return new WaitForSeconds(0.001f);
		transform.position += new Vector3(0,20,0);
		if(touchedObject.transform.position.y<200) {
			StartCoroutine(moveUp(touchedObject));
		}
	}

    public void ShowUnlockedMessage()
    {
        unlockedAnimatorRef.gameObject.SetActive(true);
    }

    /// <summary>
    /// Both win and loss arrive here, with the outcome already in DataManager.isGameWin.
    /// StopAllCoroutines halts moveUp and any scrolling loops.
    /// </summary>
    public void GameOver()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
        linesParentRef.SetActive(false);
        preGamePlayRef.HidePreGamePlay();
        songCompletePopup.SetActive(true);
        songCompletePopup.GetComponent<SongResult>().SongFail();
    }

    public void ContinueGame()
    {
        songCompletePopup.SetActive(false);
        gameObject.SetActive(true);

        int lastRowId = nextTouchRowId;
        
        // Play rewinds ten rows and never goes below zero. For example, a failure at row 23
        // resumes from row 13 and restores rows 13 to 23, while a failure at row 4 resumes from 0.
        nextTouchRowId -= 10;

        if (nextTouchRowId < 0)
        {
            nextTouchRowId = 0;
        }

        // Only whiteTileClicked sets this; the tapped white tile is made fully transparent and its
        // blink stopped.
        if (touchedWhiteObject != null)
        {
            touchedWhiteObject.GetComponent<Animator>().SetBool("PlayBlinkTransition", false);
            touchedWhiteObject.GetComponent<Animator>().enabled = false;
            Color newColor = touchedWhiteObject.GetComponent<Image>().color;
            newColor.a = 0f;
            touchedWhiteObject.GetComponent<Image>().color = newColor;

        }

        RearrangeTiles(lastRowId);


        // The score restarts from the rewound row number.
        levelRef.GetComponent<ModeParentScript>().ChangeTouchCountTo(nextTouchRowId);
    }

    /// <summary>
    /// For each row from TargetRowId down to nextTouchRowId, scans every child tagged Untagged or
    /// BlackTile and restores it as an untapped, opaque BlackTile at z 0.
    /// </summary>
    private void RearrangeTiles(int TargetRowId)
    {
        for (int i = TargetRowId;i>= nextTouchRowId;i--)
        {
            foreach (Transform tile in transform)
            {
                if (tile.tag.Equals("Untagged") || tile.tag.Equals("BlackTile"))
                {
                    if (tile.gameObject.GetComponent<RectangleScript>().getRowNumber() == i)
                    {

                        tile.position = new Vector3(tile.position.x, tile.position.y, 0);

                        tile.tag = "BlackTile";
                        tile.gameObject.GetComponent<Animator>().SetBool("PlayBlinkTransition", false);
                        tile.gameObject.GetComponent<Animator>().enabled = false;
                        Color newColor = tile.gameObject.GetComponent<Image>().color;
                        newColor.a = 1;
                        tile.gameObject.GetComponent<Image>().color = newColor;

                        //Check for medium and long and start the Sprite.
                        if (tile.GetComponent<RectangleScript>().mediumPress || tile.GetComponent<RectangleScript>().longPress)
                        {
                            // Row 0 uses startSpriteColor for its start sprite; other rows reuse
                            // the restored opaque colour.
                            if (i == 0)
                            {
                                newColor = startSpriteColor;
                            }

                            tile.GetComponent<RectangleScript>().SetStartSprite(newColor);
                        }
                        

                        // Example: a row tile at anchored y 1300 sets the target y to -1300,
                        // scrolling that row back to the grid's origin.
                        if (i == nextTouchRowId)
                        {
                            targetPosition.y = -1 * tile.GetComponent<RectTransform>().anchoredPosition.y;
                        }
                    }
                }
            }
        }
        targetPosition.x = 0;
        StartCoroutine(LerpToNewPosition());
    }

    IEnumerator LerpToNewPosition()
    {
        
        // Moves half the remaining distance each frame and stops once the truncated y values
        // match. For example, from 0 toward -1300 it goes to -650, then -975, and so on, before
        // snapping.
        while((int)gridManagerRectRef.anchoredPosition.y !=(int)targetPosition.y)
        {
            yield return new WaitForSeconds(0f);
            gridManagerRectRef.anchoredPosition = Vector2.Lerp(gridManagerRectRef.anchoredPosition3D, targetPosition, 0.5f);
        }
        gridManagerRectRef.anchoredPosition = targetPosition;
        bringNextTileUp();
        isGameOver = false;
        // lerpPosition is still false here, so the next correct black tap must call moveGridDown
        // again to restart scrolling.
        levelRef.GetComponent<ModeParentScript>().SetFirstTouch();
        
        linesParentRef.SetActive(true);
        TextHandler.instance.gameObject.SetActive(true);
        TextHandler.instance.UpdateScoreTo(nextTouchRowId);
        GameManagerScript.instance.setTouchAllowedValue(true);
    }
}
