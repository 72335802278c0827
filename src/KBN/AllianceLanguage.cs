namespace KBN
{
	// A language an alliance can choose (its name and flag icon).
	public class AllianceLanguage
	{
		/// <summary>
		/// The id of this language. The two strings start empty, not null.
		/// </summary>
		public int LanguageId;
		public string LanguageName = string.Empty;
		public string flagicon = string.Empty;
	}
}
