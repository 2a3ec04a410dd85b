using UnityEngine;

/// <summary>
/// Scrolls the paper map texture and its contents together while dragged.
/// </summary>
public class DragPaper : MonoBehaviour {
	//Singleton
	public static DragPaper Instance;
	
	//The paper to move
	public UITexture PaperSprite;

	//The contents that move with the paper
	public Transform PaperContents;
	
	//How quickly the background and textures will move
	private float ScrollSpeedMod = 0.005f;
	
	
	
	//Find and make sure all elements are defined
	void Awake () {
		//Make sure the paper background is defined
		if(!PaperSprite) {
			// Only this component is destroyed, and Instance is never set for it.
			Debug.LogWarning("You did not define a paper sprite!", gameObject);
			Destroy(this);
			return;
		}
		
		//The paper background is defined, so build the singleton
		Instance = this;
	}
	
	// Attach to the UIScrollView component on the scroll background. Listens when the scroll view is dragged
	void OnDrag(Vector2 Delta) {
		//Get the current transform of the objects to shift down
		Vector3 CurrentPosition = PaperContents.transform.localPosition;
		
		//Shift the objects down
		CurrentPosition.y += Delta.y * 850 * ScrollSpeedMod;

		//Get the current uv rect of the object to move to emulate the map's movement
		Rect Rectangle = PaperSprite.uvRect;

		//Move the scroll background
		Rectangle.y -= Delta.y * ScrollSpeedMod;

		//Transform the scrolling UV map
		if(Rectangle.y <= 0.0f && Rectangle.y >= -7.3f) {
			//Change the scrolling UV map
			PaperSprite.uvRect = Rectangle;

			//Transform the contents
			PaperContents.transform.localPosition = CurrentPosition;
		}
	}

	//Return the background and contents back to default
	public bool ScrollBackToDefault() {
		//Get the current transform of the objects to shift down
		Vector3 CurrentPosition = PaperContents.transform.localPosition;
		
		//Shift the objects down
		CurrentPosition.y -= 25500 * ScrollSpeedMod;
		
		//Get the current uv rect of the object to move to emulate the map's movement
		Rect Rectangle = PaperSprite.uvRect;
		
		//Move the scroll background
		Rectangle.y += 30 * ScrollSpeedMod;
		
		//Transform the scrolling UV map
		if(Rectangle.y <= 0.0f && Rectangle.y >= -7.3f) {
			//Change the scrolling UV map
			PaperSprite.uvRect = Rectangle;
			
			//Transform the contents
			PaperContents.transform.localPosition = CurrentPosition;

			//This script is busy
			return false;
		}else{
			//Reset the values of the texture and contents
			PaperSprite.uvRect = new Rect(0, 0, 1, 1);
			// Once the UV y leaves the 0 to -7.3 range, texture and contents snap to their
			// defaults and true reports the scroll is finished.
			PaperContents.transform.localPosition = new Vector3(0, 0, 0);

			//We are done!
			return true;
		}
	}
}
