/// <summary>
/// Ids of the team sheet texts that MCP.Text looks up; the value only indexes the text table.
/// </summary>
public enum MCPStrID
{
	FirstnameAccessid,
	LastnameAccessid,
	UsernameAccessid,
	TierAccessid,
	NoAccountFoundAccessid,
	ToAccessid,
	SubjectAccessid,
	MessageAccessid,
	SendAccessid,
	CancelAccessid
}
