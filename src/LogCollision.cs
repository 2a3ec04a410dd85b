/*
 * Latches once when a collider on the "Motorcycle" layer enters while FlightManager reports being
 * on the ground. Entries while airborne leave it unlatched.
 */
using UnityEngine;

public class LogCollision : MonoBehaviour
{
	//this is kind of a hack
	private bool HasActivated = false;
	public bool isReverseNo = false;

	void OnTriggerEnter(Collider Obj)
	{
		if(HasActivated)
		{
			return;
		}
		
		if(Obj.gameObject.layer == LayerMask.NameToLayer("Motorcycle"))
		{
			if(FlightManager.Instance.IsOnGround)
			{
				HasActivated = true;
			}
		}
	}
}
