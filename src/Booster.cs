/// <summary>
/// A stock of one booster kind held by the player: how many uses are left.
/// </summary>
public class Booster
{
	public int Quantity;
}
