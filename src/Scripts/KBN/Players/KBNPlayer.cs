/*
 * Reads and updates the current player's fields from the server seed, a HashObject tree with the
 * values under its "player" node. Instance creates the object in the base class's shared slot and
 * registers a restart callback that empties it. SetSeed swaps in a new seed and reports a title
 * change to native code. The getters walk seed, player and field in turn. When any link is absent
 * they fall back to an empty string, false or 0, so they can be called before the first SetSeed.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Boo.Lang;
using KBN;

[System.Serializable]
public class KBNPlayer : KBN.KBNPlayer
{

    private HashObject seed;

    private string mName;

    private KBNPlayer()
    {
        this.mName = string.Empty;
    }

    public static KBNPlayer Instance()
    {
        if (RuntimeServices.EqualityOperator(KBN.KBNPlayer.mInstance, null))
        {
            KBN.KBNPlayer.mInstance = new KBNPlayer();
            GameMain.instance().resgisterRestartFunc((System.MulticastDelegate) ((System.Func<System.Object>) delegate()
            {
                KBN.KBNPlayer.mInstance = (KBNPlayer) null;
                return null;
            }));
        }
        // The instance lives in the inherited mInstance field. The cast returns null if that field
        // holds some other KBN.KBNPlayer subtype.
        return KBN.KBNPlayer.mInstance as KBNPlayer;
    }

    public override void  SetSeed(HashObject s)
    {
        // No report is sent for the first seed, since there is no earlier title to compare. Later
        // seeds report only a changed title, passing the new title and the tvuid as a string.
        if (!RuntimeServices.EqualityOperator(this.seed, null) && KBN._Global.INT32(s["player"]["title"]) != KBN._Global.INT32(this.seed["player"]["title"]))
        {
            NativeCaller.SetRoleLevel(KBN._Global.INT32(s["player"]["title"]), Datas.instance().tvuid().ToString());
        }
        this.seed = s;
    }

    public override string  getName()
    {
        // Prefers player.name, then player.displayName, then an empty string.
        if (!RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["name"], null))
        {
            return RuntimeServices.Coerce(this.seed["player"]["name"].Value, typeof(string)) as string;
        }
        else
        {
            if (!RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["displayName"], null))
            {
                return RuntimeServices.Coerce(this.seed["player"]["displayName"].Value, typeof(string)) as string;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public override int  getTvuid()
    {
        return Datas.instance().tvuid();
    }

    public override bool  getInTestWorld()
    {
        // False unless the inTestWorld value exists and unboxes to true.
        return !RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["inTestWorld"], null) && RuntimeServices.UnboxBoolean(this.seed["player"]["inTestWorld"].Value);
    }

    public override long  getMight()
    {
        return !RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["might"], null) ? KBN._Global.INT64(this.seed["player"]["might"]) : 0L;
    }

    public override void  setMight(int might)
    {
        // Only overwrites an existing might node, storing the value as a boxed int. With no node
        // the call does nothing, unlike setTruceExpireUnixTime.
        if (!RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["might"], null))
        {
            this.seed["player"]["might"].Value = (object) might;
        }
    }

    public override int  getTitle()
    {
        return !RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["title"], null) ? KBN._Global.INT32(this.seed["player"]["title"]) : 0;
    }

    public override long  getDatejoinUnixTime()
    {
        return !RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["datejoinUnixTime"], null) ? KBN._Global.INT64(this.seed["player"]["datejoinUnixTime"]) : 0L;
    }

    public override long  getTruceExpireUnixTime()
    {
        return !RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["truceExpireUnixTime"], null) ? KBN._Global.INT64(this.seed["player"]["truceExpireUnixTime"]) : 0L;
    }

    public override void  setTruceExpireUnixTime(long timeStamp)
    {
        // Without a seed there is nothing to write to. Once a seed exists, a missing player node
        // or field is created so the timestamp is stored.
        if (RuntimeServices.EqualityOperator(null, seed))
        {
            return;
        }
        if (RuntimeServices.EqualityOperator(null, seed["player"]))
        {
            seed["player"] = new HashObject();
        }
        if (RuntimeServices.EqualityOperator(null, seed["player"]["truceExpireUnixTime"]))
        {
            seed["player"]["truceExpireUnixTime"] = new HashObject();
        }
        // Stored as a decimal string, which getTruceExpireUnixTime reads back through
        // KBN._Global.INT64.
        seed["player"]["truceExpireUnixTime"].Value = (object) timeStamp.ToString();
    }

    public override long  getBeginnerProtectionExpireUnixTime()
    {
        return !RuntimeServices.EqualityOperator(this.seed, null) && !RuntimeServices.EqualityOperator(this.seed["player"], null) && !RuntimeServices.EqualityOperator(this.seed["player"]["beginnerProtectionExpireUnixTime"], null) ? KBN._Global.INT64(this.seed["player"]["beginnerProtectionExpireUnixTime"]) : 0L;
    }


    
}
