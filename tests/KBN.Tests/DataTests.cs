using Xunit;

namespace KBN.Tests
{
	// The seed and every server answer are read through JSONParse into HashObject trees.
	public class DataTests
	{
		[Fact]
		public void ArraysReadAsIndexedKeysAndNumbersFromStrings()
		{
			HashObject seed = new JSONParse().Parse("{\"worldid\":[7,8],\"player\":{\"gems\":\"250\",\"inTestWorld\":false},\"cities\":[[10001,\"Stonehaven\"]]}");
			Assert.Equal(7, _Global.INT32(seed["worldid"]["a0"]));
			Assert.Equal(8, _Global.INT32(seed["worldid"]["a1"]));
			Assert.Equal(250, _Global.INT32(seed["player"]["gems"]));
			Assert.False((bool)seed["player"]["inTestWorld"].Value);
			Assert.Equal("Stonehaven", _Global.GetString(seed["cities"]["a0"]["a1"]));
			Assert.Null(seed["player"]["missing"]);
		}

		[Fact]
		public void BrokenAnswerIsAFormatError()
		{
			Assert.Throws<System.FormatException>(() => new JSONParse().Parse("{\"ok\":tru"));
		}
	}
}
