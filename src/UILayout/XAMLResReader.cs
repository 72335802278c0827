/*
 * ReadFile parses the stream and hands the root element to ReadFrame, which builds the UIFrame and
 * passes each child element to ReadItem. ReadItem recurses through Grid elements and turns every
 * other element into a UIObjContainForLayout around the object Resolve finds by reflection. The
 * parent grid reads each child's Grid.Row, Grid.Column and span attributes to place it. When
 * reading yields no frame, the returned frame has CreateMissing set, so its FindItem hands out
 * empty grids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace UILayout
{
	// Reads a layout file (XAML-like XML):
	//   <UIFrame Width="640" Height="960">
	//     <Grid Name="Main" Rows="170,*" Cols="*" Grid.Row="0" Grid.Column="0" Grid.RowSpan="1" Grid.ColumnSpan="1">
	//       <UIObject Binding="@ThisMenu.menuHead" Grid.Row="0" HorizontalAlignment="FILL" VerticalAlignment="FILL" Lock="NONE"/>
	//     </Grid>
	//   </UIFrame>
	// A Binding names an entry of the dictionary the caller gives ("@ThisMenu") and a field or
	// property of it that holds the UI object. Empty or unreadable input gives an empty frame.
	public static class XAMLResReader
	{
		public static object ReadFile(Stream stream, Dictionary<string, object> bindings)
		{
			UIFrame frame = null;
			try
			{
				// Length throws on a stream that cannot seek; the catch below turns that, like
				// malformed XML, into the fallback frame.
				if (stream != null && stream.Length > 0)
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(stream);
					if (doc.DocumentElement != null)
						frame = ReadFrame(doc.DocumentElement, bindings);
				}
			}
			catch (Exception e)
			{
				KBN._Global.LogWarning("XAMLResReader: " + e.Message);
				frame = null;
			}
			if (frame == null)
			{
				frame = new UIFrame();
				frame.CreateMissing = true;
			}
			return frame;
		}

		private static string Attr(XmlElement e, string name, string dflt)
		{
			return e.HasAttribute(name) ? e.GetAttribute(name) : dflt;
		}

		private static int IntAttr(XmlElement e, string name, int dflt)
		{
			int v;
			// An absent or non-numeric attribute reads as empty text and falls back to dflt, so a
			// child without Grid.RowSpan spans 1.
			return int.TryParse(Attr(e, name, string.Empty), out v) ? v : dflt;
		}

		private static UIFrame ReadFrame(XmlElement root, Dictionary<string, object> bindings)
		{
			UIFrame frame = new UIFrame();
			frame.Name = Attr(root, "Name", string.Empty);
			float w;
			if (float.TryParse(Attr(root, "Width", string.Empty), out w))
				frame.Width = w;
			if (float.TryParse(Attr(root, "Height", string.Empty), out w))
				frame.Height = w;
			foreach (XmlNode n in root.ChildNodes)
			{
				XmlElement child = n as XmlElement;
				if (child != null)
					frame.AddItem(ReadItem(child, bindings));
			}
			return frame;
		}

		private static UILayoutItem ReadItem(XmlElement e, Dictionary<string, object> bindings)
		{
			if (e.Name == "Grid")
			{
				Grid g = new Grid();
				g.Name = Attr(e, "Name", string.Empty);
				// Rows="170,*" adds a fixed 170 and a share. Blank entries are skipped, so an
				// absent Rows attribute leaves the rows to be made by child placement or by
				// Offsets.
				foreach (string s in Attr(e, "Rows", string.Empty).Split(','))
				{
					if (s.Trim().Length > 0)
						g.AddRow(UISize.Parse(s));
				}
				foreach (string s in Attr(e, "Cols", string.Empty).Split(','))
				{
					if (s.Trim().Length > 0)
						g.AddCol(UISize.Parse(s));
				}
				foreach (XmlNode n in e.ChildNodes)
				{
					XmlElement child = n as XmlElement;
					if (child == null)
						continue;
					UILayoutItem item = ReadItem(child, bindings);
					if (item != null)
						g.AddItem(item, IntAttr(child, "Grid.Row", 0), IntAttr(child, "Grid.Column", 0), IntAttr(child, "Grid.RowSpan", 1), IntAttr(child, "Grid.ColumnSpan", 1));
				}
				return g;
			}
			// Any element not named Grid is read as an object, whatever its name. An unresolved
			// Binding gives a null object, which ObjToUI neither arranges nor collects.
			KBN.UIObject obj = Resolve(Attr(e, "Binding", string.Empty), bindings);
			UIObjContainForLayout c = new UIObjContainForLayout();
			c.Name = Attr(e, "Name", string.Empty);
			c.AddItem(ObjToUI.Cast(obj), 0,
				ParseEnum<UIObjContainForLayout.FillHorizon>(Attr(e, "HorizontalAlignment", "FILL")),
				ParseEnum<UIObjContainForLayout.FillVertical>(Attr(e, "VerticalAlignment", "FILL")),
				ParseEnum<UIObjContainForLayout.LockType>(Attr(e, "Lock", "NONE")));
			return c;
		}

		private static T ParseEnum<T>(string s) where T : struct
		{
			T v;
			// Matching ignores case. Unknown text gives the first member, NONE, so
			// HorizontalAlignment="Stretch" keeps the piece's own width at the cell's left.
			return Enum.TryParse<T>(s, true, out v) ? v : default(T);
		}

		// "@ThisMenu.field" -> the field (or property) of bindings["@ThisMenu"].
		private static KBN.UIObject Resolve(string binding, Dictionary<string, object> bindings)
		{
			if (string.IsNullOrEmpty(binding) || bindings == null)
				return null;
			// Only the first dot splits. "@ThisMenu.menuHead" gives key "@ThisMenu" and member
			// "menuHead", while "a.b.c" looks for a member named "b.c" and finds none. With no
			// dot, the entry itself must be the object.
			int dot = binding.IndexOf('.');
			string key = dot < 0 ? binding : binding.Substring(0, dot);
			object target;
			if (!bindings.TryGetValue(key, out target) || target == null)
				return null;
			if (dot < 0)
				return target as KBN.UIObject;
			string member = binding.Substring(dot + 1);
			Type t = target.GetType();
			// Fields win over properties of the same name; private members declared in a base
			// class are not found.
			FieldInfo f = t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null)
				return f.GetValue(target) as KBN.UIObject;
			PropertyInfo p = t.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			return p == null ? null : p.GetValue(target, null) as KBN.UIObject;
		}
	}
}
