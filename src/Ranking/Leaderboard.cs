/*
 * Fetches one page of a ranked player list from the server and turns it into MightItem rows for a
 * callback supplied by the caller. ReqLeaderBoard builds the request parameters and wraps its
 * result handler in ResultCallback so UnityNet can invoke it. The handler updates the shared
 * lastUpdate, shouldPopUp and source fields before calling back. Type and DateType hold the string
 * values used for the type and date arguments.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Linq;
using Boo.Lang;

[System.Serializable]
public class MightItem
{
    public int Rank;

    public string Name;

    public string AllianceName;

    public long Might;

    public int UserId;

    public int AllianceId;
}

public static class Leaderboard
{
    /// <summary>
    /// Server timestamp from the last successful reply that carried one. A reply without it leaves
    /// the old value.
    /// </summary>
    [System.NonSerialized]
    static long lastUpdate;

    [System.NonSerialized]
    public static bool shouldPopUp;

    [System.NonSerialized]
    static UnityScript.Lang.Array source = new UnityScript.Lang.Array();

    public static long GetLastUpdate()
    {
        return lastUpdate;
    }

    public static void ReqLeaderBoard(Boo.Lang.ICallable okCallback, int pageIndex, string keyword, string type, string date)
    {
        UnityScript.Lang.Array param = new UnityScript.Lang.Array();
        ActionType actionType = ActionType.Browse;
        // A non-empty keyword switches the request from browsing to searching.
        if (keyword != (string)null && keyword != string.Empty)
        {
            param.Add((int)ActionType.Search);
        }
        else
        {
            param.Add((int)ActionType.Browse);
        }
        // Callers pass a 1-based page and the request carries it 0-based. The callback still
        // receives the 1-based value.
        param.Add(pageIndex - 1);   /// firstIndex : from 0
        param.Add(keyword);
        param.Add(type);
        param.Add(date);

        // The handler does nothing unless result["ok"] is true. In that case no shared field
        // changes and the callback is not called.
        System.Action<HashObject> onResult = delegate(HashObject result)
        {
            /// all data is in "result"
            if(RuntimeServices.ToBool(result["ok"].Value))
            {
                // Reset on every successful reply. It becomes true only when rater.popUp is
                // present with the value "1".
                shouldPopUp = false;
                if(!RuntimeServices.EqualityOperator(result["rater"], null))
                {
                    if(!RuntimeServices.EqualityOperator(result["rater"]["popUp"], null))
                    {
                        if(!RuntimeServices.EqualityOperator(result["rater"]["popUp"].Value, null))
                        {
                            shouldPopUp = RuntimeServices.EqualityOperator(result["rater"]["popUp"].Value, "1");
                        }
                    }
                }

                if(result["lastUpdate"] != null)
                {
                    lastUpdate = KBN._Global.INT64(result["lastUpdate"]);
                }

                int totalPlayer_ = KBN._Global.INT32(result["totalPlayer"]);
                int pageSize = KBN._Global.INT32(result["pageSize"]);
                // Ceiling division: 25 players with a page size of 10 gives 2 + 1 = 3 pages.
                int totalPageIndex = KBN._Global.INT32(totalPlayer_ / pageSize) + ((totalPlayer_ % pageSize) > 0 ? 1: 0);
                HashObject info = result["leaderboard"];
                int count = pageSize;
                // Only a short last page is trimmed. On page 3 of the example above, count is 25 %
                // 10 = 5. With no players, the remainder test fails and the second branch sets
                // count to 0.
                if(pageIndex == totalPageIndex && totalPlayer_ % pageSize > 0)/// the last page
                {
                    count = totalPlayer_ % pageSize;
                }else if(totalPlayer_ == 0)
                {
                    count = 0;
                }
                // Replaced rather than cleared, so an array handed to an earlier callback is left
                // untouched.
                source = new UnityScript.Lang.Array();
                for(int i = 0; i < count; ++i)
                {
                    MightItem item = new MightItem();
                    // Rows come from keys "a0" up to "a{count-1}". A missing key is skipped, so
                    // the list can hold fewer than count items.
                    if(info["a" + i] != null)
                    {
                        if(!RuntimeServices.EqualityOperator(info["a" + i]["displayName"], null))
                        {
                            item.Name = RuntimeServices.Coerce(info["a" + i]["displayName"].Value, typeof(string)) as string;
                        }
                        if(info["a" + i]["allianceName"] != null)
                        {
                            item.AllianceName = RuntimeServices.Coerce(info["a" + i]["allianceName"].Value, typeof(string)) as string;
                        }
                        item.AllianceId = KBN._Global.INT32(info["a" + i]["allianceId"]);
                        item.Might = KBN._Global.INT64(info["a" + i]["might"]);
                        item.Rank = KBN._Global.INT32(info["a" + i]["rank"]);
                        item.UserId = KBN._Global.INT32(info["a" + i]["userId"]);

                        source.push(item);
                    }
                }
                if(okCallback != null)
                {
                    // Arguments in order: the rows, the total player count, the page size and the
                    // 1-based page index.
                    okCallback.Call(new object[]{source, totalPlayer_, pageSize, pageIndex});
                }
            }
        };

        UnityNet.reqLeaderboardInfo(param, new ResultCallback(onResult), null);
    }

    /// <summary>
    /// Adapts a typed handler to the ICallable form that UnityNet takes. Only the first argument is
    /// used, and it arrives as null when it is not a HashObject.
    /// </summary>
    private class ResultCallback : Boo.Lang.ICallable
    {
        private System.Action<HashObject> handler;

        public ResultCallback(System.Action<HashObject> handler)
        {
            this.handler = handler;
        }

        public object Call(object[] args)
        {
            handler(args[0] as HashObject);
            return null;
        }
    }

    public static class Type
    {
        [System.NonSerialized]
        public static string Might = "might";

        [System.NonSerialized]
        public static string Killed = "killed";

        [System.NonSerialized]
        public static string Gained = "gained";

        [System.NonSerialized]
        public static string Attack = "attack";

        [System.NonSerialized]
        public static string Defend = "defend";
    }

    public static class DateType
    {
        [System.NonSerialized]
        public static string All = "all";

        [System.NonSerialized]
        public static string LastWeek = "lastweek";

        [System.NonSerialized]
        public static string ThisWeek = "thisweek";
    }
}
