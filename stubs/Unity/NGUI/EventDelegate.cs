// Stand-in for NGUI's EventDelegate (NGUI plug-in): a callback in an NGUI event list (e.g. a tween's onFinished).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool Execute()
	{
		if (mCallback == null)
		{
			return false;
		}
		mCallback();
		return true;
	}

	// Calls each delegate of the list in order (those added while it runs wait for the next time).
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		EventDelegate[] current = list.ToArray();
		for (int i = 0; i < current.Length; i++)
		{
			current[i].Execute();
		}
	}
}
