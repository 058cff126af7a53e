/*
 * Fails the round when an untapped black tile, tagged BlackTile, enters this trigger.
 */
using System;
using UnityEngine;

public class LevelFailDetector : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D colliderInfo){

		if(colliderInfo.tag.Equals("BlackTile")) {
			GridManagerScript.instance.BlackTileIsOutOfScreen(colliderInfo.gameObject);
		}
	}
}
