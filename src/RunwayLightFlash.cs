using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lights along a runway, listed from the forward end to the backward end. A runway in use runs
/// its lights in sequence toward the way planes take off and land on it.
/// </summary>
public class RunwayLightFlash : MonoBehaviour
{
	public enum RunwayModes
	{
		Normal,
		Forward,
		Reverse,
		Off
	}

	public List<LightHandler> Lights = new List<LightHandler>();

	// Seconds between two lights of the sequence
	public float FlashInterval = 0.5f;

	public RunwayModes RunwayMode { get; private set; }
	public Color LightColor { get; private set; }

	private float SequenceTime;
	private int SequenceStep = -1;
	private int LitLight = -1;

	public void SetColor(Color NewColor)
	{
		LightColor = NewColor;

		foreach (LightHandler Light in Lights)
		{
			Renderer LightRenderer = Light.GetComponent<Renderer>();
			if ((LightRenderer != null) && (LightRenderer.material != null))
			{
				LightRenderer.material.color = NewColor;
			}
		}
	}

	public void SetRunwayMode(RunwayModes Mode)
	{
		RunwayMode = Mode;
		SequenceTime = 0.0f;
		SequenceStep = -1;
		LitLight = -1;

		for (int i = 0; i < Lights.Count; i++)
		{
			switch (Mode)
			{
				case RunwayModes.Off:
					Lights[i].SetLight(false);
					break;
				case RunwayModes.Normal:
					// Every light blinks together
					Lights[i].SetLight(true);
					Lights[i].SetFlashing(FlashInterval);
					break;
				default:
					// The sequence below lights one at a time
					Lights[i].SetLight(false);
					break;
			}
		}
	}

	// Lights that only woke with their runway missed the mode set before it: set them now
	void Start()
	{
		SetRunwayMode(RunwayMode);
	}

	void Update()
	{
		if (((RunwayMode != RunwayModes.Forward) && (RunwayMode != RunwayModes.Reverse)) || (Lights.Count == 0))
		{
			return;
		}

		SequenceTime += Time.deltaTime;
		if (SequenceTime < FlashInterval)
		{
			return;
		}
		SequenceTime = 0.0f;

		// Move the lit light one step along the runway
		if ((LitLight >= 0) && (LitLight < Lights.Count))
		{
			Lights[LitLight].SetLight(false);
		}
		SequenceStep = (SequenceStep + 1) % Lights.Count;
		LitLight = (RunwayMode == RunwayModes.Reverse) ? Lights.Count - 1 - SequenceStep : SequenceStep;
		Lights[LitLight].SetLight(true);
	}
}
