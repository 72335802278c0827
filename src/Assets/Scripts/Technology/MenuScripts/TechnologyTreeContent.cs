/*
 * Declares a serializable UI object that adds nothing to its base.
 */
using System;
using Boo.Lang;

[System.Serializable]
public class TechnologyTreeContent : UIObject
{
	
	public TechnologyTreeContent()
	{}
	
}
