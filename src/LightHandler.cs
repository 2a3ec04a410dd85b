/*
 * Switches a renderer on or off, or makes it blink. SetFlashing starts toggling the renderer in
 * Update, and SetLight stops the blinking and sets the renderer directly.
 */
using UnityEngine;

public class LightHandler : MonoBehaviour
{
	Material LightMaterial;
	Renderer SelfRenderer;
		
	private bool FlashIsActive = false;
	private float FlashCounter = 0.0f;
	private float FlashToggleInterval = 1.0f;
	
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
		
		// FlashToggleInterval is the seconds between toggles, so a full on/off cycle takes twice the
		// interval.
		FlashCounter += Time.deltaTime;
		
		if(FlashCounter >= FlashToggleInterval)
		{
			SelfRenderer.enabled = !SelfRenderer.enabled;
			FlashCounter = 0.0f;
		}
	}
	
	/// <summary>
	/// The counter is not reset, so time already counted carries into the new interval and blinking
	/// starts from the current state.
	/// </summary>
	public void SetFlashing(float FlashInterval)
	{
		FlashIsActive = true;
		FlashToggleInterval = FlashInterval;
	}
	
	/// <summary>
	/// Stops any flashing and clears the counter before setting visibility, so a later SetFlashing
	/// starts a fresh interval.
	/// </summary>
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
