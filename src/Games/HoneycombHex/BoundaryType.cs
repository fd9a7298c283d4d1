namespace Games.HoneycombHex
{
	/// <summary>
	/// Values of Crystal.boundaryType: 0 is a playfield crystal, 1 a boundary crystal.
	/// </summary>
	public static class BoundaryType
	{
		// The crystals whose stack sounds the alarm when it reaches the alert line: the
		// playfield crystals.
		public const int Alert = 0;
	}
}
