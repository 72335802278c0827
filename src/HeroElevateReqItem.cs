/*
 * Draws one requirement row in the elevate popup: the item's icon, name and description, an
 * owned/required count, and a satisfied or unsatisfied marker. Init creates the icon tile with no
 * name, and SetRowData later sets that name from the item id.
 */
using UnityEngine;


[System.Serializable]
public class HeroElevateReqItem : ListItem
{
    public Label l_Enough;
    public Label l_line;
    public Label l_Own;
    
    private KBN.HeroElevateReqItem reqItem  = null;

    // Use this for initialization
	public override void Init () 
	{
        // The tile starts unnamed; SetRowData sets its name for each row.
        icon.tile   = TextureMgr.instance().ItemSpt().GetTile(null);
        icon.useTile    = true;
        
        l_line.setBackground("between line_list_small", TextureType.DECORATION);
    }
    
    public override int Draw ()
    {
        // Children are drawn inside the row's rect, so their positions are relative to it.
        GUI.BeginGroup(rect);

            icon.Draw();
            title.Draw(); 
            l_Enough.Draw();
            
            description.Draw();
            l_Own.Draw(); 
            
            l_line.Draw();
      
        GUI.EndGroup();
        
        return 0;
	}
    
     public override void SetRowData(object data)
     {
         reqItem    = data as KBN.HeroElevateReqItem;
         
         // Data of any other type leaves the row showing its previous contents.
         if(reqItem == null)
            return;

         icon.tile.name = TextureMgr.instance().LoadTileNameOfItem(reqItem.ID);
         
         description.txt    = KBN.Datas.getArString("itemDesc.i"+reqItem.ID);
         
         title.txt          = KBN.Datas.getArString("itemName.i"+reqItem.ID);
         // For example, CurNum 3 and ReqNum 5 show the Own text followed by ": 3/5".
         l_Own.txt          =  KBN.Datas.getArString("Common.Own") + ": " + reqItem.CurNum + "/" + reqItem.ReqNum;
         
        
         
         // Equal counts are treated as satisfied, matching the menu's CurNum < ReqNum shortage
         // test.
         if(reqItem.CurNum >= reqItem.ReqNum)
         {
            l_Own.SetNormalTxtColor(FontColor.Green);
            l_Enough.setBackground("icon_satisfactory", TextureType.ICON);
         }
         else
         {
            l_Own.SetNormalTxtColor(FontColor.Red_Item_Name);
            l_Enough.setBackground("icon_unsatisfactory", TextureType.ICON);
         }
     }
}
