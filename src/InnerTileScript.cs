/*
 * Halves imgRef's opacity on ChangeColour while keeping its RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class InnerTileScript : MonoBehaviour {

	public Image imgRef;
	
	public void ChangeColour(){
        Color newColor = imgRef.color;
        newColor.a = 0.5f;
		imgRef.color = newColor;
	}
}
