using System.Collections;

namespace KBN
{
	// Told when a FadeInAndOut effect starts to fade out and when it has finished.
	public interface FadeInAndOutDelegate
	{
		void OnFadeOutStart(FadeInAndOut fadeInAndOut, Hashtable userData);

		void OnFadeOutFinish(FadeInAndOut fadeInAndOut, Hashtable userData);
	}
}
