/// <summary>
/// A multiplier booster: while active, each spin's win is multiplied by its factor and one use is
/// consumed.
/// </summary>
public class Multiplier : Booster
{
	public MultiplierType Type;

	public Multiplier(MultiplierType type, int quantity)
	{
		Type = type;
		Quantity = quantity;
	}

	/// <summary>
	/// The short name shown in the store, e.g. "2X" for M_2x.
	/// </summary>
	public static string getMultiplierPackName(MultiplierType type)
	{
		return type.ToString().Substring(2).ToUpperInvariant();
	}
}
