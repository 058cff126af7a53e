using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score on screen and the three stars of the round.
/// </summary>
public class TextHandler : MonoBehaviour {

	public static TextHandler instance;

	public Text scoreTextRef;

	/// <summary>
	/// Star n is lit by showing starRefs[n - 1].
	/// </summary>
	public GameObject[] starRefs;

	void Awake(){
		instance = this;
	}

	public void setInitialString(string initialString){
		scoreTextRef.text = initialString;
	}

	public void UpdateScoreTo(int score){
		scoreTextRef.text = score.ToString();
	}

	public void CollectedStar(int starNo){
		starRefs[starNo - 1].SetActive(true);
	}
}
