/*
 * Panel for a workshop recipe that must be studied before crafting. updateData fills the name,
 * description, picture and requirement list from the recipe data, and enables the study button
 * only when every requirement is met. Pressing study sends a request for the stored recipeId; on
 * success the recipe is marked studied and the back callback fires with 1. Init must run before
 * updateData, because it creates the requirement panel that updateData fills.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class StudyContent : UIObject {
	public Button btn_back;
	public Label l_title;
	public ItemPic itemPic;
	public Label l_lock1;
	public Label l_lock2;
	public Label l_name;
	
	public Label l_description;
	
	public Label l_requirement;
	
	public Button btn_study;
	public Label l_bg;
	public Label l_line1;
	
	public RequireContent clone_requirecon;
	protected RequireContent requirecon;
	
	public System.Action<int> f_click_callBack;
	
	protected UnityScript.Lang.Array requirements;
	
	protected bool req_ok = false;
	
	private HashObject m_data = null;
	
	public StudyContent()
	{
		
	}
	
	
	public override void Init()
	{
		// Clones the requirement template so each panel owns its own copy, which Clear later
		// destroys.
		requirecon = (RequireContent)Object.Instantiate(clone_requirecon);
		requirecon.rect.y = 448;
		
		btn_back.OnClick = new System.Action(OnBack);
		btn_study.OnClick = new System.Action(OnStudy);
		btn_study.txt = Datas.getArString("Common.Study");
		
		requirecon.Init();
		
		l_requirement.txt = Datas.getArString("Workshop.StudyRequirement");
	}
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		l_bg.Draw();
		l_line1.Draw();
		btn_back.Draw();
		btn_study.Draw();
		l_title.Draw();
		l_name.Draw();
		itemPic.Draw();
		l_lock1.Draw();
		l_lock2.Draw();
		l_description.Draw();
		l_requirement.Draw();		
		requirecon.Draw();
		
		GUI.EndGroup();
		
		return 0;
	}
	
	private void OnBack()
	{
		// The callback receives 1 so the owning menu knows the study panel is the one closing.
		if( f_click_callBack != null )
			f_click_callBack(1);
	}
	
	private void OnStudy()
	{
		WorkShop.instance().reqRecipeStudy(_Global.GetString(m_data["recipeId"]), new System.Action<HashObject>(this.OnStudySuccess));
	}
	
	public override void OnStudySuccess(HashObject param)
	{
		// Replies without a recipeId are ignored, and the panel stays open.
		if( param == null || param["recipeId"] == null )
			return;
		
		WorkShop.instance().setRecipeStudyStatus(_Global.GetString(param["recipeId"]), "1");
		OnBack();
	}

	private void playEndSound()
	{
		this.Invoke("playSound", 1.5f);
	}
	
	private void playSound()
	{
		SoundMgr.instance().PlayEffect("end_construction", "Audio/");
	}
	
	public override void updateData (HashObject  data)
	{
		
		m_data = data;
		
		int equipmentID = _Global.INT32(m_data["reward"]["id"]);
		l_title.txt = Datas.getArString("itemName.i" + equipmentID );
		l_name.txt = Datas.getArString("itemName.i" + equipmentID);
		
		l_description.txt = Datas.getArString("itemDesc.i" + equipmentID );
		
		itemPic.SetId( equipmentID );
		
		requirements = WorkShop.instance().getStudyRequirements(_Global.GetString(m_data["recipeId"]));
		requirecon.showRequire( requirements.ToBuiltin( typeof(Requirement) ) as Requirement[]);
		
		bool flagCanLearn = true;
		Requirement check = null;
		// Stops at the first requirement whose ok is neither the bool true nor the string "true".
		// For example, ok values true, "true", false give a grey, disabled study button.
		for( int i = 0; i < requirements.length; i++ )
		{
			check = requirements[i] as Requirement;
			if( !object.Equals(check.ok, true) && !object.Equals(check.ok, "true") )
			{
				flagCanLearn = false;
				break;
			}
		}
		if( flagCanLearn )
		{
			btn_study.changeToBlueNew();
			btn_study.SetDisabled(false);
		}
		else
		{
			btn_study.changeToGreyNew();
			btn_study.SetDisabled(true);
		}
	}

	public override void Clear()
	{
		requirecon.Clear();
		TryDestroy(requirecon);
	}
}
