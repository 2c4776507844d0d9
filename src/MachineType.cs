/// <summary>
/// Machines that a deep link can open. The values index LobbyScreen.m_machineDetails, so each
/// equals its Theme value.
/// </summary>
public enum MachineType
{
	Invalid = -1,
	OrientalTemple = Theme.Oriental_Temple,
	BunniesNEggs = Theme.Bunnies_And_Eggs
}
