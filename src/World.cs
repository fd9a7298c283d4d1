/// <summary>
/// Layout of the course map world.
/// </summary>
public static class World
{
    // Map units along x from one course day to the next: the booster machines stand 6 apart, day d's at x = (d + 1) * 6
    // (ZingBoosterTrigger), and the avatar walks to today's.
    public const int tilesPerZingDayX = 6;
}
