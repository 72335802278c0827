/*
 * Lays out and draws one settings row: a title, a select button, a full-row default button, a
 * divider line and an optional description. A fixed layout is applied in Init unless ManualSized
 * is set after Awake, and SetClickFunc sends clicks on either button to the same callable.
 */
using UnityEngine;





[System.Serializable]
public class SettingItem :    FullClickItem {

   #region  init
#pragma warning disable 0219

    
    
    /// <summary>
    /// Awake sets this back to false. Setting it to true after Awake and before Init keeps any
    /// rects assigned by hand instead of the fixed layout.
    /// </summary>
    [HideInInspector]  public  bool     ManualSized = false ;
#pragma warning restore 0219    

        public  override   void  Awake()
        {
            base.Awake();
            ManualSized = false ;

        }
      
        public  override   void  Init()
        {
            
            if(!ManualSized)
            {
                // The fixed layout is in pixels relative to the row group. The row is 540 wide and
                // 70 high, the divider sits at y 66, and the select button is at the right edge.
                line.rect = new Rect(-3, 66 , 500 , 4) ;
                title.SetNormalTxtColor(FontColor.Setting_Item_Title);
                title.rect = new Rect(35, 0, 400, 70);
                btnSelect.rect = new Rect(455, 13, 43, 43);
                rect.x=0;
                rect.width = 540;
                rect.height = 70;
                btnDefault.rect = new Rect(4,0, 505 , 70);
            }
            
        }
   #endregion



      
   
   #region  Draw
        
        
        
        /// <summary>
        /// Returns 0 whether the row is drawn or skipped. Each rect is relative to this row's rect
        /// because of the enclosing group.
        /// </summary>
        public   override int   Draw()
        {
           if(!this.isVisible())  
               return 0 ;
           
            GUI.BeginGroup(rect);
            // Description is optional and drawn first, so the default button, title and other
            // parts are drawn over it.
            if(description)  description.Draw();
            DrawDefaultBtn();
            title.Draw();
            btnSelect.Draw();
            line.Draw();
                    
            GUI.EndGroup();
                 
           return 0 ;
        }

        
        /// <summary>
        /// Both buttons get separate wrappers around the same Boo callable. Tapping either one
        /// calls clickFunc with the button's click parameter as its single argument.
        /// </summary>
        public   override void  SetClickFunc( Boo.Lang.ICallable   clickFunc  )
        {
            btnSelect.OnClick = new System.Func<object, object>( 
                delegate(object obj)
                {
                     return clickFunc.Call( new object[]{obj});
                }
            );
            
            
            btnDefault.OnClick = new System.Func<object, object>( 
                delegate(object obj)
                {
                     return clickFunc.Call( new object[]{obj});
                }
            );
            
        
        }
    #endregion
         
}
