using UnityEngine;

/// <summary>
/// Each instance shows one digit of the rounded plane speed, chosen by SelfDigit.
/// </summary>
public class DisplaySpeed : MonoBehaviour {
	private UILabel SelfUILabel;

	public SpeedLabelDigit SelfDigit;

	// Use this for initialization
	void Awake () {
		SelfUILabel = GetComponent<UILabel>();
		// The object is removed rather than leaving Update to fail on a missing label.
		if(!SelfUILabel) {
			Debug.LogWarning("Missing UILabel for altitude display!", gameObject);
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		//Delay speed updates until level has officially started
		if(LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame) {
			// Digits keep their last value outside the Ingame state.
			return;
		}

		//Get the rounded off speed in a string for character retrieval
		string PlaneSpeed = Mathf.RoundToInt(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].PlaneSpeed).ToString();

		//Add padding to make the speed add 0s and work from the right side
		PlaneSpeed = (PlaneSpeed.Length < 1 ? "000" : PlaneSpeed.Length < 2 ? "00" : PlaneSpeed.Length < 3 ? "0" : string.Empty)+PlaneSpeed;
		
		//Set the proper digits by the label info selected
		if(PlaneSpeed.Length > (int)SelfDigit) {
			// Speeds are padded to at least three characters, so 7 shows as 0,0,7; four-digit
			// speeds only show their first three digits.
			SelfUILabel.text = PlaneSpeed[(int)SelfDigit].ToString();
		}else{
			SelfUILabel.text = "0";
		}
	}
	
	//All possible options
	public enum SpeedLabelDigit {
		First,
		Second,
		Third
	};
}
