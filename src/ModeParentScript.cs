/*
 * Base for level modes. It provides empty virtual hooks that the grid and game manager call on the
 * level object, so a mode overrides only what it needs. resetTiles defaults to true and is passed
 * to the grid.
 */
using UnityEngine;

public class ModeParentScript : MonoBehaviour {

	public bool resetTiles = true;

    void Awake()
    {
		
    }

    // Use this for initialization
    void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}

	public virtual void clickedOnBlackTile(){
	}

	public virtual void loadInitialData(){
	}

	public virtual void timeCompleted(){
	}

	public virtual void stopTimer(){
	}

	public virtual void stopMovingGridDown(){
	}

	public virtual void SaveProgress(){
	}

	public virtual void ChangeTouchCountTo(int touchCountValue) {
        
    }

    public virtual void SetFirstTouch ()
    {
    }

    
}
