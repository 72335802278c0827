using System;
using System.Collections;

[Serializable()]
public class FTEBaseVO
{
    public Hashtable rawData;
    public FTEBaseVO()
    {
    }


    // Metoda getInt jest **wirtualna** (może być nadpisana przez klasy potomne).
    // Pobiera VALUE z MIEJSCA wskazanego przez PATH i zamienia na int.
    // Działanie: Pobiera int z miejsca wskazanego przez ścieżkę.
    public virtual int getInt(string keyPath)
    {
        return KBN._Global.INT32(getValue(keyPath));
    }

    public virtual long getLong(string keyPath)
    {
        return KBN._Global.INT64(getValue(keyPath));
    }

    public virtual float getFloat(string keyPath)
    {
        return KBN._Global.FLOAT(getValue(keyPath));
    }

	/// <summary>
	/// 获取string.
	/// </summary>
	/// <returns>如果这个字段不存在返回null</returns>
	/// <param name="keyPath">Key.</param>
    public virtual string getString(string keyPath)
    {
        var val = getValue(keyPath);
        if (!Boo.Lang.Runtime.RuntimeServices.ToBool(val)) return null;
        if (val is HashObject)
        {
            return ((((HashObject)val)).Value + string.Empty);
        }
        return val + string.Empty;
    }

    public virtual object getValue(string keyPath)
    {
        return getValue(rawData, keyPath);
    }

	/// <summary>
	/// 从Hashtable中根据以“.”分割的key path返回某一段的值<c>Hashtable</c>.
	/// </summary>
	/// <returns>如果key path无效，返回null</returns>
	/// <param name="data">最顶层的Hashtable.</param>
	/// <param name="keyPath">Key path.</param>
    protected virtual object getValue(Hashtable data, string keyPath)
    {
        var strs = keyPath.Split('.');
        object ret = data;
        string inner;
        for (int i = 0, len = strs.Length; i < len; i++)
        {
            inner = strs[i];
            if (ret as Hashtable != null)
            {
                ret = ((Hashtable)ret)[inner];
            }
            if (ret == null)
            {
                break;
            }
        }
        return ret;
    }

	/// <summary>
	/// 获取列表,用itemVOCreater创建列表。 
	/// 像dragon，created_list这样的key。
	/// </summary>
	/// <returns>返回的列表里面的VO没有调用mergeDataFrom，从服务器来的最原始的数据还是没有解析，如果需要解析，需要重载itemVOCreater来指定解析器。</returns>
	/// <param name="key">Key.</param>
    public virtual UnityScript.Lang.Array getList(string key)
    {
        var arr=rawData[key] as UnityScript.Lang.Array;
        UnityScript.Lang.Array list = null;
        if (arr!=null)
        {
            FTEBaseVO ball = null;
            list = new UnityScript.Lang.Array();
            for (int i = 0; i < arr.length; i++)
            {
                ball = itemVOCreater(key);
                if (ball == null) continue;
                ball.mergeDataFrom(arr[i]);
                list.push(ball);
            }
        }
        return list;
    }

    public virtual FTEBaseVO itemVOCreater(string key)
    {
        return null;
    }

    // Metoda mergeDataFrom jest **wirtualna** (może być nadpisana przez klasy potomne).
	// Daje obiektowi dane z "src".
	// Działanie: Ustawia rawData na dane z src (nadpisuje).
    public virtual void mergeDataFrom(object src)
    {
        rawData = src as Hashtable;
    }

	/// <summary>
	/// 用分隔符从字符串里解析整形数组.
	/// 字符串内的值必须能转换为整数int.
	/// </summary>
	/// <returns>整形数组.</returns>
	/// <param name="str">要解析的字符串.</param>
	/// <param name="split">分隔符</param>
    public virtual UnityScript.Lang.Array getIntArrayFromString(string str, char split)
    {
        var strs = str.Split(split);
		int val=0;
        var ret = new UnityScript.Lang.Array();
        foreach (string s in strs)
        {
            if (s == null || s.Trim().Length < 1) continue;
            val= KBN._Global.INT32(s);
			ret.push(val);
        }
        return ret;
    }
}
