/*
 * Singleton that requests showSkill.php for the current city. On first use, instance() registers a
 * restart hook that clears the static instance, so the next call after a game restart builds a new
 * one. Success ignores the response, and failure pushes the response text as an error.
 */
using UnityEngine;
using System;

using Boo.Lang;

[System.Serializable]
public class ShowSkiiController : KBN.UnityNet {

    [System.NonSerialized]
    private static ShowSkiiController _instance;
    public static new ShowSkiiController instance () {
        if (null == _instance)
        {
            _instance = new ShowSkiiController();
			GameMain.instance().resgisterRestartFunc(new Func<object>(resgisterRestartFunc));
        }

        return _instance;
    }

    public override void GetShowSkills() {
        var _url = "showSkill.php";
        WWWForm form = new WWWForm();
        form.AddField("cityId", GameMain.instance().getCurCityId());
        Action<HashObject> success = (HashObject result) => {
        };
        Action<HashObject> fail = (HashObject result) => {
            ErrorMgr.instance().PushError("",result.ToString());	
        };
        
        KBN.UnityNet.shortRequest(_url, form, success, fail, false);
    }

    [Boo.Lang.DuckTyped]
    static object resgisterRestartFunc () {
        _instance = null;
        return _instance;
    }
}
