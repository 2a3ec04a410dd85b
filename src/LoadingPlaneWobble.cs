/*
 * Makes an object jitter around the rotation and position it had on Awake, easing each frame
 * toward a new random offset of up to 0.2 on each axis.
 */
using UnityEngine;

public class LoadingPlaneWobble : MonoBehaviour
{
	private Vector3 InitialRotation;
	private Vector3 InitialPosition;
	private float WobbleAmount = 0.2f;

	void Awake ()
	{
		InitialRotation = transform.localEulerAngles;
		InitialPosition = transform.localPosition;
	}
	
	void Update ()
	{
		// At 60 fps the rotation moves about 10/60, or about 0.17, of the way to each new target,
		// and the position about half as far, so the motion stays smooth.
		transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(InitialRotation +
		                                          new Vector3(Random.Range(-WobbleAmount, WobbleAmount), Random.Range(-WobbleAmount, WobbleAmount), Random.Range(-WobbleAmount, WobbleAmount))), Time.deltaTime * 10.0f);

		transform.localPosition = Vector3.Lerp(transform.localPosition, InitialPosition +
		                                          new Vector3(Random.Range(-WobbleAmount, WobbleAmount), Random.Range(-WobbleAmount, WobbleAmount), Random.Range(-WobbleAmount, WobbleAmount)), Time.deltaTime * 5.0f);
	}
}
