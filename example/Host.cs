// The host of the scripts: Unity's player running the scene, and the phone app's side (the Android
// activity, and the iOS app through the native stand-in), driven by the lines of a session.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>The Android app's activity: it prints each call that the scripts make into it.</summary>
public class Activity : AndroidJavaObject
{
	/// <summary>
	/// Activity writes to the same writer as Host, so Java calls appear among the session's own
	/// output in the order they happen.
	/// </summary>
	readonly TextWriter output;
	/// <summary>
	/// calls keeps every formatted line in call order, so a caller can inspect it after a session;
	/// nothing here empties it.
	/// </summary>
	public readonly List<string> calls = new List<string>();

	public Activity(TextWriter output) { this.output = output; }

	public override void Call(string methodName, params object[] args)
	{
		// Arguments are joined with spaces through their ToString: Call("toast", "hi", 3) gives
		// "java: toast hi 3", and Call("finish") gives "java: finish".
		string line = "java: " + methodName + (args.Length == 0 ? "" : " " + string.Join(" ", args));
		calls.Add(line);
		output.WriteLine(line);
	}
}

public class Host
{
	readonly TextWriter output;
	readonly bool realTime;
	readonly Stopwatch clock = new Stopwatch();
	public readonly Activity activity;
	public bool quit { get; private set; }

	/// <summary>Loads the scene; realTime paces the frames at the app's frame rate.</summary>
	public Host(TextWriter output, bool realTime)
	{
		this.output = output;
		this.realTime = realTime;
		activity = new Activity(output);
		// The activity is registered and the quitting handler is attached before Player.Load
		// builds the scene. A script that reads currentActivity or calls Application.Quit while
		// loading then finds both in place.
		Player.Reset();
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").SetStatic<AndroidJavaObject>("currentActivity", activity);
		// Setting quit is what stops the frame loop in Wait and the caller's line loop.
		Application.quitting += () => { output.WriteLine("quit"); quit = true; };
		Player.Load(Scene.Build);
	}

