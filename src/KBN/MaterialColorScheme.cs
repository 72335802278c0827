/*
 * Keeps one shared set of tints by category and applies it to renderers. The GameObject overload
 * collects the Renderers under an object and hands each to the single-renderer overload. That
 * overload writes the category's tint while useScheme is on and white otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A seasonal color scheme (the server's "halloweenColorScheme" setting) that tints the city and
	// field buildings and backgrounds.
	public class MaterialColorScheme
	{
		public static MaterialColorScheme instance = new MaterialColorScheme();

		/// <summary>
		/// Read on each apply, so turning it off and applying again paints white and clears a tint
		/// set earlier.
		/// </summary>
		public bool useScheme;

		private Dictionary<string, Color> tints = new Dictionary<string, Color>();

		public MaterialColorScheme()
		{
			tints["CityBuilding"] = new Color(0.85f, 0.7f, 0.55f, 1f);
			tints["FieldBuilding"] = new Color(0.85f, 0.7f, 0.55f, 1f);
			tints["CityBackground"] = new Color(0.6f, 0.5f, 0.65f, 1f);
			tints["FieldBackground"] = new Color(0.6f, 0.5f, 0.65f, 1f);
		}

		private Color tintOf(string category)
		{
			Color c;
			// An unknown category yields white, which means no tint.
			return tints.TryGetValue(category, out c) ? c : Color.white;
		}

		public void ApplyColorScheme(Renderer renderer, string category)
		{
			if (renderer == null)
			{
				return;
			}
			renderer.material.color = useScheme ? tintOf(category) : Color.white;
		}

		public void ApplyColorScheme(GameObject obj, string category)
		{
			if (obj == null)
			{
				return;
			}
			Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				ApplyColorScheme(renderers[i], category);
			}
		}
	}
}
