/// <summary>
/// Gender of the coach and activity videos, stored as an int under "TodaysActivityVideoGender".
/// </summary>
public enum MaleFemaleSetting
{
	Male = 0,
	Female = 1
}
