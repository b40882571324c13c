using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Saved progress and records. Stages are 1 to 5, levels 1 to 8 within a stage.
/// </summary>
public static class PlayerPrefsManager {
	
	// The score board has five rows.
	public const int NUM_OF_STAGE_RECORDS = 5;
	
	public static float getAccelerometerSensitivity() {
		return PlayerPrefs.GetFloat("accelerometerSensitivity", 1);
	}
	
	public static bool fullVersionIsUnlocked() {
		return PlayerPrefs.GetInt("fullVersionUnlocked") == 1;
	}
	
	public static void saveFullVersionUnlocked(bool unlocked) {
		PlayerPrefs.SetInt("fullVersionUnlocked", unlocked ? 1 : 0);
	}
	
	// Keeps the time as the level's time in the stage's current run, and as its record when faster
	public static void saveRecordOfLevel(int stage, int level, float time) {
		PlayerPrefs.SetFloat(string.Format("time_{0}_{1}", stage, level), time);
		
		float record = getRecordOfLevel(stage, level);
		if (record == 0 || time < record) {
			PlayerPrefs.SetFloat(string.Format("record_{0}_{1}", stage, level), time);
		}
	}
	
	public static float getRecordOfLevel(int stage, int level) {
		return PlayerPrefs.GetFloat(string.Format("record_{0}_{1}", stage, level));
	}
	
	public static void resetTotalTimeOfStage(int stage) {
		PlayerPrefs.SetFloat("totalTime_" + stage, 0);
	}
	
	public static void addTimeToTotalTimeOfStage(int stage, float time) {
		PlayerPrefs.SetFloat("totalTime_" + stage, getTotalTimeOfStage(stage) + time);
	}
	
	public static float getTotalTimeOfStage(int stage) {
		return PlayerPrefs.GetFloat("totalTime_" + stage);
	}
	
	// Enters the current total into the stage's best totals, fastest first
	public static void saveRecordOfStage(int stage) {
		List<float> times = new List<float>();
		foreach (StageRecord record in getRecordsOfStage(stage)) {
			if (record.time > 0) {
				times.Add(record.time);
			}
		}
		times.Add(getTotalTimeOfStage(stage));
		times.Sort();
		
		for (int i = 0; i < NUM_OF_STAGE_RECORDS && i < times.Count; i++) {
			PlayerPrefs.SetFloat(string.Format("stageRecord_{0}_{1}", stage, i), times[i]);
		}
	}
	
	// Always all places; empty ones have time 0 and come after the others
	public static StageRecord[] getRecordsOfStage(int stage) {
		StageRecord[] records = new StageRecord[NUM_OF_STAGE_RECORDS];
		for (int i = 0; i < NUM_OF_STAGE_RECORDS; i++) {
			records[i] = new StageRecord();
			records[i].time = PlayerPrefs.GetFloat(string.Format("stageRecord_{0}_{1}", stage, i));
		}
		return records;
	}
	
	// The number of levels of the stage finished in the campaign, which is the zero-based button of
	// the next one
	public static void saveLastLevelOfStage(int stage, int level) {
		PlayerPrefs.SetInt("lastLevel_" + stage, level);
	}
	
	public static int getLastLevelOfStage(int stage) {
		return PlayerPrefs.GetInt("lastLevel_" + stage);
	}
	
	public static void resetStage(int stage) {
		saveLastLevelOfStage(stage, 0);
	}
	
	// The current run's times of the levels, then its total
	public static List<string> getCurrentTimesOfStage(int stage, int numOfLevels) {
		List<string> times = new List<string>();
		for (int level = 1; level <= numOfLevels; level++) {
			times.Add(UIManager.formatTime(PlayerPrefs.GetFloat(string.Format("time_{0}_{1}", stage, level))));
		}
		times.Add(UIManager.formatTime(getTotalTimeOfStage(stage)));
		return times;
	}
}
