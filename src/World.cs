/// <summary>
/// Layout of the course map world.
/// </summary>
public static class World
{
    // Map units along x from one course day to the next; the avatar stands at x = day.
    public const int tilesPerZingDayX = 1;
}
