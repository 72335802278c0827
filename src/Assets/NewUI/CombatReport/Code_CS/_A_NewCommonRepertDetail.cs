/*
 * Turns a raw battle report into a two-sided summary for the combat report detail view. Refresh
 * binds the four navigation buttons to callbacks supplied by the caller. It then totals each
 * side's troop figures from the fight data and packs them, with header fields and boost values,
 * into one HashObject with an "attack" entry and an "enemy" entry. That object feeds the left
 * panels for the attacker and the right panels for the defender. Finally the section titles and
 * button captions are filled from localized strings.
 */
using UnityEngine;
using Boo.Lang;
using KBN;

[System.Serializable]
public class NewCommonRepertDetail:MonoBehaviour
{
    public Button detailBtn;
    public Button knightBtn;
    public Button composeBtn;
    public Button logBtn;
    public ComposedUIObj detail;
    public CombatInfoDetail combatinfoDetail_Left;
    public CombatInfoDetail combatinfoDetail_right;
    public BoostsDetail BoostsDetail_left;
    public BoostsDetail BoostsDetail_right;
    public Label title_combat;
    public Label title_boosts;
    /// <summary>
    /// Expects g_data to hold "fght", "winner", "newEmailInfo" and "playerBoost", and g_header to
    /// hold the names, coordinates and march type of both sides. Names and march type are read
    /// through Value.ToString() with no null check, so those entries must be present. Calling it
    /// again rebinds the buttons and redraws with the new report.
    /// </summary>
    public void Refresh(HashObject g_data,HashObject g_header,ICallable detailFunc,ICallable knightFunc,ICallable composeFunc,ICallable logFunc)
    {
        // Each click invokes its callback with an empty argument array. The lambdas capture the
        // callables, so each button stays bound to them until the next Refresh replaces OnClick.
        detailBtn.OnClick = new System.Action(() => detailFunc.Call(new object[0]));
        knightBtn.OnClick = new System.Action(() => knightFunc.Call(new object[0]));
        composeBtn.OnClick = new System.Action(() => composeFunc.Call(new object[0]));
        logBtn.OnClick = new System.Action(() => logFunc.Call(new object[0]));
        // s1 feeds the "attack" entry and s0 the "enemy" entry built below. Each key names one
        // entry whose a0, a1 and a3 fields are summed into that side's totals.
        var s0 = _Global.GetObjectKeys(g_data["fght"]["s0"]);
        var s1 = _Global.GetObjectKeys(g_data["fght"]["s1"]);
        string key = null;
        long temp = 0;
        long fought_s1 = 0;
        long serviced_s1 = 0;
        long death_s1 = 0;
        long injured_s1 = 0;
        long fought_s0 = 0;
        long serviced_s0 = 0;
        long death_s0 = 0;
        long injured_s0 = 0;
        // a0 is added to the fought total, a1 to survived and a3 to injured. An empty s1 leaves
        // all four attacker totals at zero.
        for (int i = 0;i < s1.Length;i++)
        {
            key = (string)s1[i];
            temp=_Global.INT64( g_data["fght"]["s1"][key]["a0"]);
            fought_s1 += temp;
            temp = _Global.INT64(g_data["fght"]["s1"][key]["a1"]);
            serviced_s1 += temp;
            // Deaths are what remains of the fought count after survivors and injured are taken
            // out. For example, a0 100, a1 60 and a3 15 gives 25 deaths.
            temp = _Global.INT64(g_data["fght"]["s1"][key]["a0"]) - _Global.INT64(g_data["fght"]["s1"][key]["a1"]) - _Global.INT64(g_data["fght"]["s1"][key]["a3"]);
            death_s1 += temp;
            temp = _Global.INT64(g_data["fght"]["s1"][key]["a3"]);
            injured_s1 += temp;
        }
        // The defender's totals are built the same way, from s0.
        for (int i = 0; i < s0.Length; i++)
        {
            key = (string)s0[i];
            temp = _Global.INT64(g_data["fght"]["s0"][key]["a0"]);
            fought_s0 += temp;
            temp = _Global.INT64(g_data["fght"]["s0"][key]["a1"]);
            serviced_s0 += temp;
            temp = _Global.INT64(g_data["fght"]["s0"][key]["a0"]) - _Global.INT64(g_data["fght"]["s0"][key]["a1"]) - _Global.INT64(g_data["fght"]["s0"][key]["a3"]);
            death_s0 += temp;
            temp = _Global.INT64(g_data["fght"]["s0"][key]["a3"]);
            injured_s0 += temp;
        }
        


        // The attack entry takes winner directly as isWin, while the enemy entry gets 0 when
        // winner is 1 and 1 otherwise. isMine follows the header side in the same mirrored way,
        // except that both entries get 0 when side is absent. A missing icon becomes "-". Might
        // lost and speed, load and march size boosts come from the s1-prefixed fields for the
        // attacker and the s0-prefixed fields for the defender.
        var o = new Hash()
        {
            {
                "attack",new Hash()
                {
                    { "reportType",g_header["marchtype"].Value.ToString()},
                    { "isAtk",1},
                    { "playerName", g_header["atknm"].Value.ToString() },
                    { "playerIcon", (g_header["new_atfIcon"]==null || g_header["new_atfIcon"].Value == null) ? "-" : g_header["new_atfIcon"].Value.ToString() },
                    { "isWin", _Global.INT32(g_data["winner"])},
                    { "isMine", g_header["side"] == null ? 0 : _Global.INT32(g_header["side"])},
                    { "x", _Global.INT32(g_header["atkxcoord"])},
                    { "y", _Global.INT32(g_header["atkycoord"]) },
                    { "might", _Global.INT64(g_data["newEmailInfo"]["s1MightLost"])},
                    {
                        "combatInfo", new Hash()
                        {
                            { "fought",fought_s1},
                            { "servived", serviced_s1},
                            { "death", death_s1},
                            { "injured", injured_s1}
                        }
                    },
                    {
                        "boosets", new Hash()
                        {
                            { "attack", _Global.INT64(g_data["playerBoost"]["s1"]["atkBoost"])},
                            { "life", _Global.INT64(g_data["playerBoost"]["s1"]["lifeBoost"])},
                            { "speed", _Global.INT64(g_data["newEmailInfo"]["s1SpeedBoost"])},
                            { "load", _Global.INT64(g_data["newEmailInfo"]["s1LoadBoost"])},
                            { "marchSize", _Global.INT64(g_data["newEmailInfo"]["s1MarchSizeBoost"])},
                            { "foeLf", _Global.INT64(g_data["playerBoost"]["s1"]["lifeFoeBoost"])},
                            { "foeAtk", _Global.INT64(g_data["playerBoost"]["s1"]["atkFoeBoost"])}
                        }
                    }
                }
            },
            {
                "enemy",  new Hash()
                {
                    { "reportType",g_header["marchtype"].Value.ToString()},
                    { "isAtk",0},
                    { "playerName", g_header["defnm"].Value.ToString() },
                    { "playerIcon", (g_header["new_defIcon"]==null || g_header["new_defIcon"].Value == null) ?"-": g_header["new_defIcon"].Value.ToString() },
                    { "isWin", _Global.INT32(g_data["winner"])==1?0:1},
                    { "isMine", g_header["side"] == null ? 0 : (_Global.INT32(g_header["side"]) == 1 ? 0 : 1)},
                    { "x", _Global.INT32(g_header["xcoord"])},
                    { "y", _Global.INT32(g_header["ycoord"]) },
                    { "might", _Global.INT64(g_data["newEmailInfo"]["s0MightLost"])},
                    {
                        "combatInfo", new Hash()
                        {
                            { "fought",fought_s0},
                            { "servived", serviced_s0},
                            { "death", death_s0},
                            { "injured", injured_s0}
                        }
                    },
                    {
                        "boosets", new Hash()
                        {
                            { "attack", _Global.INT64(g_data["playerBoost"]["s0"]["atkBoost"])},
                            { "life", _Global.INT64(g_data["playerBoost"]["s0"]["lifeBoost"])},
                            { "speed", _Global.INT64(g_data["newEmailInfo"]["s0SpeedBoost"])},
                            { "load", _Global.INT64(g_data["newEmailInfo"]["s0LoadBoost"])},
                            { "marchSize", _Global.INT64(g_data["newEmailInfo"]["s0MarchSizeBoost"])},
                            { "foeLf", _Global.INT64(g_data["playerBoost"]["s0"]["lifeFoeBoost"])},
                            { "foeAtk", _Global.INT64(g_data["playerBoost"]["s0"]["atkFoeBoost"])}
                        }
                    }
                }
            }
        };
        // The panels receive a HashObject, the same type as the incoming report.
        var data = new HashObject(o);

        // Each combat panel gets only its own side's entry.
        combatinfoDetail_Left.refresh(data["attack"]);
        combatinfoDetail_right.refresh(data["enemy"]);
        // Both boost panels get the whole object plus a flag: true for the attacker's panel on the
        // left, false for the defender's on the right.
        BoostsDetail_left.refresh(data,true);
        BoostsDetail_right.refresh(data,false);
        // Captions are set again from localized keys on every Refresh.
        title_combat.txt = Datas.getArString ("WorldBoss.Report_Text3");
        title_boosts.txt = Datas.getArString("BattleReport.Boost");
        detailBtn.txt = Datas.getArString("BattleReport.Details");
        knightBtn.txt = Datas.getArString("BattleReport.KnightInfo");
        composeBtn.txt = Datas.getArString("BattleReport.HeroInfo");
        logBtn.txt = Datas.getArString("BattleReport.Log");
    }
}
