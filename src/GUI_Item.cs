/*
 * Holds one list entry: Init finds the child Button, makes its click raise onActionButton with
 * this item, adds a CanvasGroup to the button and picks a size by type. Show and Hide then apply
 * that size or zero and fade the group, so Init must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GUI_Item : MonoBehaviour
{
    public TypeItem type;
    public Button button;
    public Vector2 size;
    public LayoutElement le;
    public CanvasGroup cg;

    public event Action<GUI_Item> onActionButton;

    public void Init()
    {
        button = transform.GetComponentInChildren<Button>();
        // With no Button found, size stays zero, so Show collapses the entry just like Hide.
        if (button != null)
        {
            button.onClick.AddListener(ActionBtn);
            // The group sits on the button's object, so only the button fades and stops taking
            // input.
            cg = button.gameObject.AddComponent<CanvasGroup>();

            if (type == TypeItem.Ads)
            {
                size = new Vector2(204, 216);
            }
            else
            {
                size = new Vector2(550, 150);
            }
        }

        le = GetComponent<LayoutElement>();

    }

    public void ActionBtn()
    {
        FunctionEventActionButton();
    }

    void FunctionEventActionButton()
    {
        if (SQ.IsNoNull(onActionButton))
            onActionButton(this);
    }

    public void Show()
    {
        SetLayoutElement(size);
        if (cg != null)
        {
            cg.alpha = 1;
            cg.blocksRaycasts = true;
        }
    }

    public void Hide()
    {
        // Zero preferred and minimum sizes collapse the entry's space in its parent layout while
        // it stays active.
        SetLayoutElement(Vector2.zero);
        if (cg != null)
        {
            cg.alpha = 0;
            cg.blocksRaycasts = false;
        }
    }

    void SetLayoutElement(Vector2 vec)
    {
        if (SQ.IsNoNull(le))
        {
            le.preferredWidth = vec.x;
            le.preferredHeight = vec.y;
            le.minWidth = vec.x;
            le.minHeight = vec.y;
        }
    }


    public void Enable()
    {

    }

    public void Disable()
    {

    }
}
