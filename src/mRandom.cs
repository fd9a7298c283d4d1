/// <summary>
/// The random source handed to world decorations (IDecoration). Nothing in the app implements a
/// decoration, so no member of it is used.
/// </summary>
public class mRandom
{
}
