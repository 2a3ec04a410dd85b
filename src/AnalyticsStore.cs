using System;

/// <summary>
/// The player's lifetime statistics, saved as the analytics part of the save data.
/// </summary>
[Serializable]
public class AnalyticsStore {
	// Seconds of scaled play time.
	public float TotalPlayTime;
	public int TotalLaunches;
	public int TotalCompleted;
	public int TotalFails;
	public int TotalLevelPlays;
	public int TotalMoneyPurchased;
	public int TotalPlanesUnlocked;
	public int TotalRingsCollected;
	public int LastUsedPlaneID;
	// Level ID of the first free flight entered, -1 until one is.
	public int FirstFreeFlight = -1;
	public bool HasSeenIntroFeedbackMessage;
}
