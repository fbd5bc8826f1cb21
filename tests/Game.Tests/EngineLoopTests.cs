using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class Probe : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		public Probe other;
		public GameObject child;
		void Awake() => calls.Add("Awake");
		void Start() => calls.Add("Start");
		void Update() => calls.Add("Update");
		void Ping() => calls.Add("Ping");
		void OnTriggerEnter(Collider c) => calls.Add("Enter");
		void OnTriggerStay(Collider c) => calls.Add("Stay");
		void OnDestroy() => calls.Add("OnDestroy");
		public IEnumerator Wait()
		{
			calls.Add("co0");
			yield return new WaitForSeconds(1);
			calls.Add("co1");
		}
	}

	[Collection("Engine")]
	public class EngineLoopTests
	{
		public EngineLoopTests() { EngineHost.Reset(); EngineHost.EchoLog = false; }

		[Fact]
		public void StartRunsBeforeUpdateAndTimersFollowTimeScale()
		{
			var p = new GameObject("p").AddComponent<Probe>();
			Assert.Equal(new[] { "Awake" }, p.calls);
			EngineHost.Step(0.125f);
			Assert.Equal(new[] { "Awake", "Start", "Update" }, p.calls);
			p.calls.Clear();
			Time.timeScale = 0.5f;
			p.Invoke("Ping", 1);
			p.StartCoroutine(p.Wait());
			EngineHost.Run(1.875f, 0.125f); // 15 frames, 0.9375 s of game time
			Assert.DoesNotContain("Ping", p.calls);
			Assert.DoesNotContain("co1", p.calls);
			EngineHost.Step(0.125f);
			Assert.Contains("Ping", p.calls);
			Assert.Contains("co1", p.calls);
		}

		[Fact]
		public void InstantiateRepointsReferencesInsideTheClone()
		{
			var prefab = EngineHost.Prefab("enemy");
			var gun = new GameObject("gun");
			gun.transform.parent = prefab.transform;
			var p = prefab.AddComponent<Probe>();
			var outside = new GameObject("o").AddComponent<Probe>();
			p.child = gun;
			p.other = outside;
			Assert.Empty(p.calls);
			var c = (GameObject)Object.Instantiate(prefab, new Vector3(1, 2, 3), Quaternion.identity);
			var cp = c.GetComponent<Probe>();
			Assert.Equal("enemy(Clone)", c.name);
			Assert.Same(c.transform.Find("gun").gameObject, cp.child);
			Assert.NotSame(gun, cp.child);
			Assert.Same(outside, cp.other);
			Assert.Equal(new[] { "Awake" }, cp.calls);
			Assert.Empty(p.calls);
			Assert.Equal(new Vector3(1, 2, 3), cp.child.transform.position);
		}

		[Fact]
		public void DestroyHappensAtEndOfFrameThenObjectEqualsNull()
		{
			var g = new GameObject("x");
			var p = g.AddComponent<Probe>();
			Object.Destroy(g);
			Assert.True(g != null);
			EngineHost.Step();
			Assert.True(g == null);
			Assert.False(g);
			Assert.True(p == null);
			Assert.Contains("OnDestroy", p.calls);
			Assert.Null(GameObject.Find("x"));
		}

		[Fact]
		public void LoadLevelKeepsOnlyDontDestroyOnLoadAndBuildsTheScene()
		{
			int built = 0;
			Probe fresh = null;
			EngineHost.RegisterScene("Game", () => { built++; fresh = new GameObject("fresh").AddComponent<Probe>(); fresh.calls.Add("set"); });
			var keep = new GameObject("keep");
			Object.DontDestroyOnLoad(keep);
			var drop = new GameObject("drop");
			Application.LoadLevel("Game");
			Assert.Equal(0, built);
			EngineHost.Step();
			Assert.Equal(1, built);
			Assert.True(keep != null);
			Assert.True(drop == null);
			Assert.NotNull(GameObject.Find("fresh"));
			Assert.Equal(new[] { "set", "Awake" }, fresh.calls); // fields are in place before Awake
			Assert.Equal("Game", Application.loadedLevelName);

			var op = Application.LoadLevelAsync("Game");
			op.allowSceneActivation = false;
			EngineHost.Run(1);
			Assert.False(op.isDone);
			Assert.Equal(0.9f, op.progress);
			op.allowSceneActivation = true;
			EngineHost.Step();
			Assert.True(op.isDone);
			Assert.Equal(2, built);
		}

		[Fact]
		public void TriggerSendsEnterOnceThenStayToBothSides()
		{
			var a = new GameObject("a");
			a.AddComponent<BoxCollider>().isTrigger = true;
			var pa = a.AddComponent<Probe>();
			var b = new GameObject("b");
			b.AddComponent<SphereCollider>();
			var pb = b.AddComponent<Probe>();
			b.transform.position = new Vector3(5, 0, 0);
			EngineHost.Step();
			Assert.DoesNotContain("Enter", pa.calls);
			b.transform.position = new Vector3(0.8f, 0, 0);
			EngineHost.Step();
			EngineHost.Step();
			foreach (var p in new[] { pa, pb })
				Assert.Equal(new[] { "Enter", "Stay" }, p.calls.FindAll(s => s == "Enter" || s == "Stay"));
		}

		[Fact]
		public void FirstCommitScriptFollowsItsTargetFrameByFrame()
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
