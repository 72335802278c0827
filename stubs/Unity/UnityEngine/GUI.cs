// Stand-in for UnityEngine.GUI (Unity engine, immediate-mode GUI). Nothing renders: each control
// call adds a DrawnControl (kind, text, on-screen rect after BeginGroup/BeginScrollView offsets
// and GUI.matrix) to the list of the current OnGUI pass; the Repaint pass's list is the frame's
// draw list (EngineHost.DrawList). Input comes from the Player through EngineHost: for a click,
// the control hit is the topmost one (lowest GUI.depth, then first drawn in the pass, as Unity gives
// the event to the first control that uses it) whose visible rect holds
// the point in the Layout pass; it becomes the hot control on MouseDown, and on MouseUp (a frame
// later for a tap, as on a phone) a Button returns true and a Toggle flips if the point is still
// on it. A clicked text field takes the keyboard focus; typed text
// reaches it in a KeyDown pass.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the state that spans control calls: a stack of groups whose offsets and clip rects
	/// place each recorded rect, and references to the targeted, pressed and focused controls,
	/// matched by owner script and control id. BeginOnGUI and EndOnGUI bracket each script's pass:
	/// they reset colours, matrix and groups, and carry GUI.depth over in the script's guiDepth
	/// from one pass to the next.
	/// </summary>
	public class GUI
	{
		struct Group
		{
			public Vector2 offset;
			public Rect clip;
		}

		sealed class ControlRef
		{
			public MonoBehaviour owner;
			public int index;

			public ControlRef(DrawnControl d)
			{
				owner = d.owner;
				index = d.index;
			}

			public bool Is(DrawnControl d)
			{
				return ReferenceEquals(owner, d.owner) && index == d.index;
			}
		}

		static readonly Rect unclipped = new Rect(-100000f, -100000f, 200000f, 200000f);
		static readonly List<Group> groups = new List<Group>();
		static Matrix4x4 guiMatrix = Matrix4x4.identity;
		static GUISkin currentSkin;
		static ControlRef target;
		static ControlRef hot;
		static ControlRef focus;
		internal static MonoBehaviour owner;
		internal static int counter;
		internal static List<DrawnControl> passList = new List<DrawnControl>();
		internal static string typedText;

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		/// <summary>
		/// Nothing in this stub ever sets tooltip, so it stays empty, unlike Unity, which puts
		/// there the tooltip of the control under the mouse.
		/// </summary>
		public static string tooltip = "";

		public static Matrix4x4 matrix
		{
			get { return guiMatrix; }
			set { guiMatrix = value; }
		}

		public static GUISkin skin
		{
			get
			{
				if (currentSkin == null)
				{
					currentSkin = new GUISkin();
					currentSkin.name = "GameSkin";
				}
				return currentSkin;
			}
			set { currentSkin = value; }
		}

		// ---- state kept for the host ----

		internal static void BeginOnGUI(MonoBehaviour script)
		{
			owner = script;
			counter = 0;
			groups.Clear();
			guiMatrix = Matrix4x4.identity;
			color = Color.white;
			backgroundColor = Color.white;
			contentColor = Color.white;
			enabled = true;
			changed = false;
			depth = script == null ? 0 : script.guiDepth;
		}

		internal static void EndOnGUI(MonoBehaviour script)
		{
			if (script != null)
				script.guiDepth = depth;
			groups.Clear();
			owner = null;
		}

		internal static Vector2 Offset
		{
			get { return groups.Count == 0 ? Vector2.zero : groups[groups.Count - 1].offset; }
		}

		static Rect Clip
		{
			get { return groups.Count == 0 ? unclipped : groups[groups.Count - 1].clip; }
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x0 = Mathf.Max(a.xMin, b.xMin);
			float y0 = Mathf.Max(a.yMin, b.yMin);
			float x1 = Mathf.Min(a.xMax, b.xMax);
			float y1 = Mathf.Min(a.yMax, b.yMax);
			if (x1 <= x0 || y1 <= y0)
				return new Rect(x0, y0, 0f, 0f);
			return Rect.MinMaxRect(x0, y0, x1, y1);
		}

		static Rect ToScreen(Rect r)
		{
			Vector3 a = guiMatrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0f));
			Vector3 b = guiMatrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin, 0f));
			Vector3 c = guiMatrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax, 0f));
			Vector3 d = guiMatrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0f));
			float x0 = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x));
			float y0 = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y));
			float x1 = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
			float y1 = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
			return Rect.MinMaxRect(x0, y0, x1, y1);
		}

		internal static Vector2 LocalToScreen(Vector2 local)
		{
			Vector2 p = local + Offset;
			Vector3 s = guiMatrix.MultiplyPoint3x4(new Vector3(p.x, p.y, 0f));
			return new Vector2(s.x, s.y);
		}

		internal static Vector2 ScreenToLocal(Vector2 screen)
		{
			Vector3 p = guiMatrix.inverse.MultiplyPoint3x4(new Vector3(screen.x, screen.y, 0f));
			return new Vector2(p.x, p.y) - Offset;
		}

		internal static DrawnControl Record(string kind, Rect position, GUIContent content, GUIStyle style, bool interactive)
		{
			return Record(kind, position, content, interactive, false);
		}

		static DrawnControl Record(string kind, Rect position, GUIContent content, bool interactive, bool on)
		{
			// a control id as Unity's GUIUtility.GetControlID gives: only to the controls that take
			// one (labels, textures and styles drawn take none), so that a label coming or going
			// between a tap's press and its release leaves the pressed button its id
			int id = 0;
			if (interactive || kind == "Box" || kind == "Group" || kind == "ScrollView")
				id = ++counter;
			Vector2 off = Offset;
			Rect inGui = new Rect(position.x + off.x, position.y + off.y, position.width, position.height);
			Rect screen = ToScreen(inGui);
			Rect visible = Intersect(ToScreen(Intersect(inGui, Clip)), new Rect(0f, 0f, Screen.width, Screen.height));
			string text = content == null ? "" : content.text;
			string image = content == null || content.image == null ? "" : content.image.name;
			DrawnControl d = new DrawnControl(kind, text, image, screen, visible, enabled, interactive, depth, on, owner, id);
			passList.Add(d);
			return d;
		}

		internal static void ClaimControlID()
		{
			counter++;
		}

		internal static int ControlCount
		{
			get { return counter; }
		}

		// Picks the control a click at the screen point goes to, from a Layout pass's list.
		internal static void SetTarget(List<DrawnControl> drawn, Vector2 point)
		{
			DrawnControl best = null;
			foreach (DrawnControl d in drawn)
			{
				if (!d.interactive || !d.enabled || !d.visible || !d.visibleRect.Contains(point))
					continue;
				if (best == null || d.depth < best.depth)
					best = d;
			}
			target = best == null ? null : new ControlRef(best);
			bool textTarget = best != null && (best.kind == "TextField" || best.kind == "PasswordField" || best.kind == "TextArea");
			if (!textTarget)
				focus = null;
		}

		internal static void ClearTarget()
		{
			target = null;
			hot = null;
		}

		internal static void ClearFocus()
		{
			focus = null;
		}

		internal static bool HasFocusedField
		{
			get { return focus != null; }
		}

		static bool IsTarget(DrawnControl d)
		{
			return target != null && target.Is(d);
		}

		static bool IsHot(DrawnControl d)
		{
			return hot != null && hot.Is(d);
		}

		// Whether the control drawn last in this pass has the keyboard focus.
		internal static bool LastHasFocus
		{
			get { return passList.Count > 0 && IsFocus(passList[passList.Count - 1]); }
		}

		static bool IsFocus(DrawnControl d)
		{
			return focus != null && focus.Is(d);
		}

		static GUIContent Content(string text)
		{
			return new GUIContent(text);
		}

		static GUIContent Content(Texture image)
		{
			return new GUIContent(image);
		}

		// ---- labels, boxes, textures ----

		public static void Label(Rect position, string text) { Label(position, Content(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, Content(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, Content(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, Content(image), style); }

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			// a rich-text style shows the text without its markup (<color=..>, <b>, ...)
			if (style != null && style.richText && content != null && content.text != null && content.text.IndexOf('<') >= 0)
				content = new GUIContent(style.Plain(content.text), content.image);
			Record("Label", position, content, false, false);
		}

		public static void Box(Rect position, string text) { Box(position, Content(text), skin.box); }
		public static void Box(Rect position, Texture image) { Box(position, Content(image), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, Content(text), style); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, Content(image), style); }

		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			Record("Box", position, content, false, false);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			DrawTexture(position, image, scaleMode, true, 0f);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			DrawTexture(position, image, scaleMode, alphaBlend, 0f);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (image == null)
			{
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
				return;
			}
			Record("Texture", position, Content(image), false, false);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			DrawTextureWithTexCoords(position, image, texCoords, true);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
		{
			if (image == null)
				return;
			Record("Texture", position, Content(image), false, false);
		}

		// ---- buttons ----

		public static bool Button(Rect position, string text) { return Button(position, Content(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, Content(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, Content(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, Content(image), style); }

		/// <summary>
		/// The style argument is ignored in this stub, unlike Unity, which draws the button with
		/// it.
		/// </summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return DoButton("Button", position, content);
		}

		public static bool RepeatButton(Rect position, string text) { return RepeatButton(position, Content(text), skin.button); }
		public static bool RepeatButton(Rect position, Texture image) { return RepeatButton(position, Content(image), skin.button); }
		public static bool RepeatButton(Rect position, GUIContent content) { return RepeatButton(position, content, skin.button); }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return RepeatButton(position, Content(text), style); }
		public static bool RepeatButton(Rect position, Texture image, GUIStyle style) { return RepeatButton(position, Content(image), style); }

		/// <summary>
		/// Returns true only in the MouseDown event here, unlike Unity, where a RepeatButton also
		/// returns true in each Repaint while it stays held.
		/// </summary>
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style)
		{
			return DoButton("RepeatButton", position, content);
		}

		static bool DoButton(string kind, Rect position, GUIContent content)
		{
			DrawnControl d = Record(kind, position, content, true, false);
			if (!enabled)
				return false;
			Event e = Event.current;
			if (e.type == EventType.MouseDown && IsTarget(d))
			{
				hot = new ControlRef(d);
				e.Use();
				return kind == "RepeatButton";
			}
			if (e.type == EventType.MouseUp && IsHot(d))
			{
				hot = null;
				e.Use();
				if (kind == "Button" && d.visibleRect.Contains(e.screenPosition))
				{
					changed = true;
					return true;
				}
			}
			return false;
		}

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, Content(text), skin.toggle); }
		public static bool Toggle(Rect position, bool value, Texture image) { return Toggle(position, value, Content(image), skin.toggle); }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return Toggle(position, value, content, skin.toggle); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, Content(text), style); }
		public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, Content(image), style); }

		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			DrawnControl d = Record("Toggle", position, content, true, value);
			if (!enabled)
				return value;
			Event e = Event.current;
			if (e.type == EventType.MouseDown && IsTarget(d))
			{
				hot = new ControlRef(d);
				e.Use();
			}
			else if (e.type == EventType.MouseUp && IsHot(d))
			{
				hot = null;
				e.Use();
				if (!d.visibleRect.Contains(e.screenPosition))
					return value;
				changed = true;
				return !value;
			}
			return value;
		}

		// ---- text fields ----

		public static string TextField(Rect position, string text) { return DoTextField("TextField", position, text, -1, '\0'); }
		public static string TextField(Rect position, string text, int maxLength) { return DoTextField("TextField", position, text, maxLength, '\0'); }
		public static string TextField(Rect position, string text, GUIStyle style) { return DoTextField("TextField", position, text, -1, '\0'); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return DoTextField("TextField", position, text, maxLength, '\0'); }

		public static string PasswordField(Rect position, string password, char maskChar) { return DoTextField("PasswordField", position, password, -1, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return DoTextField("PasswordField", position, password, maxLength, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return DoTextField("PasswordField", position, password, -1, maskChar); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return DoTextField("PasswordField", position, password, maxLength, maskChar); }

		public static string TextArea(Rect position, string text) { return DoTextField("TextArea", position, text, -1, '\0'); }
		public static string TextArea(Rect position, string text, int maxLength) { return DoTextField("TextArea", position, text, maxLength, '\0'); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return DoTextField("TextArea", position, text, -1, '\0'); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return DoTextField("TextArea", position, text, maxLength, '\0'); }

		static string DoTextField(string kind, Rect position, string text, int maxLength, char mask)
		{
			if (text == null)
				text = "";
			string shown = mask != '\0' ? new string(mask, text.Length) : text;
			DrawnControl d = Record(kind, position, Content(shown), true, false);
			if (!enabled)
				return text;
			Event e = Event.current;
			if (e.type == EventType.MouseDown && IsTarget(d))
			{
				focus = new ControlRef(d);
				e.Use();
			}
			else if (e.type == EventType.KeyDown && IsFocus(d) && typedText != null)
			{
				// Typed characters are appended at the end and a backspace removes the last one,
				// unlike Unity, which edits at the cursor and keeps a selection.
				string result = text;
				foreach (char c in typedText)
				{
					if (c == '\b')
					{
						if (result.Length > 0)
							result = result.Substring(0, result.Length - 1);
					}
					else if (c == '\n' && kind != "TextArea")
						continue;
					else
						result += c;
				}
				if (maxLength >= 0 && result.Length > maxLength)
					result = result.Substring(0, maxLength);
				typedText = null;
				e.Use();
				changed = true;
				return result;
			}
			return text;
		}

		// ---- sliders ----

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return HorizontalSlider(position, value, leftValue, rightValue, skin.horizontalSlider, skin.horizontalSliderThumb);
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			DrawnControl d = Record("Slider", position, Content(value.ToString("0.##")), true, false);
			if (!enabled)
				return value;
			Event e = Event.current;
			// Only a MouseDown moves the value, straight to the clicked point; unlike Unity, a
			// drag that follows it is not tracked.
			if (e.type == EventType.MouseDown && IsTarget(d) && position.width > 0f)
			{
				float t = Mathf.Clamp01((e.mousePosition.x - position.x) / position.width);
				e.Use();
				changed = true;
				return leftValue + (rightValue - leftValue) * t;
			}
			return value;
		}

		// ---- groups and scroll views ----

		public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
		public static void BeginGroup(Rect position, string text) { BeginGroup(position, Content(text), GUIStyle.none); }
		public static void BeginGroup(Rect position, Texture image) { BeginGroup(position, Content(image), GUIStyle.none); }
		public static void BeginGroup(Rect position, GUIContent content) { BeginGroup(position, content, GUIStyle.none); }
		public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, GUIContent.none, style); }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, Content(text), style); }
		public static void BeginGroup(Rect position, Texture image, GUIStyle style) { BeginGroup(position, Content(image), style); }

		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
		{
			if (content != null && (!string.IsNullOrEmpty(content.text) || content.image != null))
				Record("Group", position, content, false, false);
			Push(position, Vector2.zero);
		}

		static void Push(Rect position, Vector2 scroll)
		{
			Vector2 off = Offset;
			Rect inGui = new Rect(position.x + off.x, position.y + off.y, position.width, position.height);
			Group g = new Group();
			g.offset = new Vector2(inGui.x - scroll.x, inGui.y - scroll.y);
			g.clip = Intersect(inGui, Clip);
			groups.Add(g);
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
				groups.RemoveAt(groups.Count - 1);
			else
				Debug.LogError("You are popping more GUIClips than you are pushing. Make sure they are balanced.");
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return BeginScrollView(position, scrollPosition, viewRect, false, false, skin.horizontalScrollbar, skin.verticalScrollbar);
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			return BeginScrollView(position, scrollPosition, viewRect, alwaysShowHorizontal, alwaysShowVertical, skin.horizontalScrollbar, skin.verticalScrollbar);
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			return BeginScrollView(position, scrollPosition, viewRect, false, false, horizontalScrollbar, verticalScrollbar);
		}

		/// <summary>
		/// No scrollbars are drawn, and the alwaysShow flags and scrollbar styles are ignored, so
		/// the view never gives up width or height to a scrollbar as it does in Unity. The scroll
		/// position is only clamped to 0 through the view size minus the position size, so a view
		/// height of 500 in a rect 200 high gives 0 through 300.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			Record("ScrollView", position, GUIContent.none, false, false);
			float maxX = Mathf.Max(0f, viewRect.width - position.width);
			float maxY = Mathf.Max(0f, viewRect.height - position.height);
			scrollPosition = new Vector2(Mathf.Clamp(scrollPosition.x, 0f, maxX), Mathf.Clamp(scrollPosition.y, 0f, maxY));
			Push(position, scrollPosition + new Vector2(viewRect.x, viewRect.y));
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			EndGroup();
		}

		/// <summary>
		/// handleScrollWheel is ignored, and this stub never scrolls on the mouse wheel, whereas
		/// Unity does.
		/// </summary>
		public static void EndScrollView(bool handleScrollWheel)
		{
			EndGroup();
		}
	}
}
