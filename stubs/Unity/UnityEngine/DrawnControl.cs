// Part of the Unity engine stand-in (no Unity counterpart): one entry of the frame's GUI draw
// list that EngineHost keeps for the Player (EngineHost.DrawList): the kind of control (Label,
// Button, RepeatButton, Toggle, TextField, PasswordField, TextArea, Slider, Texture, Box, Group,
// ScrollView, Style), its text, the texture it shows, its rectangle on the screen (after group
// and scroll offsets and GUI.matrix) and the part of it left visible by the enclosing groups.
namespace UnityEngine
{
	public sealed class DrawnControl
	{
		public readonly string kind;
		public readonly string text;
		public readonly string image;
		public readonly Rect rect;
		public readonly Rect visibleRect;
		public readonly bool enabled;
		public readonly bool interactive;
		public readonly int depth;
		public readonly bool on;
		public readonly MonoBehaviour owner;
		internal readonly int index;

		internal DrawnControl(string kind, string text, string image, Rect rect, Rect visibleRect, bool enabled, bool interactive, int depth, bool on, MonoBehaviour owner, int index)
		{
			this.kind = kind;
			this.text = text == null ? "" : text;
			this.image = image == null ? "" : image;
			this.rect = rect;
			this.visibleRect = visibleRect;
			this.enabled = enabled;
			this.interactive = interactive;
			this.depth = depth;
			this.on = on;
			this.owner = owner;
			this.index = index;
		}

		public bool visible
		{
			get { return visibleRect.width > 0f && visibleRect.height > 0f; }
		}

		public Vector2 center
		{
			get { return visible ? visibleRect.center : rect.center; }
		}

		public override string ToString()
		{
			string s = kind;
			if (text.Length > 0)
				s += " \"" + text.Replace("\n", "\\n") + "\"";
			if (image.Length > 0)
				s += " [" + image + "]";
			if (kind == "Toggle")
				s += on ? " (on)" : " (off)";
			s += " at " + Mathf.Round(rect.x) + "," + Mathf.Round(rect.y) + " " + Mathf.Round(rect.width) + "x" + Mathf.Round(rect.height);
			if (!visible)
				s += " (clipped)";
			if (!enabled)
				s += " (disabled)";
			return s;
		}
	}
}
