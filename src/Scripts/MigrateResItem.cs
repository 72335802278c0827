/*
 * Draws one row of a type/bring/own table from a MigrateRoleInfo.BringResData and formats its
 * numbers; the screens that show resources, gems and troop limits all reuse it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MigrateResItem : ListItem {


	public MigrateRoleInfo.BringResData m_data;
	public Label m_icon;
	public Label m_line;
	public Label m_name;
	public Label m_bring;
	public Label m_own;

	#region implement overrides

	public override void Init() {
		base.Init();
	}


	public override void DrawItem(){
		m_line.Draw();
		m_icon.Draw();
		m_name.Draw();
		m_bring.Draw();
		m_own.Draw();
	}
	public override void SetIndexInList(int index) {
		// Even rows get the list background strip and odd rows get none, which gives alternating
		// stripes.
		if(index % 2 == 0){
			m_line.setBackground("popup_listbackground", TextureType.DECORATION);
			m_line.SetVisible(true);
		}else{
			m_line.SetVisible(false);
		}
	}

	public override void SetRowData(object data) {
		m_data = data as MigrateRoleInfo.BringResData;
		m_name.txt = m_data.typeName;

		// Resource rows get an icon and simplified numbers; the row whose name matches the
		// localized gem string gets full number formatting instead.
		if(m_data.isResource){
			m_icon.mystyle.normal.background = KBN.Resource.getResourceTexure( m_data.resourceType );
			m_bring.txt = KBN._Global.NumSimlify(m_data.bring);
			m_own.txt = KBN._Global.NumSimlify(m_data.own);
		}else{
			if(m_data.typeName == KBN.Datas.getArString("Migrate.Role_World_Gem")){
				m_bring.txt = KBN._Global.NumFormat(m_data.bring);
				m_own.txt = KBN._Global.NumFormat(m_data.own);
			}else{
				m_bring.txt = KBN._Global.NumSimlify(m_data.bring);
				m_own.txt = KBN._Global.NumSimlify(m_data.own);
			}
		}
	}
	#endregion implement overrides

}
