/*
 * On Start, instantiates songsRef[songId] at the world origin and keeps it in currentLevelRef.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {



	public List <GameObject> songsRef;

	private GameObject currentLevelRef;

	private int songId;

	void Start () {
		currentLevelRef = (GameObject)Instantiate (songsRef [songId],Vector3.zero,Quaternion.identity);

	}
}
