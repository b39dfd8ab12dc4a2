/*
 * Checks the smaller parts of the app: the WIFI indicator and latency display, IosManager storing
 * and forwarding messages, MainNullScenario freeing materials, the delayed reload step,
 * SmoothFollowerObj's arithmetic, the MeshBaker sample button and a moving object. NativeOutput
 * redirects file descriptor 1 to a temporary file through libc, so the text printed by native
 * bridge functions can be compared as a string.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

/// <summary>The WIFI indicator, the iOS bridge and the empty scene, SmoothFollowerObj, the MeshBaker sample scripts.</summary>
public class OtherTests : AppTest
{
	/// <summary>
	/// Single throws unless exactly one object named GameObject exists.
	/// </summary>
	static GameObject Indicator { get { return All("GameObject").Single(); } }

	[Theory]
	[InlineData("wifi", true)]
	[InlineData("bluetooth", false)]
	public void TheIndicatorShowsOnceTheBuildWayIsWifi(string way, bool shown)
	{
		Run("wait 0.1");
		Assert.False(Indicator.activeSelf);
		// The indicator starts hidden, and only the wifi build way shows it.
		Run("send ReceiveMapBuildWayQMsg " + way, "wait 0.1");
		Assert.Equal(shown, Indicator.activeSelf);
	}

	[Fact]
	public void EachLatencySampleIsShownInItsBand()
	{
		Run("wait 5");
		WIFIStatus wifi = Obj("WIFIStatus").GetComponent<WIFIStatus>();
		// Labels round to whole milliseconds (35.6 shows as 36) but keep two decimals below one
		// (0.456 shows as 0.46), and 12000 is shown as 9000. Samples of 150 and 200 fall in the
		// common band, and 350.2 falls in the bad one.
		foreach (var (sample, label, sprite) in new[] { ("35.6", " 36ms", "wifi_good"), ("150", " 150ms", "wifi_common"), ("350.2", " 350ms", "wifi_bad"),
			("0.456", " 0.46ms", "wifi_good"), ("12000", " 9000ms", "wifi_good"), ("200", " 200ms", "wifi_common") })
		{
			// The display updates after a delay, so each sample waits 1.2 s.
			Run("send ReceiveWIFIStatuMsg " + sample, "wait 1.2");
			Assert.Equal((label, sprite), (wifi.label.text, wifi.sprite.spriteName));
		}
		Run("send ReceiveWIFIStatuMsg 350.2", "wait 1.2");
		// Colors are compared through ToString, which avoids exact float comparison.
		Assert.Equal(Color.red.ToString(), wifi.label.color.ToString());
	}

	[Fact]
	public void TheIosAppsMessagesAreStored()
	{
		// Each ios message is kept in its own static field on IosManager.
		Run("ios ReceiveUpdateButtonMsg end", "ios ReceiveMsgStr hi", "ios ReceiveVersionAnginMapMsg x");
		Assert.Equal(("end", "hi", "x"), (IosManager.strinfoisUpdateButton, IosManager.strInfo, IosManager.strinfoAnginMap));
	}

	[Fact]
	public void CallsIntoTheIosAppGoThroughTheNativeFunctionsButNotInTheMacEditor()
	{
		IosManager ios = Obj("IosManager").GetComponent<IosManager>();
		string said = NativeOutput(() =>
		{
			Run("ios ReceiveMsg hello", "ios ReceiveMsgMapSave {\"savejson\":[]}");
			ios.ReceiveTagMsg("客厅", "405", "398", "180", "1");
			ios.receiveCallback("MapHome", "OnNewMap");
			// After switching to the Mac editor platform, the two calls that follow print nothing,
			// as the expected output shows.
			Application.platform = RuntimePlatform.OSXEditor;
			Run("ios ReceiveMsg quiet");
			ios.ReceiveTagMsg("a", "b", "c", "d", "e");
		});
		Assert.Equal("ios: _passParameter hello\nios: _passParameterV mapSave {\"savejson\":[]}\nios: _passParameterMultiple 客厅 405 398 180 1\n"
			+ "ios: _receiveCallback MapHome OnNewMap\n", said);
	}

	[DllImport("libc", SetLastError = true)] static extern int dup(int fd);
	[DllImport("libc", SetLastError = true)] static extern int dup2(int fd, int fd2);
	[DllImport("libc", SetLastError = true)] static extern int open(string path, int flags, int mode);
	[DllImport("libc", SetLastError = true)] static extern int close(int fd);

	/// <summary>What native code writes on standard output while the action runs.</summary>
	static string NativeOutput(Action action)
	{
		string path = Path.GetTempFileName();
		// dup(1) keeps the current standard output; the temporary file is opened for writing and
		// truncated.
		int saved = dup(1), file = open(path, 0x241 /* O_WRONLY | O_CREAT | O_TRUNC */, 0x180);
		// From here on, file descriptor 1 points at the file, so native writes land there.
		dup2(file, 1);
		try { action(); }
		finally { dup2(saved, 1); close(file); close(saved); }
		string text = File.ReadAllText(path);
		File.Delete(path);
		return text;
	}

	/// <summary>
	/// Without inlining, the material is referenced only inside this call's frame, so only the weak
	/// reference points at it afterwards.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static WeakReference<Material> CachedMaterial() { return new WeakReference<Material>(new Material(Shader.Find("Diffuse"))); }

	[Fact]
	public void TheEmptySceneFreesCachedMaterialsAtAwake()
	{
		// kept stays strongly referenced and must survive the purge.
		var kept = new Material(null);
		WeakReference<Material> cached = CachedMaterial();
		new GameObject("Empty").AddComponent<MainNullScenario>();
		// Adding the component runs Awake, which has already released the unreferenced material.
		Assert.False(cached.TryGetTarget(out _));
		Assert.Contains(kept, Resources.FindObjectsOfTypeAll(typeof(Material)));
	}

	[Fact]
	public void AnAgainLoadMessageRunsTheReloadStepOnceOnTheNextFrame()
	{
		// The reload step logs to Console.Error, so the log is captured and restored in finally.
		TextWriter error = Console.Error;
		var log = new StringWriter();
		Console.SetError(log);
		try
		{
			Run("ios ReceiveVersionAnginMapMsg anginLoadMap");
			// After one frame the message field is cleared but nothing is logged yet; after 0.5 s
			// the line appears exactly once.
			Player.Frame();
			Assert.Null(IosManager.strinfoAnginMap);
			Assert.DoesNotContain("strinfoAnginMap1111111", log.ToString());
			Run("wait 0.5");
		}
		finally { Console.SetError(error); }
		Assert.Single(log.ToString().Split('\n'), l => l.Contains("strinfoAnginMap1111111"));
	}

	[Fact]
	public void TheFollowerSnapsThenEasesAheadOfItsTarget()
	{
		Run("wait 0.1");
		float dt = Time.deltaTime;
		var follower = new SmoothFollowerObj(0.5f, 2f);
		// Snapping sets the position to the target and the velocity to zero.
		Assert.Equal(new Vector3(1, 2, 3).ToString(), follower.Update(new Vector3(1, 2, 3), dt, true).ToString());
		Assert.Equal(0, follower.GetVelocity().x);
		Vector3 p = follower.Update(new Vector3(2, 2, 3), dt);
		// With dt 0.02, damping is 0.04 and velocity is (2 + 2 * 50 - 1) * 0.04 = 4.04, so x = 1 +
		// 4.04 * 0.02 = 1.0808.
		float damping = dt / 0.5f, velocity = (2 + 2 * (1 / dt) - 1) * damping;
		Assert.Equal(velocity, follower.GetVelocity().x, 3);
		Assert.Equal(1 + velocity * dt, p.x, 4);
		Assert.Equal(2, p.y, 4);
		var fast = new SmoothFollowerObj(0.01f);
		fast.Update(Vector3.zero, dt, true);
		// The expected x equals a damping of 1 and a prediction of 1: for dt 0.02, x = (1 + 50) *
		// 0.02 = 1.02.
		Assert.Equal((1 + 1 / dt) * dt, fast.Update(new Vector3(1, 0, 0), dt).x, 3);
	}

	[Fact]
	public void TheBakeButtonBakesAndCombinesTheObjects()
	{
		// show gui collects the drawn labels in GUILayout.shown.
		Run("wait 0.1", "show gui");
		Assert.Contains("Time to bake textures: 0", GUILayout.shown);
		Assert.Equal(3, GUILayout.shown.Count(s => s.Contains("Mesh") || s.Contains("batch")));
		MB3_TextureBaker baker = Obj("TextureBaker").GetComponent<MB3_TextureBaker>();
		// Pressing the button bakes textures into a Diffuse material and has the mesh baker share
		// those results and combine Cube and Sphere.
		Run("gui Combine textures & build combined mesh");
		Assert.NotNull(baker.textureBakeResults);
		Assert.Equal("Diffuse", baker.resultMaterial.name);
		MB3_MeshBaker mesh = Obj("MeshBaker").GetComponent<MB3_MeshBaker>();
		Assert.Same(baker.textureBakeResults, mesh.textureBakeResults);
		Assert.Equal(new[] { "Cube", "Sphere" }, mesh.objsInCombinedMesh.Select(g => g.name));
		MB2_TextureBakeResults first = baker.textureBakeResults;
		// A second press creates new bake results but does not add the objects again.
		Run("gui Combine textures & build combined mesh", "wait 0.1");
		Assert.NotSame(first, baker.textureBakeResults);
		Assert.Equal(2, mesh.objsInCombinedMesh.Count);
		Assert.Matches(@"^Time to bake textures: [0-9.E-]+$", GUILayout.shown.First(s => s.StartsWith("Time")));
	}

	[Fact]
	public void TheMoverSwingsItsAxis()
	{
		Run("wait 1");
		Vector3 p = Obj("Mover").transform.position;
		// x and z stay at 5 while y follows 5 * sin(time).
		Assert.Equal((5, 5 * Mathf.Sin(Time.time), 5), (p.x, p.y, p.z));
	}
}