	/// <summary>Runs one line of a session; false when it names nothing or can't be read.</summary>
	public bool Run(string line)
	{
		// Text after '#' is dropped. "tap Map OnClick # go" gives words ["tap", "Map OnClick"]. A
		// blank or comment-only line gives words[0] == "" and succeeds without doing anything.
		int hash = line.IndexOf('#');
		string[] words = (hash < 0 ? line : line.Substring(0, hash)).Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			switch (words[0])
			{
			case "": return true;
			case "send": return Send("AndroidManager", rest);
			case "ios": return Send("IosManager", rest);
			case "tap": return Tap(rest);
			case "input": return TypeInto(rest);
			case "gui":
				// The named button is clicked during the one frame run here, because
				// GUILayout.Button returns true when its text equals click.
				GUILayout.click = rest;
				Player.Frame();
				return true;
			case "touches":
				Input.touchCount = int.Parse(rest);
				return true;
			case "key":
				string[] key = rest.Split(' ');
				// "key Escape down" holds Escape, and any other second word releases it. A missing
				// second word throws IndexOutOfRangeException, which the catch below reports.
				Input.SetKey(Enum.Parse<KeyCode>(key[0]), key[1] == "down");
				return true;
			case "pause":
				Player.Broadcast("OnApplicationPause", true);
				return true;
			case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); return true;
			case "show": Show(rest); return true;
			}
			return Report(line, "unknown command");
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
		{
			// Only parse and lookup failures become a "?" report; any other exception thrown by
			// the scripts leaves Run.
			return Report(line, e.Message);
		}
	}

	bool Report(string line, string why)
	{
		// The output looks like "? tap Foo OnClick: no such object".
		output.WriteLine("? " + line.Trim() + ": " + why);
		return false;
	}

	bool Send(string receiver, string rest)
	{
		// rest is "Method argument". The receiver's first script must have the method according to
		// Player.Method. The argument is always a single string, spaces included, or "" when
		// absent.
		string[] words = rest.Split(' ', 2);
		GameObject target = GameObject.Find(receiver);
		if (target == null || Player.Method(target.GetComponent<MonoBehaviour>().GetType(), words[0]) == null)
			return Report(receiver + " " + rest, "no such receiver");
		target.SendMessage(words[0], words.Length > 1 ? words[1] : "");
		return true;
	}

	bool Tap(string rest)
	{
		string[] words = rest.Split(' ');
		GameObject target;
		int next = 1;
		// "tap cell 2 3 OnClick" targets the parent of the sprite at arrMapCell[2, 3], and the
		// method name is the fourth word. Otherwise the line reads "tap Name Method arg".
		if (words[0] == "cell")
		{
			tk2dSprite cell = MapHomePage.ins.arrMapCell[int.Parse(words[1]), int.Parse(words[2])];
			target = cell == null ? null : cell.transform.parent.gameObject;
			next = 3;
		}
		else target = GameObject.Find(words[0]);
		if (target == null) return Report("tap " + rest, "no such object");
		string method = words[next];
		string arg = words.Length > next + 1 ? words[next + 1] : null;
		// The first script whose type has the method decides the parameter type, but SendMessage
		// then calls the method on every script of the object.
		MethodInfo m = target.GetComponents<MonoBehaviour>().Select(b => Player.Method(b.GetType(), method)).FirstOrDefault(x => x != null);
		if (m == null) return Report("tap " + rest, "no such method");
		ParameterInfo[] p = m.GetParameters();
		// Only a first parameter is filled, from the word after the method; a method without
		// parameters is sent null.
		target.SendMessage(method, p.Length == 0 ? null : Convert(arg, p[0].ParameterType));
		return true;
	}

	/// <summary>
	/// Strings pass unchanged; bool and enums parse by name; a Vector2 is "x,y", so "1.5,-2" gives
	/// (1.5, -2). Everything else goes through ChangeType in the invariant culture, so "0.5" reads
	/// the same in any locale.
	/// </summary>
	static object Convert(string arg, Type type)
	{
		if (type == typeof(string)) return arg;
		if (type == typeof(bool)) return bool.Parse(arg);
		if (type.IsEnum) return Enum.Parse(type, arg);
		if (type == typeof(Vector2))
		{
			string[] xy = arg.Split(',');
			return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
		}
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}

	bool TypeInto(string rest)
	{
		string[] words = rest.Split(' ', 2);
		GameObject target = GameObject.Find(words[0]);
		// GetComponentInChildren returns nothing for an inactive object; otherwise it checks the
		// object itself, then its active children depth first.
		UIInput field = target == null ? null : target.GetComponentInChildren<UIInput>();
		if (field == null) return Report("input " + rest, "no such input");
		field.value = words.Length > 1 ? words[1] : "";
		return true;
	}

	/// <summary>Runs the frames of that many seconds; in real time, each frame waits for its moment.</summary>
	public void Wait(float seconds)
	{
		// With a frame time of 1/30 s, "wait 0.5" runs 15 frames; a wait shorter than half a frame
		// runs none.
		int frames = (int)Math.Round(seconds / Player.FrameTime);
		for (int i = 0; i < frames && !quit; i++)
		{
			clock.Restart();
			Player.Frame();
			if (realTime)
			{
				// Only what is left of the frame's time is slept; a frame that overruns is not
				// made up, so real time can drift behind game time.
				int left = (int)(Player.FrameTime * 1000 - clock.ElapsedMilliseconds);
				if (left > 0) Thread.Sleep(left);
			}
		}
	}

	void Show(string name)
	{
		if (name == "gui")
		{
			// The recorded GUI texts are printed as they stand; this method does not empty the
			// list.
			foreach (string text in GUILayout.shown) output.WriteLine("gui: " + text);
			return;
		}
		// The name is an ordinal prefix: "show Map" lists MapNode, MapUI, MapHome and Map itself.
		// An empty name matches every object.
		foreach (GameObject g in Player.SceneObjects.Where(g => g.name.StartsWith(name, StringComparison.Ordinal)))
			output.WriteLine(Describe(g));
	}

	/// <summary>Path, local position, z rotation, and the sprite or label that the object (or else a child) shows.</summary>
	public static string Describe(GameObject g)
	{
		string path = g.name;
		// The path is built from the root down, for example "UI Root/EditButton/EditLabel".
		for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		Vector3 p = g.transform.localPosition;
		// If the object shows nothing itself, the fallback looks only at direct children, not
		// deeper descendants.
		string shown = Shows(g) ?? g.transform.Cast<Transform>().Select(c => Shows(c.gameObject)).FirstOrDefault(s => s != null);
		// eulerAngles.z is the sum along the parents. " (hidden)" marks an object that is inactive
		// itself or under an inactive parent.
		return string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.###}, {2:0.###}, {3:0.###}) z={4:0.###} {5}{6}", path, p.x, p.y, p.z,
			g.transform.eulerAngles.z, shown, g.activeInHierarchy ? "" : " (hidden)");
	}

	static string Shows(GameObject g)
	{
		tk2dSprite sprite = g.GetComponent<tk2dSprite>();
		UISprite uiSprite = g.GetComponent<UISprite>();
		UILabel label = g.GetComponent<UILabel>();
		// Precedence is tk2d sprite name, then NGUI sprite name, then label text. Empty strings
		// are skipped, so an object showing none of these yields null.
		return new[] { sprite == null ? null : sprite.GetCurrentSpriteDef().name, uiSprite == null ? null : uiSprite.spriteName, label == null ? null : label.text }
			.FirstOrDefault(s => !string.IsNullOrEmpty(s));
	}
}
