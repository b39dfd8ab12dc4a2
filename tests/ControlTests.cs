/*
 * Drives the map screen's build button through the states the app sends, then checks the last
 * message sent to the Java side and the button's label. Other tests cover saving, the exit dialog
 * and driving the robot. Presses are separated by Pressed so that the button's 500 ms wall-clock
 * guard has passed. BuildAndFinish gives the save tests a built 3x3 map with the button in its
 * finished state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The build button and its states, saving and quitting, the exit dialog, driving the robot.</summary>
public class ControlTests : AppTest
{
	UILabel ButtonLabel { get { return MapHomePage.ins.newMapButtonUpdate; } }

	/// <summary>
	/// Sets the button state as the app would send it, taps the button, and returns the message
	/// that press is expected to send last.
	/// </summary>
	string PressWith(string state)
	{
		Run("send ReceiveUpdateButtonMsg " + state, "tap MapHome OnNewMap");
		return Java.Last();
	}

	[Fact]
	public void TheBuildButtonFollowsTheAppsButtonState()
	{
		Started();
		Assert.Equal("java: ReceiveMsg Start", PressWith("true"));
		Pressed();
		Assert.Equal("java: ReceiveMsg End", PressWith("end"));
		Pressed();
		// After a failed save, a press in the end state asks to repeat the save instead of ending.
		Run("send ReceiveMsgSaveMapFail 1");
		Assert.Equal("java: ReceiveMsg repeatSave", PressWith("end"));
		Pressed();
		Assert.Equal("java: ReceiveMsg Start_Build", PressWith("navigation_succes"));
		Pressed();
		Assert.Equal("java: ReceiveMsg End_Build", PressWith("outCP"));
		// outCP changes only what the press sends; the stored state stays at the navigation_succes
		// sent before it.
		Assert.Equal("navigation_succes", AndroidManager.strinfoisUpdateButton);
		Pressed();
		Assert.Equal("java: ReceiveMsg StartShuttle", PressWith("false"));
		Pressed();
		// No state is sent here, so this press cancels the shuttle that the previous press
		// started.
		Run("tap MapHome OnNewMap");
		Assert.Equal("java: ReceiveMsg CancelShuttle", Java.Last());
		Assert.Equal("启动接驳", ButtonLabel.text);
	}

	[Fact]
	public void PressesAreIgnoredWithin500msWithTwoFingersWhileViewingAndSayEditingInEditMode()
	{
		Started();
		// The two taps have no sleep between them, so both fall inside the 500 ms guard and only
		// the first sends Start.
		Run("tap MapHome OnNewMap", "tap MapHome OnNewMap");
		Assert.Single(Java, c => c == "java: ReceiveMsg Start");
		Pressed();
		// Neither a tap with two fingers down nor a tap after the LookMap status sends anything,
		// so Start stays the only such message.
		Run("touches 2", "wait 0.1", "tap MapHome OnNewMap", "touches 0", "wait 0.1", "send ReceiveMapStatusMsg LookMap", "wait 0.1", "tap MapHome OnNewMap");
		Assert.Single(Java, c => c == "java: ReceiveMsg Start");
		// Setting these statics directly puts the app in build mode with editing on; a press then
		// reports editing instead of a build step.
		MapHomePage.strMapStatus = "BuildMap";
		Drag.status = true;
		Run("tap MapHome OnNewMap");
		Assert.Equal("java: ReceiveMsg editing", Java.Last());
	}

	[Fact]
	public void TheLabelFollowsTheStateOnceBuildingHasStarted()
	{
		Started();
		Run("tap MapHome OnNewMap");
		// Each state is sent after building has started, and the label is checked before the next
		// state is sent.
		foreach (var (state, label) in new[] { ("start", "停止接驳"), ("fail", "启动接驳"), ("navigation_succes", "开始构建"), ("outCP", "取消构建"), ("succes", "地图完成") })
		{
			Run("send ReceiveUpdateButtonMsg " + state, "wait 0.1");
			Assert.Equal(label, ButtonLabel.text);
		}
		// After succes the stored state has become end, and a later start leaves the finished
		// label unchanged.
		Assert.Equal("end", AndroidManager.strinfoisUpdateButton);
		Assert.True(MapHomePage.isAddTag);
		Assert.True(Obj("EditMapGrey").GetComponent<EditMapGrey>().objUIRoot1.activeSelf);
		Run("send ReceiveUpdateButtonMsg start", "wait 0.1");
		Assert.Equal("地图完成", ButtonLabel.text);
	}

	[Fact]
	public void TrueSuccesResetsTheButtonToNewMap()
	{
		Started();
		Run("tap MapHome OnNewMap", "send ReceiveUpdateButtonMsg true_succes", "wait 0.1");
		Assert.Equal("新建地图", ButtonLabel.text);
		Assert.Equal("true", AndroidManager.strinfoisUpdateButton);
	}

	/// <summary>
	/// Builds one 3x3 window and marks it finished, then presses once more after the guard; the
	/// save tests start from the End message that this press sends.
	/// </summary>
	void BuildAndFinish()
	{
		Started();
		Run("tap MapHome OnNewMap", MapTests.Update3x3, "wait 1", "send ReceiveUpdateButtonMsg succes", "wait 0.1");
		Pressed();
		Run("tap MapHome OnNewMap");
	}

	[Fact]
	public void SavingSendsFurnitureLocationsAndCellsThenQuitsOnExit()
	{
		BuildAndFinish();
		Assert.Equal("java: ReceiveMsg End", Java.Last());
		// Saving sends three messages in order: furniture, then locations, then cells. A message
		// whose list is empty carries an empty payload.
		Run("send ReceiveMsgIsSaveMap true", "wait 0.1");
		Assert.Equal("java: ReceiveMsgMapFurnSave ", Java[Java.Count - 3]);
		Assert.Equal("java: ReceiveMsgMapLocationSave ", Java[Java.Count - 2]);
		// Cells come out by descending x, and by descending y within each x, starting at 400,402.
		// The window's 249 and 255 keep their values, while its 0 cells are saved as 2.
		Assert.Equal("java: ReceiveMsgMapSave {\"savejson\":[{\"locationx\":400,\"locationy\":402,\"value\":249},{\"locationx\":400,\"locationy\":401,\"value\":2},"
			+ "{\"locationx\":400,\"locationy\":400,\"value\":2},{\"locationx\":399,\"locationy\":402,\"value\":2},{\"locationx\":399,\"locationy\":401,\"value\":255},"
			+ "{\"locationx\":399,\"locationy\":400,\"value\":2},{\"locationx\":398,\"locationy\":402,\"value\":2},{\"locationx\":398,\"locationy\":401,\"value\":2},"
			+ "{\"locationx\":398,\"locationy\":400,\"value\":2}]}", Java.Last());
		Assert.False(host.quit);
		Run("send ReceiveExit exit", "wait 0.1");
		Assert.True(host.quit);
	}

	[Fact]
	public void SavedDoorsAndTagsComeOutInTheFirstTwoMessages()
	{
		BuildAndFinish();
		// The door and the room tag placed here must appear in the furniture and location
		// messages, which come before the cell message.
		Run("send ReceiveMsgDoor 47880,48240,90,1", MapTests.Update3x3, "wait 0.5", "send ReceiveMsgMapReportLocation {\"locationx\":405,\"locationy\":398,\"locationangle\":180}",
			"wait 0.1", "tap 客厅 OnClick", "tap LocationBar(Clone) Determine", "send ReceiveMsgIsSaveMap true", "wait 0.1");
		Assert.Equal("java: ReceiveMsgMapFurnSave {\"furnJson\":[{\"furn_x\":\"47880\",\"furn_y\":\"48240\",\"furn_v\":-1,\"furn_index\":1,\"furn_angle\":\"90\"}]}", Java[Java.Count - 3]);
		Assert.Equal("java: ReceiveMsgMapLocationSave {\"locationJson\":[{\"location_name\":\"客厅\",\"location_type\":\"1\",\"location_x\":\"405\",\"location_y\":\"398\",\"location_angle\":\"180\"}]}", Java[Java.Count - 2]);
	}

	[Fact]
	public void WithObstacleEditingAPendingBuildStatusCancelsTheSaveDialogInsteadOfQuitting()
	{
		BuildAndFinish();
		// Version 1 with a pending build status turns the save reply into a cancel of the save
		// dialog, and the exit that follows no longer quits.
		Run("send ReceiveVersionNumberMsg 1", "send ReceiveBuildMapStatusMsg 1", "wait 0.1", "send ReceiveMsgIsSaveMap true", "wait 0.1");
		Assert.Equal("java: ReceiveMsg cancelSaveDialog", Java.Last());
		Run("send ReceiveExit exit", "wait 0.1");
		Assert.False(host.quit);
	}

	[Fact]
	public void EscapeOpensTheExitDialogOnceTheMapHasStarted()
	{
		// Before Started, the Escape key opens nothing.
		Run("key Escape down", "wait 0.2", "key Escape up");
		Assert.Empty(All("ExitBar(Clone)"));
		Started();
		Run("key Escape down", "wait 0.2", "key Escape up");
		GameObject bar = Obj("ExitBar(Clone)");
		Assert.Equal("java: ReceiveMsg exitApp", Assert.Single(Java, c => c.EndsWith("exitApp")));
		Run("tap ExitBar(Clone) Determine");
		Assert.Equal("java: ReceiveMsg Back", Java.Last());
		Assert.False(bar.activeSelf);
		// exitMap shows again the same bar that Determine hid, not a new clone.
		Run("tap MapHome exitMap");
		Assert.True(bar.activeSelf);
		int calls = Java.Count;
		Run("tap ExitBar(Clone) Cancel");
		Assert.False(bar.activeSelf);
		Assert.Equal(calls, Java.Count);
	}

	[Fact]
	public void DrivingSendsTheDirectionThenStop()
	{
		Started();
		Run("touches 1", "tap MapHome OnPressed Up");
		Assert.Equal("java: ReceiveMsg Up", Java.Last());
		// Lifting every finger stops the robot on a later frame, with no release call.
		Run("touches 0", "wait 0.2");
		Assert.Equal("java: ReceiveMsg Stop", Java.Last());
		Run("touches 1", "tap MapHome OnPressed Left", "tap MapHome OnRelease Left");
		Assert.Equal(new[] { "java: ReceiveMsg Left", "java: ReceiveMsg Stop" }, Java.Skip(Java.Count - 2));
		// With two fingers down, a direction press sends Stop instead of the direction.
		Run("touches 2", "tap MapHome OnPressed Up");
		Assert.Equal("java: ReceiveMsg Stop", Java.Last());
	}

	[Fact]
	public void TheAngleButtonsCentreTheCameraOnTheRobot()
	{
		Started();
		// The drag moves the camera off the robot. leftAngle must bring the camera back to the
		// robot's reported cell: 405,398 times 0.2 gives 81,79.6.
		Run("send ReceiveMsgMapReportLocation {\"locationx\":405,\"locationy\":398,\"locationangle\":180}", "wait 0.1",
			"tap Drag OnPress true", "tap Drag OnDrag 100,-50", "tap MapHome leftAngle");
		At(81, 79.6f, Obj("Camera").transform);
		Assert.Equal("java: ReceiveMsg left_angle", Java.Last());
		Run("tap MapHome rightAngle");
		Assert.Equal("java: ReceiveMsg right_angle", Java.Last());
	}
}
