using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace KBN
{
	// The world map's base tiles kept in memory (and on disk): one byte a tile, the tile level in
	// the low 4 bits and the resource type in the high 4, from getBaseMapInfo.php
	// ({ ok, width, height, md5, data: base64 bytes, row by row }); plus the names the map shows
	// that changed since (city renames, player renames).
	public class MapMemCache
	{
		private static MapMemCache singleton;

		private byte[] baseTiles = new byte[0];
		private int width;
		private int height;
		private Dictionary<long, string> cityNames = new Dictionary<long, string>();
		private Dictionary<uint, string> userNames = new Dictionary<uint, string>();

		public static MapMemCache instance()
		{
			if (singleton == null)
			{
				singleton = new MapMemCache();
				singleton.loadFromDisk();
			}
			return singleton;
		}

		private static string cachePath()
		{
			int world = Datas.singleton == null ? 0 : Datas.singleton.worldid();
			return GameMain.GetApplicationDataSavePath() + "/basemap_" + world + ".txt";
		}

		private void loadFromDisk()
		{
			string path = cachePath();
			if (!File.Exists(path))
			{
				return;
			}
			HashObject saved = new JSONParse().Parse(File.ReadAllText(path));
			if (saved != null)
			{
				apply(saved);
			}
		}

		private void apply(HashObject result)
		{
			width = _Global.INT32(result["width"]);
			height = _Global.INT32(result["height"]);
			string data = _Global.GetString(result["data"]);
			baseTiles = string.IsNullOrEmpty(data) ? new byte[0] : Convert.FromBase64String(data);
		}

		public void SetBaseTileDatas(HashObject result)
		{
			apply(result);
			File.WriteAllText(cachePath(), result.ToString());
			int world = Datas.singleton == null ? 0 : Datas.singleton.worldid();
			PlayerPrefs.SetString("mapMD5" + world, _Global.GetString(result["md5"]));
		}

		// Map coordinates start at 1.
		public void GetBaseTile(int x, int y, ref byte baseTile)
		{
			int index = (y - 1) * width + (x - 1);
			if (width <= 0 || x < 1 || y < 1 || x > width || y > height || index >= baseTiles.Length)
			{
				baseTile = 0;
				return;
			}
			baseTile = baseTiles[index];
		}

		public void ByteToValue(byte baseTile, ref int tileLv, ref int resType)
		{
			tileLv = baseTile & 0x0f;
			resType = (baseTile >> 4) & 0x0f;
		}

		public void onCityNameChanged(int x, int y, string newName)
		{
			cityNames[((long)x << 32) | (uint)y] = newName;
		}

		public void onUserNameChanged(uint userId, string newName)
		{
			userNames[userId] = newName;
		}
	}
}
