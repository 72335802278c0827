using System;
using UnityEngine;

namespace KBN
{
	// The hooks of ListItem that name types of other parts of the game (its screens' own types, or
	// types other parts still write). They are a part of their own so that ListItem.cs joins the
	// build before those: this file joins with the screens that override these hooks.
	public partial class ListItem
	{
		public virtual void SetDisplayNameType(global::PveLeaderListItem.DISPLAYE_NAME_TYPE _type)
		{
		}

		public virtual void SetJudgeType(global::PveLeaderListItem.JUDGE_TYPE _type)
		{
		}

		protected global::KnightInfoEquipItem.VisitSourceType _visitSource;
		public virtual global::KnightInfoEquipItem.VisitSourceType VisitSource
		{
			get
			{
				return _visitSource;
			}
			set
			{
				_visitSource = value;
			}
		}
	}
}
