using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("app")]
	public class MazeTests
	{
		[Fact]
		public void EasyBuildsAMazeAndTheArrowsTurnTheCamera()
		{
			using (var play = new Play("MazeGame"))
			{
				play.Do("frames 2");
				Assert.True(play.Shows("Easy"), play.Screen);
				play.Do("click Easy", "frames 1");
				Assert.NotNull(GameObject.Find("maze"));
				Assert.True(play.Shows("^"), play.Screen);
				float before = Camera.main.transform.eulerAngles.y;
				play.Do("click >", "frames 1");
				Assert.Equal((before + 90f) % 360f, Camera.main.transform.eulerAngles.y, 2);
			}
		}
	}
}
