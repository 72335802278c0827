/*
 * Supplies the outpost-specific data and actions for the base KBN.OutpostTroopsDeployment. It
 * lists the marches stationed at an outpost as MarchData, fetches a march's hero details on demand
 * before pushing the detail view, and recalls a march and then refreshes the data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class OutpostTroopsDeployment : KBN.OutpostTroopsDeployment
{
	protected override List<MarchData> GetDeploymentMarches() {
		// Keeps only MarchVO entries whose type is outpost-return and whose raw marchStatus equals
		// STATION. Entries of any other type are rejected.
		var _deployMarchArray = March.instance().getMarchListByFilter(( obj) => {
			MarchVO _vo = obj as MarchVO;
			return _vo != null && _vo.marchType == (int)MarchVO.MarchType.MARCH_OUTPOST_RETURN && KBN._Global.INT32(_vo.rawData["marchStatus"]) == (int)MarchVO.MarchStatus.STATION;
		});
		
		List<MarchData> marchDatas = new List<MarchData>();
		for(int i = 0; i < _deployMarchArray.Count; i++) {
			MarchVO _vo = _deployMarchArray[i] as MarchVO;
			if(_vo == null) continue;
			MarchData _data = new MarchData();
			_data.marchId = _vo.marchId;
			_data.marchType = _vo.marchType;
			_data.cityId = _vo.cityId;
			_data.knightShowName = _vo.knightShowName;
			_data.knightTexName = _vo.knightTexName;
			_data.rawData = _vo.rawData;
			// Left null here. RequestDataAndPushMarchDetail fills it from the server reply.
			_data.heroData = null;
			marchDatas.Add(_data);
		}
		
		return marchDatas;
	}

	protected override void RequestDataAndPushMarchDetail(MarchData data){
		RallyPoint.instance().viewMarch(data.marchId,( HashObject result )=>{
			// On a reply that is not ok, nothing is pushed and heroData stays unset.
			if(KBN._Global.GetBoolean(result["ok"])) {
				data.heroData = result["march"];
				if(OnPushMarchDetail != null) OnPushMarchDetail(data);
			}
		});
	}

	protected override void RecallMarch(MarchData data) {
		RallyPoint.instance().recall(data.marchId, data.marchType, data.cityId,( HashObject result ) => {
			// Refreshes whatever the recall reply contains, without checking its ok flag.
			UpdateData();
		});
	}

}
