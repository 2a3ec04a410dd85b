using System;
using System.IO;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

[Serializable]
public class SettingsStore{
	public bool NotificationsEnabled = true;
	public bool NotificationVibrationEnabled = true;
	public bool NotificationSoundEnable = true;
	public bool SoundEnabled = true;
	public bool SoundMusicEnabled = true;
	public bool SoundEffectsEnabled = true;
	public bool BatterySaveEnabled = false;
	public float SoundMusicVolume = 1;
	public float SoundEffectsVolume = 1;
	public GameManager.QualityLevels QualityLevel = GameManager.QualityLevels.Mid;
	public GameManager.DifficultyLevels DifficultyLevel = GameManager.DifficultyLevels.Normal;
	public GameManager.ControlModes ControlMethod = GameManager.ControlModes.Buttons;
	public int LevelSelectPageID = 0;
}

[Serializable]
public class PlaneSaveData{
	public bool IsOwned;
	public bool HasCompletedTraining;
	public int DiscountPercentage;
	// Unix seconds (UTC) at which the discount ends.
	public long DiscountEndTimestamp;
	public bool DiscountThisSessionOnly;
}

[Serializable]
public class LevelSaveData{
	public bool HasCompleted;
	public int StarsUnlocked;
	public int TotalAttempts;
	public int TotalFails;
	public int TotalMoneyEarned;
	// Seconds spent in the level.
	public float TotalTimePlayed;
}

/// <summary>
/// Loads and writes the player's data, one JSON file a part under Application.persistentDataPath.
/// A part whose file cannot be read is replaced by fresh data for the session, and its file is
/// never written again in that session.
/// </summary>
public class SaveDataManager : MonoBehaviour {
	public enum SaveDataTypes{
		SavedData_Settings,
		SavedData_Plane,
		SavedData_Level,
		SavedData_Analytics,
		SavedData_Coins
	}

	public static SaveDataManager Instance;

	// Fresh values until Init loads the saved ones, so readers before Init find no nulls.
	public AnalyticsStore PlayerAnalytics = new AnalyticsStore();
	public SettingsStore PlayerSettings = new SettingsStore();
	public List<PlaneSaveData> PlaneInfo = new List<PlaneSaveData>();
	public List<LevelSaveData> LevelInfo = new List<LevelSaveData>();
	public int CoinInfo;

	private bool HasLoaded;

	// Parts whose file could not be read; saving skips them so the old file is kept.
	private List<SaveDataTypes> UnreadableParts = new List<SaveDataTypes>();

	private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions{IncludeFields = true, WriteIndented = true};

	void Awake(){
		Instance = this;
	}

	public void Init(){
		Directory.CreateDirectory(Application.persistentDataPath);
		UnreadableParts.Clear();
		List<SaveDataTypes> FreshParts = new List<SaveDataTypes>();

		PlayerSettings = LoadPart<SettingsStore>(SaveDataTypes.SavedData_Settings, FreshParts) ?? new SettingsStore();
		PlayerAnalytics = LoadPart<AnalyticsStore>(SaveDataTypes.SavedData_Analytics, FreshParts) ?? new AnalyticsStore();
		PlaneInfo = LoadPart<List<PlaneSaveData>>(SaveDataTypes.SavedData_Plane, FreshParts) ?? new List<PlaneSaveData>();
		LevelInfo = LoadPart<List<LevelSaveData>>(SaveDataTypes.SavedData_Level, FreshParts) ?? new List<LevelSaveData>();
		CoinInfo = LoadPart<int?>(SaveDataTypes.SavedData_Coins, FreshParts) ?? 0;

		// One record a plane and a level; a catalogue that grew since the last save gets fresh
		// records at the end.
		while(PlaneInfo.Count < PlaneManager.Instance.Planes.Count){
			PlaneInfo.Add(new PlaneSaveData());
		}
		while(LevelInfo.Count < LevelManager.Instance.Levels.Count){
			LevelInfo.Add(new LevelSaveData());
		}

		HasLoaded = true;

		// Parts met for the first time are written at once so the next start finds them.
		foreach(SaveDataTypes Part in FreshParts){
			SaveSingle(Part);
		}

		if(UnreadableParts.Count > 0){
			GameManager.Instance.DisplayInvalidSaveScreen();
		}
	}

	/// <summary>
	/// Returns null when the part has no file yet (noted in FreshParts) or its file cannot be read
	/// (noted in UnreadableParts).
	/// </summary>
	private T LoadPart<T>(SaveDataTypes Type, List<SaveDataTypes> FreshParts){
		string FilePath = GetFilePath(Type);
		if(!File.Exists(FilePath)){
			FreshParts.Add(Type);
			return default;
		}

		T Loaded = default;
		try{
			Loaded = JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath), JsonOptions);
		}
		catch(Exception LoadException){
			Debug.LogWarning("Save file " + FilePath + " could not be read: " + LoadException.Message);
		}

		if(Loaded == null){
			UnreadableParts.Add(Type);
		}
		return Loaded;
	}

	public string GetFilePath(SaveDataTypes Type){
		string FileName;
		switch(Type){
		case SaveDataTypes.SavedData_Settings: FileName = "settings.json"; break;
		case SaveDataTypes.SavedData_Plane: FileName = "planes.json"; break;
		case SaveDataTypes.SavedData_Level: FileName = "levels.json"; break;
		case SaveDataTypes.SavedData_Analytics: FileName = "analytics.json"; break;
		default: FileName = "coins.json"; break;
		}
		return Path.Combine(Application.persistentDataPath, FileName);
	}

	public void SaveSingle(SaveDataTypes Type){
		// Nothing is written before Init, so the defaults never replace the player's files, nor
		// over a file that could not be read.
		if(!HasLoaded || UnreadableParts.Contains(Type)) return;

		object Data;
		switch(Type){
		case SaveDataTypes.SavedData_Settings: Data = PlayerSettings; break;
		case SaveDataTypes.SavedData_Plane: Data = PlaneInfo; break;
		case SaveDataTypes.SavedData_Level: Data = LevelInfo; break;
		case SaveDataTypes.SavedData_Analytics: Data = PlayerAnalytics; break;
		default: Data = CoinInfo; break;
		}

		File.WriteAllText(GetFilePath(Type), JsonSerializer.Serialize(Data, Data.GetType(), JsonOptions));
	}

	public void SaveData(){
		foreach(SaveDataTypes Type in Enum.GetValues(typeof(SaveDataTypes))){
			SaveSingle(Type);
		}
	}
}
