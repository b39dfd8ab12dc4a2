// Each test starts from a fresh app: the stand-in's scene and time, and the static fields of the
// app's classes back to their first values; then it drives the scene as the example's host does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class AppTest
{
	static readonly List<(FieldInfo field, object value)> firstValues = new[] { typeof(MapHomePage), typeof(Player) }
		.SelectMany(t => t.Assembly.GetTypes())
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsInitOnly && !f.IsLiteral)
		.Select(f => (f, f.GetValue(null)))
		.ToList();

	protected readonly Host host;

	protected AppTest()
	{
		foreach (var (field, value) in firstValues) field.SetValue(null, value);
		host = new Host(TextWriter.Null, realTime: false);
	}

	/// <summary>Runs session lines; each must name something.</summary>
	protected void Run(params string[] lines)
	{
		foreach (string line in lines) Assert.True(host.Run(line), line);
	}

	/// <summary>The map screen started, with no finger on the screen.</summary>
	protected void Started() { Run("wait 5", "touches 0"); }

	/// <summary>Lets the build button's 500 ms (wall clock) guard pass before the next press.</summary>
	protected static void Pressed() { System.Threading.Thread.Sleep(510); }

	protected List<string> Java { get { return host.activity.calls; } }

	protected static GameObject Obj(string name) { return GameObject.Find(name); }

	protected static IEnumerable<GameObject> All(string name) { return Player.SceneObjects.Where(g => g.name == name); }

	protected static string Sprite(int x, int y) { return MapHomePage.ins.arrMapCell[x, y].GetCurrentSpriteDef().name; }

	protected static int Cell(int x, int y) { return MapHomePage.ins.arrMapData[x, y]; }

	protected static string Label(GameObject g) { return g.GetComponentInChildren<UILabel>().text; }

	protected static void At(float x, float y, Transform t)
	{
		Assert.Equal(x, t.localPosition.x, 3);
		Assert.Equal(y, t.localPosition.y, 3);
	}
}
