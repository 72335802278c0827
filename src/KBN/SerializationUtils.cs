using UnityEngine;

namespace KBN
{
	// Where the client keeps its serialized user files (mail and report caches).
	public class SerializationUtils
	{
		// The app's documents folder (the persistent data path off iOS).
		public static string GetiPhoneDocumentsPath()
		{
			return Application.persistentDataPath;
		}
	}
}
