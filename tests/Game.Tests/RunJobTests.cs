using Example;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The run (jobs D1-D7, B13's exam): the tutorial, normal and speed runs, continues, the score
	/// upload and forced quits, through the real scripts and the stand-in servers.
	/// </summary>
	public class RunJobTests : JobTest
	{
		[Fact]
		public void FirstTutorialTeachesJumpAndFlipThenFinishingPaysTheLessonAndOpensTheMenu()
		{
			GuestLogin();
			Assert.Contains("STWords: 点屏幕右边：跳起", Host.Run("wait 8", "show"));
			Assert.Contains("STWords: 点屏幕左边：翻到线下", Host.Run("touch 700 300", "wait 4.5", "show"));
			string s = Host.Run("touch 100 300", "wait 4.5", "show");
			Assert.Contains("ObjPassCondition/Text: 收集金币", s);
			s = Host.Run("wait 4", "show");
			Assert.Contains("[ClickFinishFirstTutorial]", s);
			Assert.Contains("STJade: 10", s);
			s = Host.Run("tap CSFirstPassTutorial ClickFinishFirstTutorial", "wait 1.5", "show");
			Assert.DoesNotContain("ObjResult", s);
			Assert.Contains("STJade: 15", s);
		}
	}
}
