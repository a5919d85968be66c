using System;
using UnityEngine;

/// <summary>
/// The player's skins: one child per skin, named as in the save, each with its own Animator. The
/// browsed skin is shown; the current (used) skin is kept in the save.
/// </summary>
public class AnimatorSQ : MonoBehaviour {
    private const int COUNT_SKIN = 3;

    public Animator animator;
    public event Action<int> eventUpdateCurrentSkin;

    private GameObject[] skins;
    private int indexSkin;

    private SaveConteinerUse saveUse {
        get { return SaveManager.Instance.saveUse; }
    }

    public void Init() {
        string[] names = { saveUse.skinPlayer0_name, saveUse.skinPlayer1_name, saveUse.skinPlayer2_name };
        skins = new GameObject[COUNT_SKIN];
        for (int i = 0; i < COUNT_SKIN; i++) {
            skins[i] = transform.Find(names[i]).gameObject;
        }
        ResetSkin();
    }

    public void ResetSkin() {
        indexSkin = saveUse.currentPlayer;
        SwitchSkin();
    }

    public void SkinNext() {
        indexSkin = (indexSkin + 1) % COUNT_SKIN;
        SwitchSkin();
    }

    public void SkinBack() {
        indexSkin = (indexSkin + COUNT_SKIN - 1) % COUNT_SKIN;
        SwitchSkin();
    }

    //Показ выбранного скина
    public void SwitchSkin() {
        for (int i = 0; i < COUNT_SKIN; i++) {
            skins[i].SetActive(i == indexSkin);
        }
        animator = skins[indexSkin].GetComponent<Animator>();
        if (eventUpdateCurrentSkin != null)
            eventUpdateCurrentSkin(indexSkin);
    }

    public bool IsDoneBuy() {
        return indexSkin == 0 ? saveUse.skinPlayer0 : indexSkin == 1 ? saveUse.skinPlayer1 : saveUse.skinPlayer2;
    }

    public bool IsCurrentSelection() {
        return indexSkin == saveUse.currentPlayer;
    }

    public void ApplySkin() {
        saveUse.currentPlayer = indexSkin;
    }

    public void SetBuy() {
        if (indexSkin == 0) saveUse.skinPlayer0 = true;
        else if (indexSkin == 1) saveUse.skinPlayer1 = true;
        else saveUse.skinPlayer2 = true;
    }

    public int GetCurrentIndexSkin() {
        return indexSkin;
    }
}
