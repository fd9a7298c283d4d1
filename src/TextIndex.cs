/// <summary>
/// Ids of the store screen texts, passed to MCP.Text as ints; the value only indexes the text table.
/// </summary>
public enum TextIndex
{
	Title,
	ZINGBITS,
	AVATAR,
	THEME,
	GAME,
	MUSIC,
	MISC,
	CONFIRMZINGBITS,
	CONFIRMZINGBITS1,
	CONFIRMZINGBITS2,
	PURCHASE,
	OFFER,
	OFFER1,
	OFFER2,
	TITLE,
	DEMOORTRIAL,
	LOCKED,
	LOCKED1,
	LOCKED2,
	LEVELLOCKED
}
