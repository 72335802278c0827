namespace KBN
{
	// Data that reads itself from the seed (knights, gear).
	public interface IParser
	{
		void Parse(HashObject data);

		bool IsParseValid();
	}
}
