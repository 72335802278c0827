/*
 * Shows a popup that renames either a knight or, when pushed with type "equip", a piece of gear,
 * then sends the new name to the server. OnPush reads the id, type and, for gear, the current name
 * and a completion callable from a Hashtable; the stored kid and type later pick which request
 * OnSubmit sends and which result handler runs. ResultCallback and ErrorCallback wrap C# delegates
 * as Boo callables so the network layer can invoke them.
 */
using System;
using System.Collections;
using CityId = System.Int32;

[System.Serializable]
public class RenameKnightMenu : PopMenu {
	public Button btnSubmit;
	public Button btnCancel;
	
	public Label line;
	public Label description;
	public Label limit;
    public Label hint;
    public TextField txtField;
	/// <summary>
	/// Id of the knight or gear item being renamed, set in OnPush and reused by OnSubmit and the
	/// gear result handler.
	/// </summary>
	public int kid;
	/// <summary>
	/// Holds the general list's scroll offset across the list rebuild after a successful knight
	/// rename.
	/// </summary>
	public float offset;
	public string type = null;
	/// <summary>
	/// Gear-mode callable that is invoked with the new name and a flag once a rename succeeds.
	/// </summary>
	public Boo.Lang.ICallable action;
	public RenameKnightMenu():base (){
	}
	
	public override void Init (){
		base.Init();
		
		btnSubmit.Init();
		btnCancel.Init();
		line.Init();
		description.Init();
		title.Init();
		limit.Init();
        hint.Init();

		btnSubmit.txt = KBN.Datas.getArString("Common.Submit");
		btnCancel.txt = KBN.Datas.getArString("Common.Cancel");
		// Both the limit label and the field's maxChar use the same MaxPlayerNameCharactor value,
		// so the hint matches what the field enforces.
		limit.txt = String.Format(KBN.Datas.getArString("RenameKnight.CharactorLimit"), KBN.GameMain.instance().MaxPlayerNameCharactor.ToString());
		
		btnSubmit.OnClick = new System.Action(OnSubmit);
		btnCancel.OnClick = new System.Action(OnCancel);

		txtField.maxChar = KBN.GameMain.instance().MaxPlayerNameCharactor;

	}
	
	public override void OnPush (object param){
		base.OnPush (param);
		txtField.ClearField();

		Hashtable ht = param as Hashtable;

		kid = KBN._Global.INT32(ht["kid"]);
		type = (ht["type"]==null)?(null): ht["type"].ToString();

		// Any type other than "equip", including null, is treated as a knight rename.
		if( type != "equip" )
        {
			title.txt = KBN.Datas.getArString("RenameKnight.Title");
			hint.txt = KBN.Datas.getArString("RenameKnight.Changename");
            description.txt = KBN.Datas.getArString("RenameKnight.Description");

            string name = General.instance().getKnightName(kid);
            string knightShowName = KBN.General.singleton.getKnightShowNameById(kid);

            // The field was cleared above, so it stays empty when the stored name equals the
            // display name and is prefilled only when they differ.
            if (name != knightShowName)
            {
                txtField.txt = General.instance().getKnightName(kid);
            }
		}
		else
        {	
			title.txt = KBN.Datas.getArString("Gear.rename_title");
			hint.txt = KBN.Datas.getArString("Gear.rename_desc1");
			description.txt = KBN.Datas.getArString("Gear.rename_desc2");	
			string name = (ht["name"]==null)?(null): ht["name"].ToString();
			object act = ht["act"];
			// The act value is coerced to a Boo callable when it is not one already.
			if (!(act is Boo.Lang.ICallable)) act = Boo.Lang.Runtime.RuntimeServices.Coerce(act, typeof(Boo.Lang.ICallable));
			action = (Boo.Lang.ICallable)act;
			txtField.txt = name;	
		}
	
	}
	
	public override void OnPop (){
		base.OnPop ();
	}
	
	public override void DrawItem (){
        btnSubmit.Draw();
        btnCancel.Draw();
        line.Draw();
        description.Draw();
        limit.Draw();
        hint.Draw();
        txtField.Draw();
	}
	
