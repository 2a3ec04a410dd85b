using UnityEngine;

public class LightHandler : MonoBehaviour
{
	Material LightMaterial;
	Renderer SelfRenderer;
		
	private bool FlashIsActive = false;
	private float FlashCounter = 0.0f;
	private float FlashSpeed = 1.0f;
	
	void Awake()
	{
		SelfRenderer = GetComponent<Renderer>();
		
		if(!SelfRenderer)
		{
			Debug.LogWarning("Failed to find renderer for LightHandler!", this.gameObject);
		}
	}
	
	void Update()
	{
		if(!FlashIsActive)
		{
			return;
		}
		
		// FlashSpeed is the seconds between toggles, so a full on/off cycle takes twice the
		// interval.
		FlashCounter += Time.deltaTime;
		
		if(FlashCounter >= FlashSpeed)
		{
			SelfRenderer.enabled = !SelfRenderer.enabled;
			FlashCounter = 0.0f;
		}
	}
	
	public void SetFlashing(float FlashInterval)
	{
		FlashIsActive = true;
		FlashSpeed = FlashInterval;
	}
	
	public void SetLight(bool State)
	{
		FlashIsActive = false;
		FlashCounter = 0.0f;
		
		if(SelfRenderer != null)
		{
			SelfRenderer.enabled = State;
		}
	}
}
