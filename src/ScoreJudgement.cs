using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Judges a flight from what FlightManager saw: the landing, the landing gear, the time used against
/// the level's time and time spent off the map. Each judged point adds one passenger comment
/// and a weighted part of the 0..1 pilot report.
/// </summary>
public class ScoreJudgement : MonoBehaviour
{
	public static ScoreJudgement Instance;

	// The review panel of the pass screen; FlightReview.Instance is only set once that screen has opened
	public FlightReview FlightReviewPanel;

	// One passenger comment a judged point of the last report
	public List<string> PassengerFeedback = new List<string>();

	// How much each judged point counts towards the report, together 1 (7:3:5:2)
	public float LandingWeight = 7f / 17f;
	public float GearWeight = 3f / 17f;
	public float TimeWeight = 5f / 17f;
	public float MapWeight = 2f / 17f;

	// Watched during the flight
	private int Touchdowns;
	private float HardestTouchdown;
	private int GearUpTouchdowns;
	private float TimeOffMap;
	private bool WasOnGround = true;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame || !FlightManager.Instance.IsControllable)
			return;

		// Each touchdown is judged once, on the frame the plane meets the ground
		if (FlightManager.Instance.IsOnGround && !WasOnGround)
		{
			Touchdowns++;
			HardestTouchdown = Mathf.Max(HardestTouchdown, FlightManager.Instance.GroundHitForce);
			if (!FlightManager.Instance.IsLandingGearDown)
				GearUpTouchdowns++;
		}
		WasOnGround = FlightManager.Instance.IsOnGround;

		if (FlightManager.Instance.IsInNoFlyZone)
			TimeOffMap += Time.deltaTime;
	}

	public void ResetAllValues()
	{
		PassengerFeedback.Clear();
		Touchdowns = 0;
		HardestTouchdown = 0f;
		GearUpTouchdowns = 0;
		TimeOffMap = 0f;
		WasOnGround = true;
	}

	public float GeneratePilotReport()
	{
		PassengerFeedback.Clear();
		float Score = 0f;

		Score += JudgeLanding() * LandingWeight;
		Score += JudgeGear() * GearWeight;
		Score += JudgeTime() * TimeWeight;
		Score += JudgeMap() * MapWeight;
		Score = Mathf.Clamp01(Score);

		// The training mission has no review screen, so only levels hand their review over
		FlightReview Review = FlightReviewPanel != null ? FlightReviewPanel : FlightReview.Instance;
		if (Review != null && LevelManager.Instance.ActiveLevelID > 0)
		{
			BetterList<string> Feedback = new BetterList<string>();
			for (int i = 0; i < PassengerFeedback.Count; i++)
			{
				Feedback.Add(PassengerFeedback[i]);
			}
			Review.UpdateValues(Feedback, Score);
		}

		return Score;
	}

	// The hardest touchdown's force against the force that wrecks the plane at this difficulty
	private float JudgeLanding()
	{
		if (!FlightManager.Instance.HasMadeValidLandingTouchDown && !FlightManager.Instance.IsOnGround)
		{
			PassengerFeedback.Add("We finished the trip still up in the air.");
			return .8f;
		}

		// Normal difficulty (75) keeps the plane's limit as set
		float CrashForce = FlightManager.Instance.PlaneSettings.GroundHitForceForGroundCrash * FlightManager.Instance.BreakForceMultiplier / 75f;
		float HitForce = Touchdowns > 0 ? HardestTouchdown : FlightManager.Instance.GroundHitForce;
		float ForceRatio = CrashForce > 0f ? HitForce / CrashForce : 0f;

		if (ForceRatio < .2f)
		{
			PassengerFeedback.Add("What a smooth landing, I barely felt it!");
			return 1f;
		}
		if (ForceRatio < .5f)
		{
			PassengerFeedback.Add("The landing was a little bumpy.");
			return .7f;
		}
		if (ForceRatio < .8f)
		{
			PassengerFeedback.Add("That was a hard landing, my coffee went everywhere!");
			return .4f;
		}
		PassengerFeedback.Add("I thought we were going to crash on landing!");
		return .1f;
	}

	private float JudgeGear()
	{
		if (GearUpTouchdowns > 0)
		{
			PassengerFeedback.Add("We touched down without the landing gear!");
			return 0f;
		}
		PassengerFeedback.Add("The landing gear was down whenever we touched the ground.");
		return 1f;
	}

	// The time used against the level's time; a level without a time limit is never late,
	// nor is a pass that comes from the time running out (the passenger runs of levels 11 and 39)
	private float JudgeTime()
	{
		LevelDataHandler Level = FlightManager.Instance.LoadedLevelPrefab;
		if (Level == null || !Level.IsLevelTimed || Level.TotalLevelTime <= 0f || TimerManager.Instance.TimeRemaining <= 0f)
		{
			PassengerFeedback.Add("No rush on this flight, a relaxing trip.");
			return 1f;
		}

		float TimeUsed = FlightManager.Instance.TotalTimeInLevel / Level.TotalLevelTime;
		if (TimeUsed < .5f)
		{
			PassengerFeedback.Add("We arrived well ahead of schedule!");
			return 1f;
		}
		if (TimeUsed < .75f)
		{
			PassengerFeedback.Add("We arrived right on time.");
			return .8f;
		}
		if (TimeUsed < 1f)
		{
			PassengerFeedback.Add("We only just made it in time!");
			return .5f;
		}
		PassengerFeedback.Add("We arrived late!");
		return .2f;
	}

	// Time off the map against the time that fails the level
	private float JudgeMap()
	{
		if (TimeOffMap <= 0f)
		{
			PassengerFeedback.Add("We never strayed off the map.");
			return 1f;
		}
		PassengerFeedback.Add("We strayed off the map for " + Mathf.CeilToInt(TimeOffMap) + "s, I was worried we were lost!");
		float Limit = FlightManager.Instance.NoFlyZoneTime;
		return Limit > 0f ? Mathf.Clamp01(1f - TimeOffMap / Limit) : 0f;
	}
}
