/*
 * Defines the legacy typed save layout and the current string-keyed layout, both of which
 * SaveManager reads from disk with BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Legacy format. It is read once from the old file, copied into SaveConteinerUse by ParserOldSave,
/// and the file is then deleted.
/// </summary>
[Serializable]
public class SaveConteiner 
{
	public int scoreRecord;
	public int scoreCurrent;
	public int countCash;
	
	public int countBonusLifeRevert = 3;
	public int countBonusTimeSlow;
	public int countBonusForceMove = 20;
	

	public int qualityGraphic = -1;
	public int resolutionScreen = -1;
	public float valueVolumeSoundEffects = 1.0f;
	public float valueVolumeMusic = 1.0f;
	public float valueVolumeMusicPause = 1.0f;
	public float timeUseLastReward;


	public bool isSound = true;
	public bool isMusic = true;
}

[Serializable]

public class SaveConteinerNew
{
	public Dictionary<string, string> dic;

	/// <summary>
	/// BinaryFormatter does not run this constructor when it reads a file, so these defaults apply
	/// only to a new container made when no readable save exists.
	/// </summary>
	public SaveConteinerNew()
	{
		Init();
	}

	private void Init()
	{
		Debug.Log("SaveConteinerNew constructor run Init()");

		// Keys must equal SaveManager's key strings. Numbers are stored as en-US text and booleans
		// as 0 or 1, so "1" for skinPlayer0 reads back as true.
		this.dic = new Dictionary<string, string>
		{
			{"scoreRecord","0"},
			{"scoreCurrent","0"},
			{"countCash","0"},
			{"countBonusLifeRevert","3"},
			{"countBonusTimeSlow","3"},
			{"countBonusTimeSlowNew","3"},
			{"countBonusForceMove","20"},
			{"qualityGraphic","-1"},
			{"resolutionScreen","-1"},
			{"valueVolumeSoundEffects","1"},
			{"valueVolumeMusic","1"},
			{"valueVolumeMusicPause","1"},
			{"timeUseLastReward","0"},
			{"isTutorialSkip","0"},
			{"currentPlayer","0"},
			{"skinPlayer0","1"},
			{"skinPlayer1","0"},
			{"skinPlayer2","0"},
			{"isADSBUY","0"} // 0 = false 
		};
	}
}
