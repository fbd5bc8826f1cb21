using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>A first-commit script run through frames of the player loop.</summary>
	[Collection("Engine")]
	public class ScriptFrameTests
	{
		public ScriptFrameTests() { EngineHost.Reset(); EngineHost.EchoLog = false; }

		[Fact]
		public void FollowerSnapsToItsTargetEachFrame()
		{
			var target = new GameObject("target");
			var f = new GameObject("follower").AddComponent<CSFollowPos>();
			f.Target = target.transform;
			f.Offset = new Vector3(0, 10, 0);
			target.transform.position = new Vector3(5, 0, 0);
			EngineHost.Step();
			Assert.Equal(new Vector3(5, 10, 0), f.transform.position);
			target.transform.position = new Vector3(8, 1, 0);
			EngineHost.Step();
			Assert.Equal(new Vector3(8, 11, 0), f.transform.position);
		}
	}
}
