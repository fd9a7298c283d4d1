namespace Insight_BalanceCheckStatic
{
	/// <summary>
	/// The BalanceCheckStatic states that are named: the timed run of each of the five trials,
	/// the end, and the countdown before a run.
	/// </summary>
	public enum States
	{
		TestOne = 1,
		TestTwo = 4,
		TestThree = 7,
		TestFour = 10,
		TestFive = 13,
		end = 17,
		Countdown = 19
	}
}
