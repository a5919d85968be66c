/*
 * Binds the music, sound and graphics-quality sliders to the saved settings in SaveManager and to
 * the sound manager. Init must run first: it fills the localized quality labels, sets slider
 * ranges, shows saved values, subscribes the handlers and applies the saved quality level. Volume
 * changes are saved and applied at once while dragging. Quality is only buffered during the drag
 * and committed on pointer release.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WndSettings : MonoBehaviour
{
	[SerializeField]
	private SliderCustom sliderMusic;
	[SerializeField]
	private SliderCustom sliderSoundEffects;
	[SerializeField]
	private SliderCustom sliderQuality;
	[SerializeField]
	private SliderCustom sliderResolution;

	private int currentResolutionWidth;
	private int currentResolutionHeight;

	//Хранение настроек
	private float tempQuality;
	private float tempResolution;

	//Качество текстур
	private string[] graphicText = new string[3];

	//Разрешение окна
	private float[] resolutionKoef = { 2,1.5f, 1 };

	private int tempIntQuality = -1;
	private int tempIntResolution = -1;


	//Инициализация
	public void Init()
	{
		// Indices 0, 1 and 2 are the low, middle and high labels, matching the quality slider
		// range 0..2 and the index SwTexture passes to QualitySettings.
		graphicText[0] = TLabelLocalize.Instance.GetTextByKey("WndSettingsLow");
		
		graphicText[1] = TLabelLocalize.Instance.GetTextByKey("WndSettingsMiddle");
		
		graphicText[2] = TLabelLocalize.Instance.GetTextByKey("WndSettingsHigh");

		//Настройка названия слайдеров
		sliderMusic.SetTitle(TLabelLocalize.Instance.GetTextByKey("WndSettingsMusic"));
		sliderSoundEffects.SetTitle(TLabelLocalize.Instance.GetTextByKey("WndSettingsSoundEffect"));
		sliderQuality.SetTitle(TLabelLocalize.Instance.GetTextByKey("WndSettingsGraphicQuality"));

		//Настройка границ слайдеров
		sliderMusic.SetLimitMin(0);
		sliderMusic.SetLimitMax(1);

		sliderSoundEffects.SetLimitMin(0);
		sliderSoundEffects.SetLimitMax(1);

		sliderQuality.SetLimitMin(0);
		sliderQuality.SetLimitMax(2);

		//Парамеры музыки
		sliderMusic.SetValue(SaveManager.Instance.saveUse.valueVolumeMusic);
		// Text is set from the saved value directly, since a SetValue made before the
		// subscriptions below never passes through ChangeMusic.
		SetMusicValue();
		//Параметры звука
		sliderSoundEffects.SetValue(SaveManager.Instance.saveUse.valueVolumeSoundEffects);
		SetSoundValue();

		core.Instance.managerSound.VolumeMusic	= SaveManager.Instance.saveUse.valueVolumeMusic;
		core.Instance.managerSound.VolumeSound	= SaveManager.Instance.saveUse.valueVolumeSoundEffects;

		//Параметры качества
		if(SaveManager.Instance.saveUse.qualityGraphic < 0)
		{
			// A negative saved quality becomes 1, the middle entry, before it indexes graphicText
			// and QualitySettings.
			SaveManager.Instance.saveUse.qualityGraphic = 1;
		}
		sliderQuality.SetTextValue(graphicText[SaveManager.Instance.saveUse.qualityGraphic]);
		sliderQuality.SetValue(SaveManager.Instance.saveUse.qualityGraphic);
		// Starting tempQuality at the saved level makes a release without dragging round back to
		// it and change nothing.
		tempQuality = SaveManager.Instance.saveUse.qualityGraphic;

		//Регистрация системы событий, связанной с взаимодействием пользователя с элементами окна
		sliderMusic.eventChangeValueSlider += ChangeMusic;

		// Subscriptions are added on every call, so calling Init twice runs each handler twice per
		// change.
		sliderSoundEffects.eventChangeValueSlider += ChangeSound;

		sliderQuality.eventChangeValueSlider += ChangeTempQuality;

		// Quality is committed on pointer release rather than on each value change, so the level
		// is not switched over and over during a drag.
		sliderQuality.eventOnPointerUp += CheckChangeWndSetting_Texture;

		SwTexture();
	}

	public void UpdateResolution()
	{
		SwResolution();
	}

	private void ChangeMusic(float value)
	{
		SaveManager.Instance.saveUse.valueVolumeMusic = value;
		core.Instance.managerSound.VolumeMusic = value;
		SetMusicValue();
	}

	private void ChangeSound(float value)
	{
		SaveManager.Instance.saveUse.valueVolumeSoundEffects = value;
		core.Instance.managerSound.VolumeSound = value;
		SetSoundValue();
	}

	private void ChangeTempResolution(float value)
	{
		tempResolution = value;
	}

	private void ChangeTempQuality(float value)
	{
		tempQuality = value;
	}

	//Коррекция текста
	private void SetMusicValue()
	{
		// Floors the 0..1 volume times 100, so 0.456 shows 45% and only 1.0 shows 100%.
		sliderMusic.SetTextValue(Mathf.Floor(SaveManager.Instance.saveUse.valueVolumeMusic * 100) + "%");
	}

	private void SetSoundValue()
	{
		sliderSoundEffects.SetTextValue(Mathf.Floor(SaveManager.Instance.saveUse.valueVolumeSoundEffects * 100) + "%");
	}

	//Регулировка качества отображения
	private void SwTexture()
	{
		// Reads the level from SaveManager, so callers must store the new value there before
		// calling this.
		QualitySettings.SetQualityLevel(SaveManager.Instance.saveUse.qualityGraphic);
	}

	//Обработка выбора разрешения
	private void SwResolution()
	{
		
	}

	//Корутина для обработки выбора разрешения
	private IEnumerator SwResolution_Coroutine()
	{
		Resolution r = Screen.currentResolution;

		Screen.fullScreen = false;
		yield return null;
		yield return null;

		if (Screen.orientation == ScreenOrientation.LandscapeLeft)
		{
            Screen.SetResolution((int)(currentResolutionWidth / resolutionKoef[SaveManager.Instance.saveUse.resolutionScreen]), (int)(currentResolutionHeight / resolutionKoef[SaveManager.Instance.saveUse.resolutionScreen]), true);
		}
		else
		{
            Screen.SetResolution((int)(currentResolutionHeight / resolutionKoef[SaveManager.Instance.saveUse.resolutionScreen]), (int)(currentResolutionWidth / resolutionKoef[SaveManager.Instance.saveUse.resolutionScreen]), true);
		}
		yield return null;
	}

	//Проверка измененения разрешения
	private void CheckChangeWndSetting_Resolution()
	{
		int value = (int)Mathf.Round(tempResolution);
		sliderResolution.SetValue(value);

		if (value == SaveManager.Instance.saveUse.resolutionScreen)
			return;

		sliderResolution.SetTextValue(graphicText[value]);
		ChangeWndSetting_Resolution(value);
	}

	//Проверка измененения качества
	private void CheckChangeWndSetting_Texture()
	{
		// Rounds the raw slider position, so releasing at 1.6 gives 2 and at 0.4 gives 0. The
		// slider is snapped to that whole value even when nothing else changes.
		int value = (int)Mathf.Round(tempQuality);
		sliderQuality.SetValue(value);

		// Returning here skips the label update and the QualitySettings call when the rounded
		// level equals the saved one.
		if (value == SaveManager.Instance.saveUse.qualityGraphic)
			return;

		sliderQuality.SetTextValue(graphicText[value]);
		ChangeWndSetting_Texture(value);
	}

	private void ChangeWndSetting_Resolution(int value)
	{
		SaveManager.Instance.saveUse.resolutionScreen = value;
		SwResolution();
	}

	private void ChangeWndSetting_Texture(int value)
	{
		SaveManager.Instance.saveUse.qualityGraphic = value;
		SwTexture();
	}
}
