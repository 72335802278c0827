using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Base of the global GestureManager: it keeps the one instance and the names of the gestures
	// that it hands to each GestureReceiver.
	public abstract class GestureManager
	{
		public enum GestureEventType
		{
			PRESS,
			RELEASE,
			CLICK,
			DOUBLE_CLICK,
			LONG_PRESS,
			LONG_PRESSED,
			LONG_RELEASE,
			SHORT_P,
			SHORT_PRESSED,
			SUSTAINED_MOVE,
			STARTDRAG,
			DRAGGING,
			ENDDRAG,
			Scroll_ING,
			MOUSEEVENT_PRESS,
			MOUSEEVENT_RELEASE,
			MOUSEEVENT_MOVE,
			MOUSEEVENT_CLICK,
			MOUSEEVENT_DOUBLE_CLICK,
			MOUSEEVENT_INPUT_CURRENT_END,
			GESTRUEEVENT_CONFLICT,
			GESTRUEEVENT_BEGIN_UPDATE_ONE_NODE,
			Press,
			PressRelease,
			PressMove,
			SlidePress,
			SlideRelease,
			Slide,
			Click,
			DoubleClick,
			LargeAreaClick,
			LargeAreaDoubleClick,
			TGestureLongPressed,
			TGestureLongPressReleased,
			TGestureLongMoved,
			TGestureDraging,
			TGestureDragUpdate,
			TGestureDragEnded,
			TGestureDoubleClicked
		}

		public static GestureManager singleton;

		private bool enable = true;

		public bool Enable
		{
			get { return enable; }
			set { enable = value; }
		}

		public abstract void RegistTouchable(ITouchable touch);

		public abstract void RegistReceiver(GestureReceiver receiver);

		public abstract void RemoveReceiver(GestureReceiver receiver);

		public abstract void RemoveTouchable(ITouchable touchable);

		public abstract void Clear();

		public abstract void Draw();
	}
}
