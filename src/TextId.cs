/// <summary>
/// Ids of the settings screen texts that MCP.Text looks up; the value only indexes the text table.
/// </summary>
public enum TextId
{
	Settings,
	HelpOverlays,
	SoundEffects,
	SelectedMusicTrack,
	ChooseTrack,
	DailyReminderDays,
	ReminderWeekDays,
	Reminder,
	SaveReminders,
	Preview,
	ChooseYourAvatars,
	Character,
	Color,
	Set,
	CplPersonalPrefs,
	ShowCourse,
	ShowProgress,
	Sound,
	Music,
	Theme,
	Reminders
}
