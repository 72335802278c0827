using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Base of every IMGUI widget of the client: a rect on screen, a text, a style, a visibility,
	// a click delegate. Widgets are components (prefabs) or plain objects made with new.
	[Serializable]
	public partial class UIObject : MonoBehaviour
	{
		public delegate void OnClickHandle(object param);
		public delegate void OnClickDelegate();
		public delegate void _OnClick();

		public Rect rect;
		public GUIStyle mystyle = new GUIStyle();
		// A name a menu gives a page or widget to tell it apart (CreatBuilding's pages).
		public string uiName = string.Empty;
		public bool visible = true;
		public bool disabled;
		public float alpha = 1.0f;
		public bool alphaEnable;
		protected MulticastDelegate m_onClick;
		public Color m_color = Color.white;

		// read by name as a property (FTERectLoader)
		public Rect ScreenRect { get; set; }
		[NonSerialized]
		public bool NeedScreenRect;
		protected bool needScreenRectOnce;

		[SerializeField]
		protected string m_txt = string.Empty;

		public virtual string txt
		{
			get
			{
				return m_txt;
			}
			set
			{
				m_txt = value;
			}
		}

		// The click handler: a delegate of any of the shapes callers assign, called with the
		// widget's click parameter when it takes one.
		public MulticastDelegate OnClick
		{
			get
			{
				return m_onClick;
			}
			set
			{
				m_onClick = value;
			}
		}

		// A show animation (PveMenuState): Begin starts it, End finishes it and calls OverFuncton,
		// DefaultShow shows the widget in its end state at once.
		protected object m_overFunction;

		public virtual object OverFuncton
		{
			get
			{
				return m_overFunction;
			}
			set
			{
				m_overFunction = value;
			}
		}

		public virtual void Begin()
		{
			SetVisible(true);
		}

		public virtual void End()
		{
			if (m_overFunction is Boo.Lang.ICallable)
			{
				((Boo.Lang.ICallable)m_overFunction).Call(new object[0]);
			}
			else if (m_overFunction is Delegate)
			{
				InvokeClick((Delegate)m_overFunction, null);
			}
		}

		public virtual void DefaultShow()
		{
			SetVisible(true);
		}

		public virtual void Awake()
		{
		}

		public virtual void Start()
		{
		}

		public virtual void Init()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void FixedUpdate()
		{
		}

		public virtual int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color oldColor = prot_beginAlpha();
			GUI.BeginGroup(rect);
			prot_drawItems();
			GUI.EndGroup();
			prot_endAlpha(oldColor);
			prot_calcScreenRect();
			prot_activateTouch();
			return 0;
		}

		public virtual int DrawItems()
		{
			prot_drawItems();
			return 0;
		}

		// A widget laid out by a UI layout file (its UIFrame, e.g. the world map's coordinate bar)
		// draws the pieces the layout places inside its own rect.
		protected virtual void prot_drawItems()
		{
			UILayout.UIFrame frame = UIFrame;
			if (frame == null)
			{
				return;
			}
			frame.Arrange(new Rect(0, 0, rect.width, rect.height));
			System.Collections.Generic.List<UIObject> items = new System.Collections.Generic.List<UIObject>();
			frame.Collect(items);
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null && items[i].isVisible())
				{
					items[i].Draw();
				}
			}
		}

		public virtual void SetVisible(bool visible)
		{
			this.visible = visible;
		}

		public virtual bool isVisible()
		{
			return visible;
		}

		public virtual bool IsVisible()
		{
			return visible;
		}

		public virtual void SetDisabled(bool disabled)
		{
			this.disabled = disabled;
		}

		public virtual bool isDisabled()
		{
			return disabled;
		}

		public virtual void OnClear()
		{
		}

		public virtual void OnPopOver()
		{
			OnClear();
		}

		public virtual void Clear()
		{
		}

		public virtual void addChild(UIObject child)
		{
		}

		public virtual void removeChild(UIObject child)
		{
		}

		public virtual void ClearChild()
		{
		}

		public virtual void SetData(object param)
		{
		}

		public virtual void setData(object data)
		{
		}

		public virtual void updateData(object param)
		{
		}

		public virtual void updateData()
		{
		}

		public virtual void SetRowData(object data)
		{
		}

		public virtual void SetUIData(object data)
		{
		}

		public virtual void OnPush(object param)
		{
		}

		public virtual void SetPosition(Vector2 pos)
		{
			rect.x = pos.x;
			rect.y = pos.y;
		}

		public virtual void handleItemAction(string action, object param)
		{
		}

		public virtual void resetDisplay()
		{
		}

		// Touch and gesture hooks for the widgets that register with GestureManager (ITouchable,
		// GestureReceiver): the touch rect on screen, a name and z-order, and the activation call.
		protected Action<ITouchable> touchableActivated;
		protected Action<GestureReceiver> receiverActivated;
		protected int m_zOrder;
		protected string m_touchName;

		public virtual string GetName()
		{
			return m_touchName != null ? m_touchName : name;
		}

		public virtual Rect GetAbsoluteRect()
		{
			return ScreenRect;
		}

		public virtual int GetZOrder()
		{
			return m_zOrder;
		}

		public virtual void SetTouchableActiveFunction(Action<ITouchable> activated)
		{
			touchableActivated = activated;
		}

		public virtual void SetReceiverActiveFunction(Action<GestureReceiver> activated)
		{
			receiverActivated = activated;
		}

		public virtual void OnGesture(GestureManager.GestureEventType type, List<ITouchable> touchables, object time)
		{
		}

		// Tells GestureManager that this touchable/receiver is on screen this frame.
		protected void prot_activateTouch()
		{
			if (touchableActivated != null && this is ITouchable)
			{
				touchableActivated((ITouchable)this);
			}
			if (receiverActivated != null && this is GestureReceiver)
			{
				receiverActivated((GestureReceiver)this);
			}
		}

		protected void drawTexture(Texture2D tex, int x, int y)
		{
			if (tex != null)
			{
				GUI.DrawTexture(new Rect(x, y, tex.width, tex.height), tex);
			}
		}

		protected void drawTexture(Texture2D tex, float x, float y)
		{
			if (tex != null)
			{
				GUI.DrawTexture(new Rect(x, y, tex.width, tex.height), tex);
			}
		}

		protected void drawTexture(Texture2D tex, int x, int y, int w, int h)
		{
			if (tex != null)
			{
				GUI.DrawTexture(new Rect(x, y, w, h), tex);
			}
		}

		// Linear blend of two values by a percent clamped to 0..1.
		protected virtual float func_linear(float fromV, float toV, float percent)
		{
			percent = Mathf.Clamp01(percent);
			return fromV * (1 - percent) + toV * percent;
		}

		// Screen rect of this widget as last drawn (GUI groups and matrix applied), for
		// the callers that clip or hit-test against it.
		public void MakeNeedScreenRectOnce()
		{
			needScreenRectOnce = true;
		}

		public bool IsPaint()
		{
			return Event.current != null && Event.current.type == EventType.Repaint;
		}

		protected void prot_calcScreenRect()
		{
			if (!NeedScreenRect && !needScreenRectOnce)
			{
				return;
			}
			if (Event.current != null && Event.current.type != EventType.Repaint)
			{
				return;
			}
			Vector2 topLeft = GUIUtility.GUIToScreenPoint(new Vector2(rect.x, rect.y));
			Vector2 bottomRight = GUIUtility.GUIToScreenPoint(new Vector2(rect.xMax, rect.yMax));
			ScreenRect = new Rect(topLeft.x, topLeft.y, bottomRight.x - topLeft.x, bottomRight.y - topLeft.y);
			needScreenRectOnce = false;
		}

		// Tint of the widget (SetColor) times its alpha where alphaEnable, applied to GUI.color
		// for the draw; prot_endAlpha puts the old colour back.
		protected Color prot_beginAlpha()
		{
			Color old = GUI.color;
			float a = alphaEnable ? alpha : 1.0f;
			GUI.color = new Color(old.r * m_color.r, old.g * m_color.g, old.b * m_color.b, old.a * m_color.a * a);
			return old;
		}

		protected void prot_endAlpha(Color old)
		{
			GUI.color = old;
		}

		public virtual void SetColor(Color color)
		{
			m_color = color;
		}

		public virtual void SetNormalTxtColor(FontColor color)
		{
			mystyle.normal.textColor = FontMgr.GetColorFromTextColorEnum(color);
		}

		public virtual Color GetColor()
		{
			return m_color;
		}

		// Calls a click delegate of any of the shapes callers assign: with the click
		// parameter when it takes one, without when it takes none.
		public static object InvokeClick(Delegate handler, object param)
		{
			if (handler == null)
			{
				return null;
			}
			int count = handler.GetType().GetMethod("Invoke").GetParameters().Length;
			if (count == 0)
			{
				return handler.DynamicInvoke();
			}
			object[] args = new object[count];
			args[0] = param;
			return handler.DynamicInvoke(args);
		}

		public static void TryDestroy(UIObject obj)
		{
			if (obj == null)
			{
				return;
			}
			if (obj.gameObject != null)
			{
				UnityEngine.Object.Destroy(obj.gameObject);
			}
		}
	}
}
