using System;
using System.Collections.Generic;

// Receives the gestures that GestureManager recognises, with the touchables under the touch,
// while it reports itself active through the function it was given.
public interface GestureReceiver
{
	void OnGesture(KBN.GestureManager.GestureEventType type, List<ITouchable> touchables, object time);
	void SetReceiverActiveFunction(Action<GestureReceiver> activated);
}
