using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One tile of the grid. A touch goes to the grid as a light or a dark tile's.
/// </summary>
public class RectangleScript : MonoBehaviour, IPointerDownHandler {

	public bool isWhiteTile;

	public bool longPress;

	public bool mediumPress;

	public GridManagerScript gridManagerScriptRef;

	/// <summary>
	/// Only medium and long dark tiles have an inner tile.
	/// </summary>
	public InnerTileScript innerTileRef;

	private int rowNumber;

	public void setRowNumber(int rowId){
		rowNumber = rowId;
	}

	public int getRowNumber(){
		return rowNumber;
	}

	public void SetStartSprite(Color colour){
		if(innerTileRef != null){
			innerTileRef.imgRef.color = colour;
		}
	}

	/// <summary>
	/// Touches count only while GameManagerScript allows them.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData){
		if(!GameManagerScript.instance.touchAllowed){
			return;
		}
		if(isWhiteTile){
			gridManagerScriptRef.whiteTileClicked(gameObject);
			return;
		}
		gridManagerScriptRef.blackTileClicked(gameObject);
		// The grid untags a dark tile once it is played; a medium or long one marks its inner tile.
		if(innerTileRef != null && CompareTag("Untagged")){
			innerTileRef.ChangeColour();
		}
	}
}
