// Stand-in for the ProFlares lens-flare renderer: nothing is drawn; refresh requests are counted.
using UnityEngine;

public class ProFlareBatch : MonoBehaviour {
	public int ForceRefreshCount;

	public void ForceRefresh(bool Force) {
		ForceRefreshCount++;
	}
}
