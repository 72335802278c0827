/*
 * Serializable plain data record: an int ID plus five long fields, no behavior.
 */
using System;

[Serializable]
public class ResourceInfo
{
	public int ID;

	public long count;

	public long baseProduct;

	public long upkeep;

	public long boostTime;

	public long cap;
}
