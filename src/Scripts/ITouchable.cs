using System;
using UnityEngine;

// Something on screen that takes touches: GestureManager hit-tests its absolute rect (highest
// z-order first) while it reports itself active through the function it was given.
public interface ITouchable
{
	string GetName();
	Rect GetAbsoluteRect();
	int GetZOrder();
	/// <summary>
	/// The object calls the given action, passing itself, to report that it is active.
	/// </summary>
	void SetTouchableActiveFunction(Action<ITouchable> activated);
}
