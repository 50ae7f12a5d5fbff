/*
 * Declares an easing-curve enum and a serializable struct holding five strings that describe a
 * level.
 */
using UnityEngine;

public enum EaseType { LINEAR, SMOOTHSTART2, SMOOTHSTART3, SMOOTHSTART4, SINUSOIDAL, ELASTIC };

[System.Serializable]
public struct LevelData
{
	public string level_Name;
	public string level_Stage;
	public string level_Difficulty;
	public string level_Description;
	public string level_ActualLoadingName;
}
