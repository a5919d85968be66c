/*
 * Typed in-memory copy of the save. SaveManager fills it from the string dictionary and writes it
 * back before each save.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveConteinerUse 
{
	public int scoreRecord;
	public int scoreCurrent;
	public int countCash;
	
	/// <summary>
	/// These initializers are the values kept when a key is missing from the dictionary, or when a
	/// legacy migration does not copy the field.
	/// </summary>
	public int countBonusLifeRevert = 3;
	public int countBonusTimeSlow = 3;
	public int countBonusTimeSlowNew = 3;
	public int countBonusForceMove = 20;
	

	public int qualityGraphic = -1;
	public int resolutionScreen = -1;
	public float valueVolumeSoundEffects = 1.0f;
	public float valueVolumeMusic = 1.0f;
	public float valueVolumeMusicPause = 1.0f;
	public float timeUseLastReward;

	public bool isTutorialSkip;

	public int currentPlayer;
	public bool skinPlayer0 = true;
	public bool skinPlayer1;
	public bool skinPlayer2;

	public string skinPlayer0_name = "negr";
	public string skinPlayer1_name = "cj";
	public string skinPlayer2_name = "stickman";

	public bool isADSBUY;
}
