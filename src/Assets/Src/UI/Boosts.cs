/// <summary>
/// Serializable class with no fields; its constructor sets no state.
/// </summary>
[System.Serializable()]
public class Boosts	{
	public Boosts(){
	}
}