	void OnSubmit(){
        // The length is checked again here, and an over-long name shows an error without sending
        // any request.
        if (txtField.txt.Length > KBN.GameMain.instance().MaxPlayerNameCharactor)
		{
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.NameNotAllowed") );
			return;
		}
		Boo.Lang.ICallable okCallback = null;
		if(type != "equip") okCallback = new ResultCallback(delegate(HashObject result) {
			if( Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value) ) {
                string knightRemark = result["newKnightRemark"].Value.ToString();
                int knightId = KBN._Global.INT32(result["knightId"].Value);
                // An empty remark from the server falls back to the knight's display name before
                // it is stored.
                if (knightRemark == string.Empty) knightRemark = KBN.General.singleton.getKnightShowNameById(knightId);
				General.instance().setKnightName(knightId, knightRemark);
				MenuMgr mgr = MenuMgr.getInstance();
				GeneralMenu generalMenu = mgr.getMenu("GeneralMenu") as GeneralMenu ;
                if (generalMenu)
                {
                    offset = generalMenu.generalTab.generalList.m_nOffSet;
                    generalMenu.generalTab.setListData(General.instance().getGenerals());
                    generalMenu.generalTab.generalList.Update();
                    // The saved offset is written back after setListData and Update, so the list
                    // keeps its scroll position.
                    generalMenu.generalTab.generalList.m_nOffSet = (int)offset;
                }
                mgr.PopMenu("");
			}
		});
		else okCallback = new ResultCallback(delegate(HashObject result) {
			if( Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value) ) {
				string newRemark = result["newRemark"].Value.ToString();
				Weaponry weaponry = GearManager.Instance().GearWeaponry;
				Arm arm = weaponry.GetArm(kid);
				bool b_default_name = true;
                // For gear, an empty remark is replaced by the localized default gear name, and
                // the flag becomes false so RemarkName is cleared rather than set to that default.
                if (newRemark == string.Empty && arm != null)
                {
					newRemark = KBN.Datas.getArString("gearName.g" + arm.GDSID);
					b_default_name = false;
                }
                if (!string.IsNullOrEmpty(newRemark) && arm != null)
                {
                    if (b_default_name)
                        arm.RemarkName = newRemark;
                    else
                        arm.RemarkName = null;

					if(action != null) action.Call(new object[] { newRemark, b_default_name });
				}				
			}
			// Unlike the knight handler, this one pops the menu even when the result is not ok.
			txtField.startInput = OnClickTextField;
			
			MenuMgr.getInstance().PopMenu("");
		});
		
		Boo.Lang.ICallable errCallback = new ErrorCallback(delegate(String errorMsg, String errorCode){
	        // The server error code picks the localized message key, for example code 5 gives
	        // "Error.err_5".
	        ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.err_" + errorCode) );
			
		});
		
		//setting request
		if(type != "equip")
		UnityNet.renameKnightName( txtField.txt,  kid , okCallback, errCallback );
		else
		UnityNet.renameEquip(kid, txtField.txt, okCallback, errCallback);
	}
	
	void OnCancel(){
		MenuMgr.getInstance().PopMenu("RenameKnightMenu");
	}

    void OnClickTextField()
    {
        txtField.ClearField();
        txtField.clearKeyboardTxt();
    }

	/// <summary>
	/// Adapts a HashObject handler to the Boo callable interface by casting the first argument and
	/// returning null.
	/// </summary>
	private sealed class ResultCallback : Boo.Lang.ICallable {
		private readonly Action<HashObject> handler;

		public ResultCallback(Action<HashObject> handler){
			this.handler = handler;
		}

		public object Call(object[] args){
			handler((HashObject)args[0]);
			return null;
		}
	}

	private sealed class ErrorCallback : Boo.Lang.ICallable {
		private readonly Action<String, String> handler;

		public ErrorCallback(Action<String, String> handler){
			this.handler = handler;
		}

		public object Call(object[] args){
			handler((String)args[0], (String)args[1]);
			return null;
		}
	}
}
