using UnityEngine;

/// <summary>
/// The respawn button shown after a crash: tapping it flies the level again (counted as a fail).
/// Sits on the button, which stays in the scene; only its look is shown and hidden.
/// </summary>
public class RespawnButtonManager : MonoBehaviour
{
	public static RespawnButtonManager Instance;

	// The sprite and label of the button
	public GameObject ButtonVisuals;

	public bool IsRespawnButtonActive { get; private set; }

	void Awake()
	{
		Instance = this;
		SetRespawnButtonActive(false);
	}

	public void SetRespawnButtonActive(bool State)
	{
		IsRespawnButtonActive = State;

		if (ButtonVisuals != null)
		{
			ButtonVisuals.SetActive(State);
		}
	}

	void OnClick()
	{
		if (!IsRespawnButtonActive)
		{
			return;
		}

		SetRespawnButtonActive(false);
		LevelManager.Instance.RetryLevel(true);
	}
}
