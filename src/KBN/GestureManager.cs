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
		// The gestures the manager hands out (Press .. LargeAreaDoubleClick); the screens written at other
		// times name the same gestures otherwise, so those names are the same values:
		// a long press, its move and its release; a slide (drag without the long press), its move and its
		// end; a click; a double click.
		public enum GestureEventType
		{
			/// <summary>
			/// The first thirteen members number 0 to 12. Inserting a member among them renumbers
			/// the ones after it. The aliases below refer by name and follow.
			/// </summary>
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
			MOUSEEVENT_INPUT_CURRENT_END,
			GESTRUEEVENT_CONFLICT,
			GESTRUEEVENT_BEGIN_UPDATE_ONE_NODE,
			/// <summary>
			/// Each alias shares its value with a member above. A switch cannot list two names of
			/// one value, and ToString of such a value may print any of its names.
			/// </summary>
			PRESS = Press,
			RELEASE = PressRelease,
			CLICK = Click,
			DOUBLE_CLICK = DoubleClick,
			LONG_PRESS = Press,
			LONG_PRESSED = PressMove,
			LONG_RELEASE = PressRelease,
			SHORT_P = Press,
			SHORT_PRESSED = Click,
			SUSTAINED_MOVE = PressMove,
			STARTDRAG = SlidePress,
			DRAGGING = Slide,
			ENDDRAG = SlideRelease,
			Scroll_ING = Slide,
			MOUSEEVENT_PRESS = Press,
			MOUSEEVENT_RELEASE = PressRelease,
			MOUSEEVENT_MOVE = PressMove,
			MOUSEEVENT_CLICK = Click,
			MOUSEEVENT_DOUBLE_CLICK = DoubleClick,
			TGestureLongPressed = Press,
			TGestureLongPressReleased = PressRelease,
			TGestureLongMoved = PressMove,
			TGestureDraging = SlidePress,
			TGestureDragUpdate = Slide,
			TGestureDragEnded = SlideRelease,
			TGestureDoubleClicked = DoubleClick,
			DOWN = Press,
			UP = PressRelease,
			TAP = Click,
			MOVE_BEGIN = SlidePress,
			MOVE = Slide,
			MOVE_END = SlideRelease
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
