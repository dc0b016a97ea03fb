// Tests of the stand-in for the Unity engine (stubs/UnityEngine), through the game's own scripts where they exist.
// The engine is one world per process: tests that use it must not run in parallel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UnityTests
{
	// A script that records its life cycle and the messages it gets.
	public class Recorder : MonoBehaviour
	{
		public static List<string> Log = new List<string>();
		void Awake() { Log.Add(name + ".Awake"); }
		void OnEnable() { Log.Add(name + ".OnEnable"); }
		void Start() { Log.Add(name + ".Start"); }
		void Update() { Log.Add(name + ".Update"); }
		void OnDisable() { Log.Add(name + ".OnDisable"); }
		void OnDestroy() { Log.Add(name + ".OnDestroy"); }
		void Fire(DelayExecute sender) { Log.Add(name + ".Fire " + sender.GetType().Name); }
	}

	public UnityTests()
	{
		Engine.Reset();
		Recorder.Log.Clear();
	}

	[Fact]
	public void PlaceholderPrefabIsClonedWithItsScriptAndRunsItsLifeCycle()
	{
		GameObject prefab = (GameObject)Resources.Load("Prefabs/Logic/DelayExecute", typeof(GameObject));
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		DelayExecute d = go.GetComponent<DelayExecute>();
		Assert.Equal("DelayExecute(Clone)", go.name);
		// The blank object made for the serialized field was cloned and the clone's field points at the clone's child.
		Assert.Same(go.transform, d.m_ExcuteObj.transform.parent);
		Assert.NotSame(prefab.GetComponent<DelayExecute>().m_ExcuteObj, d.m_ExcuteObj);
		d.m_ExcuteObj.AddComponent<Recorder>();
		d.m_Delay = 0.1f;
		d.m_CallFunction = "Fire";
		Assert.Equal(new[] { "m_ExcuteObj.Awake", "m_ExcuteObj.OnEnable" }, Recorder.Log);
		Engine.Tick(0.06f);
		Engine.Tick(0.06f);
		Engine.Tick(0.06f);
		Assert.Equal(new[] { "m_ExcuteObj.Awake", "m_ExcuteObj.OnEnable", "m_ExcuteObj.Start", "m_ExcuteObj.Update",
			"m_ExcuteObj.Fire DelayExecute", "m_ExcuteObj.Update", "m_ExcuteObj.Update" }, Recorder.Log);
		// A placeholder makes the children and components that a real prefab would have held.
		Assert.NotNull(go.transform.FindChild("Panel/Button").GetComponent<BoxCollider>());
		Assert.Same(go.transform.Find("Panel/Button"), GameObject.Find("DelayExecute(Clone)/Panel/Button").transform);
	}

	[Fact]
	public void DestroyHappensAtTheEndOfTheFrameAndCallsOnDestroy()
	{
		GameObject parent = new GameObject("List");
		GameObject item = new GameObject("Item");
		item.transform.parent = parent.transform;
		item.AddComponent<DestroySelfOnDisable>();
		item.AddComponent<PopGuiObject>();
		item.SetActive(false);
		Assert.True(item != null);
		Engine.Tick(0.03f);
		Assert.True(item == null);
		Assert.False(item);
		// PopGuiObject hides the list when its last item goes.
		Assert.False(parent.activeSelf);
		Assert.Equal(0, parent.transform.GetChildCount());
	}

	IEnumerator WaitThenDownload(string url, List<string> got)
	{
		got.Add("begin");
		yield return new WaitForSeconds(0.5f);
		got.Add("waited " + Time.realtimeSinceStartup.ToString("0.0"));
		yield return DownLoad.load(url, delegate(WWW w) { got.Add(w.error ?? w.text); });
		got.Add("end");
	}

	[Fact]
	public void CoroutineResumesAfterWaitForSecondsAndAfterWWW()
	{
		string file = Path.Combine(Path.GetTempPath(), "unity-www-" + Guid.NewGuid() + ".txt");
		File.WriteAllText(file, "hello");
		List<string> got = new List<string>();
		Recorder r = new GameObject("R").AddComponent<Recorder>();
		r.StartCoroutine(WaitThenDownload("file://" + file, got));
		Assert.Equal(new[] { "begin" }, got);
		Engine.Run(4, 0.1f);
		Assert.Single(got);
		for (int i = 0; i < 200 && got.Count < 4; i++)
		{
			Engine.Tick(0.1f);
			Thread.Sleep(5);
		}
		Assert.Equal(new[] { "begin", "waited 0.5", "hello", "end" }, got);
		File.Delete(file);
	}

	[Fact]
	public void LoadingASceneReplacesTheRootsExceptThoseKept()
	{
		Engine.AddSceneRoot("Login", "Login", typeof(Recorder));
		Engine.AddSceneRoot("Main", "Main", typeof(Recorder), typeof(DelayExecute));
		Engine.LoadScene("Login");
		GameObject kept = new GameObject("Kept");
		UnityEngine.Object.DontDestroyOnLoad(kept);
		AsyncOperation op = Application.LoadLevelAsync("Main");
		Assert.False(op.isDone);
		Engine.Tick(0.03f);
		Assert.True(op.isDone);
		Assert.Equal(1f, op.progress);
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Login"));
		Assert.NotNull(GameObject.Find("Kept"));
		Assert.NotNull(GameObject.Find("Main").GetComponent<DelayExecute>().m_ExcuteObj);
		Assert.Equal(new[] { "Login.Awake", "Login.OnEnable", "Login.Start", "Login.Update", "Login.OnDisable", "Login.OnDestroy",
			"Main.Awake", "Main.OnEnable" }, Recorder.Log);
	}

	[Fact]
	public void TransformsComposeWithTheirParents()
	{
		Transform a = new GameObject("a").transform;
		Transform b = new GameObject("b").transform;
		a.position = new Vector3(10, 0, 0);
		a.rotation = Quaternion.Euler(0, 90, 0);
		a.localScale = new Vector3(2, 2, 2);
		b.position = new Vector3(10, 0, 2);
		b.parent = a;
		// Parenting keeps the world position: 2 ahead on z is 1 (scaled) along the parent's -x after a 90° turn.
		Assert.True(b.localPosition == new Vector3(-1, 0, 0), b.localPosition.ToString());
		b.localPosition = new Vector3(0, 0, 1);
		b.localRotation = Quaternion.identity;
		Assert.True(b.position == new Vector3(12, 0, 0), b.position.ToString());
		Assert.True(b.forward == new Vector3(1, 0, 0), b.forward.ToString());
		Assert.Equal(90f, b.eulerAngles.y, 3);
	}

	[Fact]
	public void ResourcesLoadReadsTextAssetsFromTheOutputFolder()
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "UnityTest");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "table.txt"), "id\tname\n1\tLiu Bei");
		TextAsset t = Resources.Load("UnityTest/table", typeof(TextAsset)) as TextAsset;
		Assert.Equal("id\tname\n1\tLiu Bei", t.text);
		Assert.Null(Resources.Load("UnityTest/missing", typeof(TextAsset)));
		Directory.Delete(dir, true);
	}
}
