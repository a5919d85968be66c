/*
 * Keeps the game's persistent progress and settings. They live in memory as a typed
 * SaveConteinerUse, mirrored into the string dictionary of SaveConteinerNew, which is written with
 * BinaryFormatter to saveNew.dat under the persistent data path. loadPreferences must run before
 * any save, because savePreferences reads saveUse and writes into saveNew. When a legacy save.dat
 * exists at load, its values are copied across and the file is deleted, so migration happens once.
 * Focus changes, pause, quit and destroy each rewrite the whole file.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Globalization;



/// <summary>
/// Load and save contract implemented by SaveManager.
/// </summary>
public interface IGameSave
{
    void savePreferences();
    void loadPreferences();
}

public class SaveManager : Singleton<SaveManager>, IGameSave
{


    public SaveConteiner save;
    public SaveConteinerNew saveNew;
    public SaveConteinerUse saveUse;

    /// <summary>
    /// File names relative to Application.persistentDataPath, resolved by GetFullPath.
    /// </summary>
    string strOldNameSave = "save.dat";
    string strNewNameSave = "saveNew.dat";

    /// <summary>
    /// Dictionary keys. Each must match a key in SaveConteinerNew's defaults for that default to
    /// apply, and ParseSaveIN and ParseSaveOUT must use the same key for a field.
    /// </summary>
    string strscoreRecord = "scoreRecord";
    string scoreRecord = "scoreRecord";
    string strscoreCurrent = "scoreCurrent";
    string strcountCash = "countCash";
    string strcountBonusLifeRevert = "countBonusLifeRevert";
    string strcountBonusTimeSlow = "countBonusTimeSlow";
    string strcountBonusTimeSlowNew = "countBonusTimeSlowNew";
    string strcountBonusForceMove = "countBonusForceMove";
    string strqualityGraphic = "qualityGraphic";
    string strresolutionScreen = "resolutionScreen";
    string strvalueVolumeSoundEffects = "valueVolumeSoundEffects";
    string strvalueVolumeMusic = "valueVolumeMusic";
    string strvalueVolumeMusicPause = "valueVolumeMusicPause";
    string strtimeUseLastReward = "timeUseLastReward";
    string strisTutorialSkip = "isTutorialSkip";
    string strcurrentPlayer = "currentPlayer";
    string strskinPlayer0 = "skinPlayer0";
    string strskinPlayer1 = "skinPlayer1";
    string strskinPlayer2 = "skinPlayer2";

    string strisADSBUY = "isADSBUY";

    /// <summary>
    /// Fields the legacy format lacks (countBonusTimeSlowNew, currentPlayer, the skins, isADSBUY)
    /// keep their SaveConteinerUse defaults. A player with a legacy save is marked as having
    /// skipped the tutorial.
    /// </summary>
    public void ParserOldSave()
    {
        saveUse.scoreRecord = save.scoreRecord;
        saveUse.scoreCurrent = save.scoreCurrent;
        saveUse.countCash = save.countCash;

        saveUse.countBonusLifeRevert = save.countBonusLifeRevert;
        saveUse.countBonusTimeSlow = save.countBonusTimeSlow;
        saveUse.countBonusForceMove = save.countBonusForceMove;

        saveUse.qualityGraphic = save.qualityGraphic;
        saveUse.resolutionScreen = save.resolutionScreen;
        saveUse.valueVolumeSoundEffects = save.valueVolumeSoundEffects;
        saveUse.valueVolumeMusic = save.valueVolumeMusic;
        saveUse.valueVolumeMusicPause = save.valueVolumeMusicPause;
        saveUse.timeUseLastReward = save.timeUseLastReward;

        saveUse.isTutorialSkip = true;

    }

    /// <summary>
    /// A missing key leaves the field as it was. A key whose text fails to parse sets the field to
    /// 0, because TryParse writes its out value either way.
    /// </summary>
    void INInt(ref int value, string key)
    {
        if (saveNew.dic.ContainsKey(key))
        {
            Int32.TryParse(saveNew.dic[key], NumberStyles.Any, new CultureInfo("en-US"), out value);
        }
    }

    void INFloat(ref float value, string key)
    {
        if (saveNew.dic.ContainsKey(key))
        {
            float.TryParse(saveNew.dic[key], NumberStyles.Any, new CultureInfo("en-US"), out value);
        }
    }

    /// <summary>
    /// Any integer other than 0 reads as true, so "1" or "2" gives true. Text that does not parse
    /// leaves temp at 0, which gives false.
    /// </summary>
    void INBool(ref bool value, string key)
    {
        if (saveNew.dic.ContainsKey(key))
        {
            int temp = 0;
            Int32.TryParse(saveNew.dic[key]
            , NumberStyles.Any
            , new CultureInfo("en-US"), out temp);

            if(temp == 0)
            {
                value = false;
            }
            else
            {
                value = true;
            }
        }
    }

	/// <summary>
	/// Adds the key when it is missing, so a dictionary from an older file gains the new keys on
	/// its first save.
	/// </summary>
	void OUTInt(int value, string key)
	{
		if (saveNew.dic.ContainsKey(key))
        {
			saveNew.dic[key] = value.ToString();
		}
        else
        {
			saveNew.dic.Add(key, value.ToString());
		}
	}

    /// <summary>
    /// Written with the en-US culture to pair with INFloat: 0.5f is stored as "0.5", never in a
    /// locale form such as "0,5".
    /// </summary>
    void OUTFloat(float value, string key)
    {
        if (saveNew.dic.ContainsKey(key))
        {
            saveNew.dic[key] = value.ToString(new CultureInfo("en-US"));
        }
        else
        {
            saveNew.dic.Add(key, value.ToString(new CultureInfo("en-US")));
        }
    }

    /// <summary>
    /// Stored as 1 or 0 so that INBool can read it back.
    /// </summary>
    void OUTBool(bool value, string key)
    {
        int temp = 0;
        if(value)
            {
                temp = 1;
            }
            else
            {
                temp = 0;
            }

        if (saveNew.dic.ContainsKey(key))
        {
            saveNew.dic[key] = temp.ToString();
        }
        else
        {
            saveNew.dic.Add(key, temp.ToString());
        }
        
    }

    /// <summary>
    /// A field added to SaveConteinerUse needs a matching line here and in ParseSaveOUT, or it is
    /// neither loaded nor saved.
    /// </summary>
    public void ParseSaveIN()
    {


 		INInt(ref saveUse.scoreRecord, strscoreRecord);
        INInt(ref saveUse.scoreCurrent, strscoreCurrent);
		INInt(ref saveUse.countCash, strcountCash);

		INInt(ref saveUse.countBonusLifeRevert, strcountBonusLifeRevert);
		INInt(ref saveUse.countBonusTimeSlow, strcountBonusTimeSlow);
        INInt(ref saveUse.countBonusTimeSlowNew, strcountBonusTimeSlowNew);
		INInt(ref saveUse.countBonusForceMove, strcountBonusForceMove);

		INInt(ref saveUse.qualityGraphic, strqualityGraphic);
		INInt(ref saveUse.resolutionScreen, strresolutionScreen);
		INFloat(ref saveUse.valueVolumeSoundEffects, strvalueVolumeSoundEffects);
		INFloat(ref saveUse.valueVolumeMusic, strvalueVolumeMusic);
		INFloat(ref saveUse.valueVolumeMusicPause, strvalueVolumeMusicPause);
		INFloat(ref saveUse.timeUseLastReward, strtimeUseLastReward);

        INBool(ref saveUse.isTutorialSkip, strisTutorialSkip);
        INInt(ref saveUse.currentPlayer, strcurrentPlayer);
        INBool(ref saveUse.skinPlayer0, strskinPlayer0);
        INBool(ref saveUse.skinPlayer1, strskinPlayer1);
        INBool(ref saveUse.skinPlayer2, strskinPlayer2);

        INBool(ref saveUse.isADSBUY, strisADSBUY);
    }

    public void ParseSaveOUT()
    {
        OUTInt(saveUse.scoreRecord, strscoreRecord);
        OUTInt(saveUse.scoreCurrent, strscoreCurrent);
		OUTInt(saveUse.countCash, strcountCash);

		OUTInt(saveUse.countBonusLifeRevert, strcountBonusLifeRevert);
		OUTInt(saveUse.countBonusTimeSlow, strcountBonusTimeSlow);
        OUTInt(saveUse.countBonusTimeSlowNew, strcountBonusTimeSlowNew);
		OUTInt(saveUse.countBonusForceMove, strcountBonusForceMove);

		OUTInt(saveUse.qualityGraphic, strqualityGraphic);
		OUTInt(saveUse.resolutionScreen, strresolutionScreen);
		OUTFloat(saveUse.valueVolumeSoundEffects, strvalueVolumeSoundEffects);
		OUTFloat(saveUse.valueVolumeMusic, strvalueVolumeMusic);
		OUTFloat(saveUse.valueVolumeMusicPause, strvalueVolumeMusicPause);
		OUTFloat(saveUse.timeUseLastReward, strtimeUseLastReward);


        OUTBool(saveUse.isTutorialSkip, strisTutorialSkip);
        OUTInt(saveUse.currentPlayer, strcurrentPlayer);
        OUTBool(saveUse.skinPlayer0, strskinPlayer0);
        OUTBool(saveUse.skinPlayer1, strskinPlayer1);
        OUTBool(saveUse.skinPlayer2, strskinPlayer2);

        OUTBool(saveUse.isADSBUY, strisADSBUY);
    }

    /// <summary>
    /// A new SaveConteinerUse is created first, so missing keys and a failed read leave the
    /// defaults in place rather than earlier values.
    /// </summary>
    public void loadPreferences()
    {
        saveUse = new SaveConteinerUse();

        saveNew = BinaryDeserialize<SaveConteinerNew>(strNewNameSave);

        // When a legacy file is present, ParseSaveIN is skipped. The dictionary just loaded is
        // ignored this time and is overwritten with the migrated values on the next save.
        if (FileExists(strOldNameSave))
        {
            save = BinaryDeserialize<SaveConteiner>(strOldNameSave);
            
            ParserOldSave();
            // Deleting the file keeps migration to one run. Until savePreferences writes
            // saveNew.dat, the migrated data exists only in memory.
            Delete(strOldNameSave);

        }else  ParseSaveIN();
    }

    /// <summary>
    /// Runs both when the app gains focus and when it loses focus, and each call rewrites the whole
    /// file.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        savePreferences();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        savePreferences();
    }

    void OnApplicationQuit()
    {
        savePreferences();
    }

    void OnDestroy()
    {
        savePreferences();
    }

    /// <summary>
    /// ParseSaveOUT must come first, so the dictionary holds the current typed values when it is
    /// serialized.
    /// </summary>
    public void savePreferences()
    {
        ParseSaveOUT();
        BinarySerialize(strNewNameSave, saveNew);
    }

    #region Serialization
    /// <summary>
    /// Limits the types the formatter may create when reading a file. Any other type name throws
    /// SerializationException, which BinaryDeserialize catches. Matching uses the full type name
    /// only; the assembly name is ignored.
    /// </summary>
    sealed class SaveBinder : SerializationBinder
    {
        /// <summary>
        /// Dictionary&lt;string,string&gt; serializes its comparer, its key/value pairs and the
        /// pair array, so those types are allowed alongside the containers.
        /// </summary>
        static readonly Type[] allowedTypes =
        {
            typeof(SaveConteiner),
            typeof(SaveConteinerNew),
            typeof(Dictionary<string, string>),
            typeof(KeyValuePair<string, string>),
            typeof(KeyValuePair<string, string>[]),
            EqualityComparer<string>.Default.GetType()
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type type in allowedTypes)
            {
                if (type.FullName == typeName)
                    return type;
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    /// <summary>
    /// FileMode.Create truncates an existing file before writing. Only SerializationException is
    /// caught and logged; any other exception propagates after the stream is closed.
    /// </summary>
    public void BinarySerialize(string filename, object data)
    {
        // Open the file with the right read/write/create mode.
        FileStream stream = File.Open(GetFullPath(filename), FileMode.Create);

        // Create the formatter and save.
        var formatter = new BinaryFormatter();
        try
        {
            formatter.Serialize(stream, data);
        }
        catch (System.Runtime.Serialization.SerializationException exception)
        {
            Debug.Log("BinarySerialize failed: " + exception.Message);
        }
        finally
        {
            stream.Close();
        }
    }

    /// <summary>
    /// Returns new T(), with its constructor defaults, when the file is missing or fails to
    /// deserialize, so a missing or unreadable file still yields a usable object. IO exceptions are
    /// not caught.
    /// </summary>
    public T BinaryDeserialize<T>(string filename) where T : new()
    {
        T result = new T();

        // Bail out if the file doesn't exist.
        if (!FileExists(filename))
        {
            return result;
        }

        FileStream stream = File.Open(GetFullPath(filename), FileMode.Open);
        var formatter = new BinaryFormatter();
        formatter.Binder = new SaveBinder();

        try
        {
            result = (T)formatter.Deserialize(stream);
        }
        catch (System.Runtime.Serialization.SerializationException exception)
        {
            // The unreadable file is kept beside the save, so the next save does not lose it.
            stream.Close();
            // The last argument overwrites an earlier .bad copy.
            File.Copy(GetFullPath(filename), GetFullPath(filename) + ".bad", true);
            Debug.Log("BinaryDeserialize failed: " + exception.Message);
        }
        finally
        {
            stream.Close();
        }

        return result;
    }

    #endregion

    #region File Handling

    public bool FileExists(string filename)
    {
        return File.Exists(GetFullPath(filename));
    }

    public void Delete(string filename)
    {
        File.Delete(GetFullPath(filename));
    }

    /// <summary>
    /// Every file name used by this class is resolved under Application.persistentDataPath.
    /// </summary>
    public string GetFullPath(string filename)
    {
        return Path.Combine(Application.persistentDataPath, filename);
    }

    public void WriteToDisk()
    {
    }
    #endregion


}
