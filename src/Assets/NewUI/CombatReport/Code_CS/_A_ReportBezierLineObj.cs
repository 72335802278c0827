/*
 * Builds a line chart of per-round values for a battle report. refresh reads the values out of a
 * HashObject, sorts them from largest to smallest and scales them into pixel points inside the
 * line label's rect. It then sets which axis labels show, based on the largest value, and adds
 * tick labels along the x axis. Finally it passes the points to TextureMgr, whose callback SetLine
 * puts the finished texture on the line label. Draw only draws lineObj, which holds the tick
 * labels refresh adds.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class ReportBezierLineObj:UIObject
{
    public ComposedUIObj lineObj;
    public Label y0;
    public Label y1;
    public Label y2;
    public Label y3;
    public Label x0;
    public Label x1;
    public Label hengxian;
    public Label shuxian;
    public Label line;
    public Label hint;
    public Label titlelabel;
    public Label turns;
    /// <summary>
    /// Spacing between x-axis tick labels, in points; refresh overwrites it, so a later call starts
    /// from the last value chosen.
    /// </summary>
    public int oneXOffset=5;
    public override int Draw()
    {
        lineObj.Draw ();
        return 0;
    }
    public override void refresh(HashObject rnds)
    {
        var self = this;
        titlelabel.txt=Datas.getArString("BattleReport.BattleLog_GraphTitle");
        turns.txt=Datas.getArString ("BattleReport.BattleLog_Abscissa");
        var width = _Global.INT32(line.rect.width);
        var height = _Global.INT32(line.rect.height);
        var pois = new System.Collections.Generic.List<Vector3>();
        var rndes = (object[])_Global.GetObjectValues(rnds);
        var list = new System.Collections.Generic.List<long>();
        for(int i = 0; i <= rndes.Length - 1; i++)
        {
            var temp = _Global.INT64(rndes[i]);
            list.Add(temp);
        }
        // Sorts in descending order, so list[0] is the maximum and the plotted curve never rises;
        // rnds must hold at least one value for list[0].
        list.Sort((a, b) => {

            long atemp = _Global.INT64(a);
            long btemp = _Global.INT64(b);
            return (int)(btemp - atemp);
        });
        var max = _Global.INT64(list[0]);
        var countMax = list.Count-1;
        
        // Pixels per unit of value, e.g. height 200 and max 400 give 0.5.
        var tempHeight = _Global.DOULBE64(height / _Global.DOULBE64(max));
        // A single value gives a width step of 0, so its only point sits at x 0.
        var tempWidth = countMax > 0 ? _Global.DOULBE64(width / _Global.DOULBE64(countMax)) : 0;
        
        for(int i = 0; i <= countMax; i++)
        {
            int xx = (int)Mathf.Ceil((float)(tempWidth * i));
            int yy = (int)Mathf.Ceil((float)(tempHeight * _Global.INT64(list[i])));
            var poi = new Vector3(xx, yy, 0);
            pois.Add(poi);
        }
    
        // Values of 1 or 2 hide the one-third and two-thirds labels, since these would round down
        // to equal values.
        if(max < 3 && max > 0)
        {
            self.LabelSetVisible(true);
            y1.SetVisible(false);
            y2.SetVisible(false);
            hint.SetVisible(false);
        }
        else if(max == 0)
        {
            self.LabelSetVisible(false);
            hint.SetVisible(true);
            hint.txt=Datas.getArString("BattleReport.BattleLog_NoTroop");
        }
        else
        {
            self.LabelSetVisible(true);
            hint.SetVisible(false);
            if(countMax>oneXOffset)
            {
                if(countMax>=0&&countMax<=50)
                    oneXOffset=5;
                else if(countMax>50&&countMax<=100)
                    oneXOffset=10;
                else if(countMax>100&&countMax<=150)
                    oneXOffset=15;
                
                var ten = countMax / oneXOffset;
                for(int i = 1; i < ten; i++)
                {
                    var newTempLabel = MonoBehaviour.Instantiate(x0) as Label;
                    newTempLabel.Init ();
                    newTempLabel.gameObject.transform.parent = this.gameObject.transform;
                    // Places each copy of x0 at its point's x, shifted by a fixed -88.
                    newTempLabel.rect.x=(float)(-88+  tempWidth * i*oneXOffset);
                    newTempLabel.txt=(i*oneXOffset).ToString ();
                    lineObj.newComponent.Add(newTempLabel);
                }
            }
        }
        // A single value gets two more points along the top edge, so the canvas has a line to
        // draw.
        if(countMax == 0)
        {
            var tempPoi = new Vector3(0, height, 0);
            var tempPoi1 = new Vector3(width, height, 0);
            pois.Add(tempPoi);
            pois.Add(tempPoi1);
        }
        
        // Y labels show a third, two thirds and all of max, e.g. 900 gives 300, 600, 900.
        long temps = _Global.INT64(max / 3f);
        
        y1.txt=_Global.NumSimlify(_Global.INT64(temps));
        y2.txt=_Global.NumSimlify(_Global.INT64(temps * 2));
        y3.txt=_Global.NumSimlify(_Global.INT64(max));
        x1.txt=countMax.ToString();
        TextureMgr.instance().RegisterDrawTextureOKFunc(SetLine);
        TextureMgr.instance().InitCanvas(pois, width, height);   
    }
    void SetLine()
    {
        this.line.mystyle.normal.background = TextureMgr.instance().m_texure;
    }
    void LabelSetVisible(bool flag)
    {
        hint.SetVisible(flag);
        y0.SetVisible(flag);
        y1.SetVisible(flag);
        y2.SetVisible(flag);
        y3.SetVisible(flag);
        x0.SetVisible(flag);
        x1.SetVisible(flag);
        hengxian.SetVisible(flag);
        shuxian.SetVisible(flag);
        line.SetVisible(flag);
        turns.SetVisible(flag);
        titlelabel.SetVisible(flag);
    }
}
