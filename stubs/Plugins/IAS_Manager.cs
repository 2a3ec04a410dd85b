// Stand-in for the in-house cross-promotion ad service (IAS): the service never answers here, so it is
// never ready; LoadingScript stops waiting for it after 3 seconds.
using UnityEngine;

public class IAS_Manager : MonoBehaviour {
	public static IAS_Manager Instance;

	public bool Main_IASReady { get { return false; } }

	void Awake() {
		Instance = this;
	}
}
