/*
 * A settings sub-menu that places one GeneralSetting panel in a scroll view. It is added and laid
 * out on each push and cleared on pop.
 */
using UnityEngine;


[System.Serializable]
public class SoundSubMenu : SubMenu {


    public   ScrollView         scrollView;
    public   GeneralSetting     generalSetting;
     





    public   override void    Init(ComposedMenu parent  )
    {
        base.Init(parent);
         title.txt = KBN.Datas.getArString("Settings.GeneralSetting");                             
         scrollView.Init();
    }
        
        
    public   override void  OnPush( object param)
    {
        generalSetting.Init();
        // Init and SetUIData(null) run on every push, before the panel is added and laid out.
        generalSetting.SetUIData(null) ;
        scrollView.addUIObject(generalSetting);
        scrollView.AutoLayout();
        scrollView.MoveToTop();
        
    }
    
    public override  void   OnPop ()
    {
        // Clearing on pop stops each push from adding the panel to the scroll view again.
        scrollView.clearUIObject();
    }
    
    public  override  void   Update()
    {
        scrollView.Update();
 
    }
    
    
    public override void DrawItem()
    {
        title.Draw();
        btnBack.Draw();
        scrollView.Draw();
        
    }
    
    
    public override  void  DrawBackground ()
    {
        
        
    }

    
 
}
