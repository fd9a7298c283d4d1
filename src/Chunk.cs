/// <summary>
/// One generated piece of the world, handed to world decorators (IWorldDecorator). Nothing in
/// the app implements a decorator, so no member of it is used.
/// </summary>
public class Chunk
{
}
