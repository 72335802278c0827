namespace KBN
{
	// The sum of running buffs: a flat number, a fraction (0.1 = +10%) and when the first ends.
	public class BuffValue
	{
		public long Number;
		public float Percentage;
		public long Eta;

		public void Add(BuffValue other)
		{
			Number += other.Number;
			Percentage += other.Percentage;
			if (other.Eta > 0 && (Eta <= 0 || other.Eta < Eta))
				Eta = other.Eta;
		}
	}
}
