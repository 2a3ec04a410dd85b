using UnityEngine;

/// <summary>
/// The level timer: counts TimeRemaining down in real seconds while running and the plane is flown
/// (not while paused, and double speed doesn't count twice), shows it on its label as minutes and
/// seconds, and tells LevelManager once when it runs out.
/// </summary>
public class TimerManager : MonoBehaviour
{
	public static TimerManager Instance;

	public UILabel TimerLabel;

	public float TimeRemaining { get; set; }
	public bool IsTimerRunning { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void SetTimerRunning(bool State)
	{
		IsTimerRunning = State;
		UpdateLabel();
	}

	public void AddTime(float Seconds, bool DontLog = false)
	{
		TimeRemaining += Seconds;

		if (!DontLog)
		{
			MessageLogManager.Instance.AddMessage("+" + Mathf.RoundToInt(Seconds) + " seconds added to the timer!", MessageLogManager.MessageType.Success, true);
		}
		UpdateLabel();
	}

	void Update()
	{
		if (!IsTimerRunning || (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame) || !FlightManager.Instance.IsControllable || (Time.timeScale <= 0.0f))
		{
			return;
		}

		TimeRemaining = Mathf.Max(TimeRemaining - Time.unscaledDeltaTime, 0.0f);
		UpdateLabel();

		if (TimeRemaining <= 0.0f)
		{
			IsTimerRunning = false;
			LevelManager.Instance.OutOfTime();
		}
	}

	void UpdateLabel()
	{
		if (TimerLabel == null)
		{
			return;
		}

		// Untimed levels show no clock
		if (!IsTimerRunning && (TimeRemaining > 0.0f))
		{
			TimerLabel.text = string.Empty;
			return;
		}

		int Seconds = Mathf.CeilToInt(TimeRemaining);
		TimerLabel.text = (Seconds / 60) + ":" + (Seconds % 60).ToString("00");
	}
}
