using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Engine")]
	public class PluginTests
	{
		class Receiver : MonoBehaviour
		{
			public string log = "";
			void Finished() { log += "done"; }
		}

		[Fact]
		public void ITweenSendsOnCompleteToItsTargetAfterItsTime()
		{
			EngineHost.Reset();
			GameObject go = new GameObject("moved");
			GameObject other = new GameObject("told");
			Receiver r = other.AddComponent<Receiver>();
			iTween.MoveTo(go, iTween.Hash("x", 10, "time", 0.5f, "oncomplete", "Finished", "oncompletetarget", other));
			EngineHost.Run(0.4f);
			Assert.Equal("", r.log);
			EngineHost.Run(0.2f);
			Assert.Equal("done", r.log);
			Assert.Equal(10f, go.transform.position.x);
		}

		[Fact]
		public void TapCallsTheDelegateWithTapThenMethodToInvoke()
		{
			EngineHost.Reset();
			GameObject go = new GameObject("3");
			go.AddComponent<BoxCollider>();
			UIButton b = go.AddComponent<UIButton>();
			Receiver r = go.AddComponent<Receiver>();
			b.scriptWithMethodToInvoke = r;
			b.methodToInvoke = "Finished";
			b.SetInputDelegate((ref POINTER_INFO p) => r.log += p.evt + " " + p.hitInfo.collider.name + ", ");
			b.Tap();
			Assert.Equal("TAP 3, done", r.log);
		}

		[Fact]
		public void JsonParseReadsNestedValues()
		{
			JSONNode n = JSON.Parse("{\"code\": 7, \"data\": {\"list\": [{\"Name\": \"a\"}, {\"Name\": \"b\", \"in\": true}]}}");
			Assert.Equal(7, n["code"].AsInt);
			JSONNode last = n["data"]["list"].Childs.Last();
			Assert.Equal("b", (string)last["Name"]);
			Assert.Equal("true", last["in"].Value);
			Assert.Null((string)n["none"]);
			Assert.Equal(0, n["none"]["deeper"].AsInt);
		}
	}
}
