/// <summary>
/// Text ids of the map avatar's arrival messages, read through MCP.Text.
/// </summary>
public static class Message
{
    public const int ArriveTitle = 1737;
}
