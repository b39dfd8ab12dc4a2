/*
 * Checks edit mode on a loaded map: the edit button, camera panning, tapping cells to toggle
 * obstacles, marking doors, and sending the edited tiles when editing ends. By default Loaded
 * sends version 1, which these tests treat as obstacle editing being on. It also loads three saved
 * cells: 410,400 and 400,401 with value 2, and 411,400 with 249. A tapped cell moves between 249
 * and 248, and cells the map never set are sent as 255.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Edit mode, panning, obstacle taps, door marking, sending the edits, and the screens that follow the app's flags.</summary>
public class EditTests : AppTest
{
	/// <summary>
	/// The version is passed on as text, so a test can pass "false" to run without obstacle
	/// editing.
	/// </summary>
	void Loaded(string version = "1")
	{
		Started();
		Run("send ReceiveVersionNumberMsg " + version,
			"send ReceiveMsgMapSaveData {\"savejson\":[{\"locationx\":410,\"locationy\":400,\"value\":2},{\"locationx\":411,\"locationy\":400,\"value\":249},{\"locationx\":400,\"locationy\":401,\"value\":2}]}",
			"wait 1");
	}

	UILabel EditLabel { get { return Drag.ins.labelInfo; } }

	[Fact]
	public void TheEditButtonStartsObstacleEditing()
	{
		Loaded();
		Assert.True(Obj("EditMapGrey").GetComponent<EditMapGrey>().objUIRoot1.activeSelf);
		Assert.True(Drag.ins.objUIRoot.activeSelf);
		Run("tap Drag editStatus");
		Assert.Equal("编辑完成", EditLabel.text);
		Assert.Equal("java: ReceiveMsg eidtMapStart", Java.Last());
		Assert.True(Drag.status);
	}

	[Fact]
	public void WithoutObstacleEditingTheEditButtonOnlyToggles()
	{
		Loaded("false");
		int calls = Java.Count;
		Run("tap Drag editStatus");
		Assert.Equal("修改完成", EditLabel.text);
		Run("tap Drag editStatus");
		Assert.Equal("编辑地图", EditLabel.text);
		// Without obstacle editing, the two taps only flip the label and send nothing to the Java
		// side.
		Assert.Equal(calls, Java.Count);
	}

	[Fact]
	public void DraggingPansTheCameraAndStopsTheRobotFollowing()
	{
		Loaded();
		Run("tap Drag OnPress true", "tap Drag OnDrag 100,-50");
		// The vectors are compared as strings, so the check relies on the rounding that ToString
		// applies.
		Assert.Equal(new Vector3(79, 80.5f, 3).ToString(), Obj("Camera").transform.localPosition.ToString());
		Run("send ReceiveMsgMapReportLocation {\"locationx\":405,\"locationy\":398,\"locationangle\":180}", "wait 0.1");
		// A later location report still moves the robot to 81,79.6, but the camera stays where the
		// drag left it.
		At(81, 79.6f, Obj("Role(Clone)").transform);
		At(79, 80.5f, Obj("Camera").transform);
	}

	[Fact]
	public void ObstacleTapsToggleBarriersButNotBesideTheDock()
	{
		Loaded();
		Run("tap Drag editStatus", "tap cell 410 400 ObstacleOnCick");
		// A cell with value 2 becomes 249. The saved obstacle at 411 goes to 248 and back, so
		// repeated taps flip a cell between those two values.
		Assert.Equal((249, "black_20"), (Cell(410, 400), Sprite(410, 400)));
		Run("tap cell 411 400 ObstacleOnCick");
		Assert.Equal((248, "floor-20"), (Cell(411, 400), Sprite(411, 400)));
		Run("tap cell 411 400 ObstacleOnCick");
		Assert.Equal((249, "black_20"), (Cell(411, 400), Sprite(411, 400)));
		// 400,401 lies beside the dock, so the tap leaves it at 2 and shows the NoEditArea, which
		// hides again after about a second.
		Run("tap cell 400 401 ObstacleOnCick", "wait 0.1");
		Assert.Equal((2, "floor-20"), (Cell(400, 401), Sprite(400, 401)));
		GameObject noEdit = All("NoEditArea(Clone)").Single();
		Assert.True(noEdit.activeSelf);
		Run("wait 1.1");
		Assert.False(noEdit.activeSelf);
		// Only 410 and 411 were changed, and tapping 411 twice still counts it once.
		Assert.Equal(2, MapHomePage.listObtacle.Count);
	}

	[Fact]
	public void TheNoEditSquareEndsAtItsEdges()
	{
		Started();
		Run("send ReceiveVersionNumberMsg 1",
			"send ReceiveMsgMapSaveData {\"savejson\":[{\"locationx\":394,\"locationy\":398,\"value\":2},{\"locationx\":395,\"locationy\":398,\"value\":2},{\"locationx\":405,\"locationy\":407,\"value\":2},{\"locationx\":405,\"locationy\":408,\"value\":2}]}",
			"wait 1", "tap cell 394 398 ObstacleOnCick", "tap cell 395 398 ObstacleOnCick", "tap cell 405 407 ObstacleOnCick", "tap cell 405 408 ObstacleOnCick");
		// 394,398 and 405,408 lie just outside the square and change to 249; 395,398 and 405,407
		// are on its edges and stay at 2.
		Assert.Equal(new[] { 249, 2, 2, 249 }, new[] { Cell(394, 398), Cell(395, 398), Cell(405, 407), Cell(405, 408) });
	}

	[Fact]
	public void DoorsAreMarkedOnlyOnSeenFreeCellsWithNewIndices()
	{
		Started();
		// Door coordinates divided by 600 give the scene position: 49200,48000 becomes 82,80,
		// which is cell 410,400, holding 2.
		Run("send ReceiveVersionNumberMsg 1", MapTests.SavedMap, "wait 1", "tap Drag editStatus", "send ReceiveMsgDoor 49200,48000,0,5", "wait 0.4");
		GameObject door = Obj("Tag(Clone)");
		At(82, 80, door.transform);
		Assert.Equal("5", door.GetComponent<AreaTag>().labelIndex.text);
		// 49320 lands on 411, an obstacle. 49440 lands on 412, and 60000,60000 on a cell the map
		// never set; both get notProbe. A door on the cell already marked gets DoorTrue.
		foreach (var (door2, answer) in new[] { ("49320,48000,0,6", "Obstacle"), ("49440,48000,0,7", "notProbe"), ("60000,60000,0,8", "notProbe"), ("49200,48000,0,5", "DoorTrue") })
		{
			Run("send ReceiveMsgDoor " + door2, "wait 0.4");
			Assert.Equal("java: ReceiveMsg " + answer, Java.Last());
		}
		Assert.Single(All("Tag(Clone)"));
	}

	[Fact]
	public void FinishingTheEditSendsTheEditedTilesThenTheSaveChain()
	{
		Loaded();
		// Turns 410 into 249 and 411 into 248, then marks a door on 411, which is now free, before
		// finishing.
		Run("tap Drag editStatus", "tap cell 410 400 ObstacleOnCick", "tap cell 411 400 ObstacleOnCick",
			"send ReceiveMsgDoor 49320,48000,0,5", "wait 0.4", "tap Drag editStatus");
		GameObject bar = Obj("EditMapEndBar(Clone)");
		Run("tap EditMapEndBar(Clone) Determine", "wait 0.4");
		Assert.False(bar.activeSelf);
		Assert.Equal("编辑地图", EditLabel.text);
		Assert.Equal("java: ReceiveMsg eidtMapEnd", Java.Last());
		Run("wait 0.2");
		// The tiles go out 0.2 s after eidtMapEnd.
		string save = Java.Last();
		// The save is a 21 by 21 block running from the first edited cell, 410,400, to 430,380.
		// Within a row x rises, and the rows run downward in y. Cells never set, such as 412,400,
		// are sent as 255.
		Assert.StartsWith("java: ReceiveMsgMapSave {\"savejson\":[{\"locationx\":410,\"locationy\":400,\"value\":249},{\"locationx\":411,\"locationy\":400,\"value\":248},{\"locationx\":412,\"locationy\":400,\"value\":255},", save);
		Assert.Equal(21 * 21, save.Split("locationx").Length - 1);
		Assert.EndsWith("{\"locationx\":430,\"locationy\":380,\"value\":255}]}", save);
		Assert.Empty(MapHomePage.listObtacle);

		// The furniture and location saves wait for the build status message. After it come the
		// door, an empty location list, the edited cells and a cancel of the save dialog, in that
		// order.
		Run("wait 1");
		Assert.DoesNotContain(Java, c => c.StartsWith("java: ReceiveMsgMapFurnSave"));
		Run("send ReceiveBuildMapStatusMsg 1", "wait 0.1");
		Assert.Equal("java: ReceiveMsgMapFurnSave {\"furnJson\":[{\"furn_x\":\"49320\",\"furn_y\":\"48000\",\"furn_v\":-1,\"furn_index\":5,\"furn_angle\":\"0\"}]}", Java[Java.Count - 4]);
		Assert.Equal("java: ReceiveMsgMapLocationSave ", Java[Java.Count - 3]);
		// In this message the two edited cells come in the other order, 411 before 410.
		Assert.StartsWith("java: ReceiveMsgMapSave {\"savejson\":[{\"locationx\":411,\"locationy\":400,\"value\":248},{\"locationx\":410,\"locationy\":400,\"value\":249},", Java[Java.Count - 2]);
		Assert.Equal("java: ReceiveMsg cancelSaveDialog", Java.Last());
	}

	[Fact]
	public void EditsBesideTheGridsEdgesSendOnlyTheTilesInTheGrid()
	{
		Started();
		// 790,5 lies near the grid's corner, so the block is cut to x 790 to 799 and y 5 down to
		// 0: 10 by 6 = 60 tiles.
		Run("send ReceiveVersionNumberMsg 1", "send ReceiveMsgMapSaveData {\"savejson\":[{\"locationx\":790,\"locationy\":5,\"value\":2}]}", "wait 1",
			"tap Drag editStatus", "tap cell 790 5 ObstacleOnCick", "tap Drag editStatus", "tap EditMapEndBar(Clone) Determine", "wait 0.6");
		string save = Java.Last();
		Assert.StartsWith("java: ReceiveMsgMapSave {\"savejson\":[{\"locationx\":790,\"locationy\":5,\"value\":249},", save);
		Assert.Equal(10 * 6, save.Split("locationx").Length - 1);
		Assert.EndsWith("{\"locationx\":799,\"locationy\":0,\"value\":255}]}", save);
	}

	[Fact]
	public void FinishingWithNoEditsSendsAnEmptySave()
	{
		Loaded();
		// Entering and leaving edit mode without a tap leaves nothing to list, so the save payload
		// is empty.
		Run("tap Drag editStatus", "tap Drag editStatus", "tap EditMapEndBar(Clone) Determine", "wait 0.6");
		Assert.Equal("java: ReceiveMsgMapSave ", Java.Last());
	}

	[Fact]
	public void TheShuttleShowsTheDriveControlsAndBlocksTaps()
	{
		Started();
		Run("send ReceiveUpdateButtonMsg false", "tap MapHome OnNewMap", "wait 0.1");
		Assert.Equal("java: ReceiveMsg StartShuttle", Java.Last());
		Assert.True(PutTheAsh.ins.objUIRoot.activeSelf);
		BoxCollider blocker = Obj("NoClick").GetComponent<NoClick>().collider;
		// While the shuttle runs, the NoClick collider grows to 650 by 500 to catch taps;
		// cancelling shrinks it to 0 by 0.
		Assert.Equal(new Vector3(650, 500, 1).ToString(), blocker.size.ToString());
		Pressed();
		Run("tap MapHome OnNewMap", "wait 0.1");
		Assert.Equal("java: ReceiveMsg CancelShuttle", Java.Last());
		Assert.False(PutTheAsh.ins.objUIRoot.activeSelf);
		Assert.Equal(new Vector3(0, 0, 1).ToString(), blocker.size.ToString());
	}

	[Fact]
	public void ClearingInObstacleModeClosesTheEditButton()
	{
		Loaded();
		// Starting a build and then clearing closes the edit button: objUIRoot shows in place of
		// objUIRoot1, and the Drag panel hides.
		Run("tap MapHome OnNewMap", "send ReceiveMapClearMsg clear", "wait 0.1");
		EditMapGrey grey = Obj("EditMapGrey").GetComponent<EditMapGrey>();
		Assert.False(grey.objUIRoot1.activeSelf);
		Assert.True(grey.objUIRoot.activeSelf);
		Assert.False(Drag.ins.objUIRoot.activeSelf);
	}

	[Fact]
	public void PausingPutsTheDriveButtonsBackToNormal()
	{
		Started();
		UIButton[] buttons = new[] { "Up", "Bottom", "Left", "Right", "Left90", "Right90" }.Select(n => All(n).Single().GetComponent<UIButton>()).ToArray();
		// The buttons are forced into Pressed so that the pause has a state to reset.
		foreach (UIButton b in buttons) b.state = UIButtonColor.State.Pressed;
		Run("pause");
		Assert.All(buttons, b => Assert.Equal(UIButtonColor.State.Normal, b.state));
	}
}
