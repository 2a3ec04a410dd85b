using UnityEngine;

/// <summary>
/// Slowly scrolls the plane list back and forth while idle, until the player touches it. Sits on
/// the object that scrolls; the list items are the children of ItemContainer.
/// </summary>
public class AutoScrollUntilTouched : MonoBehaviour {
	// Holds the list items
	public Transform ItemContainer;

	// Units a second
	public float ScrollSpeed = 40f;

	public bool IsScrolling { get; private set; }

	// 1 scrolls towards the end of the list, -1 back to its start
	private int Direction = 1;

	// Where the list starts, with its first item in the middle
	private Vector3 HomePosition;

	void Awake() {
		HomePosition = transform.localPosition;
	} // End of Awake()

	// Stops the idle scrolling
	public void Touched() {
		IsScrolling = false;
	} // End of Touched()

	// Starts the idle scrolling
	public void Activate() {
		IsScrolling = true;
	} // End of Activate()

	void Update() {
		if(!IsScrolling) {
			return;
		}

		// The span of the active items
		float FirstItemX = float.MaxValue, LastItemX = float.MinValue;
		for(int ItemID = 0; ItemID < ItemContainer.childCount; ItemID++) {
			Transform Item = ItemContainer.GetChild(ItemID);
			if(!Item.gameObject.activeSelf) {
				continue;
			}
			FirstItemX = Mathf.Min(FirstItemX, Item.localPosition.x);
			LastItemX = Mathf.Max(LastItemX, Item.localPosition.x);
		}
		if(FirstItemX > LastItemX) {
			return;
		}

		// Scroll until the first or the last item is in the middle, then turn back
		float MinX = HomePosition.x - ItemContainer.localPosition.x - LastItemX;
		float MaxX = HomePosition.x - ItemContainer.localPosition.x - FirstItemX;
		Vector3 Position = transform.localPosition;
		Position.x -= Direction * ScrollSpeed * Time.deltaTime;
		if(Position.x <= MinX) {
			Position.x = MinX;
			Direction = -1;
		} else if(Position.x >= MaxX) {
			Position.x = MaxX;
			Direction = 1;
		}
		transform.localPosition = Position;
	} // End of Update()

	// Sent by the GUI when the list is pressed
	void OnPress(bool Pressed) {
		if(Pressed) {
			Touched();
		}
	} // End of OnPress()
}
