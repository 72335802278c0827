/*
 * Draws a search field with a clear button and a search button inside the bar's rect, and forwards
 * their clicks to optional callbacks; Init must run before Draw so both buttons have click
 * handlers.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class AllianceSearchBar : UIObject
{
    public InputText it_search;

    public Button btn_x;

    public Button btn_search;

    public ICallable callback_x;

    public ICallable callback_search;

    public override void Init()
    {
        base.Init();
        btn_x.OnClick = new Action<object>(click_x);
        btn_search.OnClick = new Action<object>(click_search);
        it_search.SetNormalTxtColor(FontColor.MenuTitle);
        it_search.maxChar = 20;
        btn_search.txt = KBN.Datas.getArString("Common.Search");
        it_search.txt = string.Empty;
    }

    public override int Draw()
    {
        // The group makes the child controls draw relative to rect.
        GUI.BeginGroup(rect);
        it_search.Draw();
        btn_x.Draw();
        btn_search.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override string getSearchText()
    {
        return it_search.txt;
    }

    private void click_x(object cparam)
    {
        // Clears the keyboard text as well as the displayed text, then calls callback_x only if
        // one is assigned.
        it_search.setKeyboardTxt(string.Empty);
        it_search.txt = string.Empty;
        if (!object.ReferenceEquals(callback_x, null))
        {
            callback_x.Call(new object[0]);
        }
    }

    private void click_search(object cparam)
    {
        string text = getSearchText();
        // The active input is closed even when the query is empty; a null or empty query then
        // returns without calling callback_search.
        InputText.closeActiveInput();
        if (text == null || text.Length == 0)
        {
            return;
        }
        if (!object.ReferenceEquals(callback_search, null))
        {
            callback_search.Call(new object[0]);
        }
    }
}
