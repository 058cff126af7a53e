using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BackgroundHandler : MonoBehaviour {

	public SpriteRenderer bgSprite;

	public List <Color> colours;

	int index;

	Color colourToSet;

	void Awake(){

		StartCoroutine (ChangeColour ());

	}

	/// <summary>
	/// Waits two seconds, picks a random colour and hands off to the tint loop. The two coroutines
	/// call each other, so the cycle never ends.
	/// </summary>
	IEnumerator ChangeColour(){

		yield return new WaitForSeconds(2f);
		colourToSet = colours[UnityEngine.Random.Range(0,colours.Count)];
		StartCoroutine (ChangeTintToNewColour(

			));
	}

	IEnumerator ChangeTintToNewColour(){

		// Lerp stalls a step or two short of the target in floats, so the loop ends when the colour
		// is within Unity's tolerance of it.
		while(bgSprite.color != colourToSet){

			yield return new WaitForSeconds(0.5f);
			// The lerp factor follows PingPong between 0 and 0.2, so each half-second step moves
			// at most a fifth of the way.
			bgSprite.color = Color.Lerp(bgSprite.color,colourToSet,Mathf.PingPong(Time.time,0.2f));

		}

		StartCoroutine (ChangeColour ());
	}
}
