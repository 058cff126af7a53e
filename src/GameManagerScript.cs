/*
 * On Start, registers the singleton and spawns the first level prefab under parentObjectRef. It
 * hands the level to the grid, then lets the level's mode script load its data, and then allows
 * touches. The order matters because the mode's loadInitialData builds rows from tile sizes that
 * the grid reads first.
 */
using UnityEngine;
using System;

public class GameManagerScript : MonoBehaviour
{
	public GameObject[] levelRefs;

	private int modeId = 0;

	public GameObject currentLevelRef;

	public Transform parentObjectRef;

    public static GameManagerScript instance;

	public bool touchAllowed;

    public Sprite[] BgObjects;

    void Start()
    {
        instance = this;
        modeId = DataManager.GetCurrentSong() - 1;
        loadInitialData();

    }



    private void loadInitialData()
    {
		currentLevelRef = (GameObject)Instantiate(levelRefs[0], Vector3.zero, Quaternion.identity);
		currentLevelRef.transform.SetParent (parentObjectRef);
		if(GridManagerScript.instance!= null)
		{
			GridManagerScript.instance.loadInitialData(currentLevelRef, currentLevelRef.GetComponent<ModeParentScript>().resetTiles);
		}

        currentLevelRef.GetComponent<ModeParentScript>().loadInitialData();

        touchAllowed = true;
    }

    public void timeCompleted()
    {
        currentLevelRef.GetComponent<ModeParentScript>().timeCompleted();
    }

	public void setTouchAllowedValue(bool value){
        touchAllowed = value;
	}

	public Sprite getRandomObjectForBg(){
		// Picks uniformly from BgObjects; integer Random.Range excludes the upper bound.
		return BgObjects[ UnityEngine.Random.Range(0, BgObjects.Length)];
	}
}
