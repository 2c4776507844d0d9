namespace D88Maths
{
	/// <summary>
	/// The game's maths helpers. SlotGame.BetAndSpin.cs aliases it as Mathf and calls nothing on it.
	/// </summary>
	public static class D88Mathf
	{
	}
}
