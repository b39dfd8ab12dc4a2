/*
 * Checks how map data from the app becomes scene objects: a live update window, a saved cell list,
 * doors, furniture, room tags, location reports and clearing. A cell x,y is drawn at x*0.2, y*0.2,
 * so 398,402 sits at 79.6,80.4. The tests read positions and sprites back from the grid of cells.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Live building, loading a saved map with its doors, furniture and room tags, location reports, clearing.</summary>
public class MapTests : AppTest
{
	/// <summary>
	/// A 3 by 3 window with its top-left at 398,402. Entry i is cell 398+i%3, 402-i/3, so 249 lands
	/// on 400,402 and 255 on 399,401. The robot is at 399,401, facing 90.
	/// </summary>
	public const string Update3x3 = "send ReceiveMsg {\"map_left_top_x\":398,\"map_left_top_y\":402,\"linesum\":3,\"columnsum\":3,\"locationangle\":90,\"locationx\":399,\"locationy\":401,\"updatedate\":[0,0,249,0,255,0,0,0,0]}";
	/// <summary>
	/// The 900,1 entry lies outside the grid and must be skipped.
	/// </summary>
	public const string SavedMap = "send ReceiveMsgMapSaveData {\"savejson\":[{\"locationx\":410,\"locationy\":400,\"value\":2},{\"locationx\":411,\"locationy\":400,\"value\":249},{\"locationx\":412,\"locationy\":400,\"value\":255},{\"locationx\":900,\"locationy\":1,\"value\":2}]}";

	[Fact]
	public void LiveBuildingDrawsTheWindowRobotAndDoor()
	{
		Started();
		Run("tap MapHome OnNewMap", Update3x3, "wait 1");
		Assert.Equal("java: ReceiveMsg Start", Java.Last());
		Assert.Equal(9, All("MapNode(Clone)").Count());
		// A 0 in the window draws floor-20 and is stored as 2, as a later check shows.
		string[] expected = { "floor-20", "floor-20", "black_20", "floor-20", "obstacles_bg", "floor-20", "floor-20", "floor-20", "floor-20" };
		for (int i = 0; i < 9; i++)
		{
			int x = 398 + i % 3, y = 402 - i / 3;
			Assert.Equal(expected[i], Sprite(x, y));
			At(x * 0.2f, y * 0.2f, MapHomePage.ins.arrMapCell[x, y].transform.parent);
		}
		Assert.Equal(2, Cell(398, 402));
		Role role = Obj("Role(Clone)").GetComponent<Role>();
		At(79.8f, 80.2f, role.transform);
		Assert.Equal(90, role.spriteDir.transform.eulerAngles.z);
		At(79.8f, 80.2f, Obj("Camera").transform);

		// Door units divided by 600 give the scene position: 47880,48240 becomes 79.8,80.4, which
		// is cell 399,402.
		Run("send ReceiveMsgDoor 47880,48240,90,1", Update3x3, "wait 1");
		GameObject door = Obj("Tag(Clone)");
		At(79.8f, 80.4f, door.transform);
		Assert.Equal("1", door.GetComponent<AreaTag>().labelIndex.text);
		// Sending the same door again gets DoorTrue and adds no second tag.
		Run("send ReceiveMsgDoor 47880,48240,90,1", Update3x3, "wait 1");
		Assert.Equal("java: ReceiveMsg DoorTrue", Java.Last());
		Assert.Single(All("Tag(Clone)"));
	}

	[Fact]
	public void AWindowNotWhollyInTheGridIsNotCopied()
	{
		Started();
		// A top-left x of 799 with two columns reaches 800, past the grid's edge, so the whole
		// window is dropped; the robot still moves.
		Run("tap MapHome OnNewMap",
			"send ReceiveMsg {\"map_left_top_x\":799,\"map_left_top_y\":402,\"linesum\":2,\"columnsum\":2,\"locationangle\":0,\"locationx\":399,\"locationy\":401,\"updatedate\":[2,2,2,2]}",
			"wait 1");
		Assert.Equal(0, Cell(799, 402));
		Assert.Empty(All("MapNode(Clone)"));
		At(79.8f, 80.2f, Obj("Role(Clone)").transform);
	}

	[Fact]
	public void LoadingASavedMapDrawsItsCellsAndSkipsOnesOutsideTheGrid()
	{
		Started();
		Run(SavedMap, "wait 1");
		Assert.Equal("floor-20", Sprite(410, 400));
		Assert.Equal("black_20", Sprite(411, 400));
		Assert.Equal("obstacles_bg", Sprite(412, 400));
		At(82.4f, 80, MapHomePage.ins.arrMapCell[412, 400].transform.parent);
		Assert.Equal(3, All("MapNode(Clone)").Count());
		// Loading ends by sending noLoading to the app.
		Assert.Equal("java: ReceiveIsLoadEndMsg noLoading", Java.Last());
	}

	[Fact]
	public void ALastBuildStateResumesLiveBuildingWithoutTheButton()
	{
		Started();
		// With a last build state, the update is drawn although the button was never pressed, so
		// Start is never sent.
		Run("send ReceiveLastBuildMapDataStateMsg 1", "wait 0.2", Update3x3, "wait 1");
		Assert.Equal("black_20", Sprite(400, 402));
		Assert.DoesNotContain("java: ReceiveMsg Start", Java);
	}

	[Fact]
	public void SavedDoorsAndFurnitureAreDrawnInTheirUnits()
	{
		Started();
		// Entries with furn_v -1 become doors. The first door's 49200,48000 gives 82,80, as a door
		// message would, while the second's 405,402 gives 81,80.4, its cell times 0.2. The furn_v
		// 1 entry becomes a bed placed at 82,81 as given and turned 45.
		Run("send ReceiveMapFurnMsg {\"furnJson\":[{\"furn_x\":\"49200\",\"furn_y\":\"48000\",\"furn_v\":-1,\"furn_index\":3,\"furn_angle\":\"90\"},{\"furn_x\":\"405\",\"furn_y\":\"402\",\"furn_v\":-1,\"furn_index\":4,\"furn_angle\":\"0\"},{\"furn_x\":\"82\",\"furn_y\":\"81\",\"furn_v\":1,\"furn_index\":0,\"furn_angle\":\"45\"}]}",
			"wait 0.2");
		AreaTag[] doors = All("Tag(Clone)").Select(g => g.GetComponent<AreaTag>()).ToArray();
		Assert.Equal(2, doors.Length);
		At(82, 80, doors[0].transform);
		Assert.Equal("3", doors[0].labelIndex.text);
		Assert.Equal(90, doors[0].spriteTag.transform.eulerAngles.z);
		At(81, 80.4f, doors[1].transform);
		Assert.Equal("4", doors[1].labelIndex.text);
		FurnitrueTag furniture = Obj("FurnitrueTag(Clone)").GetComponent<FurnitrueTag>();
		Assert.Equal("bed", furniture.sprite.GetCurrentSpriteDef().name);
		At(82, 81, furniture.transform);
		Assert.Equal(45, furniture.transform.eulerAngles.z);
	}

	[Fact]
	public void SavedRoomTagsOfTypeOneAreDrawnAndAllAreKept()
	{
		Started();
		// Only the type 1 tag is drawn, at 410*0.2,405*0.2; the type 2 entry is still kept in
		// listLocation.
		Run("send ReceiveMapLocationMsg {\"locationJson\":[{\"location_name\":\"客厅\",\"location_type\":\"1\",\"location_x\":\"410\",\"location_y\":\"405\",\"location_angle\":\"0\"},{\"location_name\":\"dock\",\"location_type\":\"2\",\"location_x\":\"400\",\"location_y\":\"400\",\"location_angle\":\"0\"}]}",
			"wait 0.2");
		GameObject tag = Assert.Single(All("RoomTag(Clone)"));
		Assert.Equal("客厅", tag.GetComponent<TagRoom>().label.text);
		At(82, 81, tag.transform);
		Assert.Equal(2, MapHomePage.listLocation.Count);
	}

	[Fact]
	public void ALocationReportMovesTheRobotAndCamera()
	{
		Started();
		// 405,398 times 0.2 gives 81,79.6 for the robot, and the camera follows it there.
		Run("send ReceiveMsgMapReportLocation {\"locationx\":405,\"locationy\":398,\"locationangle\":180}", "wait 0.2");
		Role role = Obj("Role(Clone)").GetComponent<Role>();
		At(81, 79.6f, role.transform);
		Assert.Equal(180, role.spriteDir.transform.eulerAngles.z);
		At(81, 79.6f, Obj("Camera").transform);
	}

	[Fact]
	public void ClearingRemovesTheMapAndPlacesANewRobot()
	{
		Started();
		string undrawnCell = ",{\"locationx\":413,\"locationy\":400,\"value\":16}]}";
		// The extra cell at 413,400 is added inside the savejson array before a build is started
		// and cleared.
		Run(SavedMap.Replace("]}", undrawnCell), "wait 1", "send ReceiveMsgMapReportLocation {\"locationx\":405,\"locationy\":398,\"locationangle\":180}", "wait 0.2",
			"tap MapHome OnNewMap", "send ReceiveMapClearMsg clear", "wait 0.2");
		// Clearing leaves no cells drawn or stored. It puts the charging pile at 400,400 with its
		// one no-edit square, and keeps a single robot at the last reported place.
		Assert.Contains("java: ReceiveMsg Start", Java);
		Assert.Empty(All("MapNode(Clone)"));
		Assert.Equal(0, Cell(410, 400));
		At(80, 80, Assert.Single(All("ChargingPile(Clone)")).transform);
		Assert.Single(All("NoEditArea(Clone)"));
		At(81, 79.6f, Assert.Single(All("Role(Clone)")).transform);

		// Replacing 398 moves only the window's left edge to 401, so the two windows don't overlap
		// and give 9+9 = 18 nodes; they are still there after the next build press.
		Run(Update3x3, "wait 1", Update3x3.Replace("398", "401"), "wait 1", "send ReceiveUpdateButtonMsg true");
		Pressed();
		Run("tap MapHome OnNewMap", "wait 0.2");
		Assert.Equal(18, All("MapNode(Clone)").Count());
	}

	[Fact]
	public void NoClearKeepsTheMap()
	{
		Started();
		Run(SavedMap, "wait 1", "tap MapHome OnNewMap", "send ReceiveMapClearMsg noClear", "wait 0.2");
		Assert.Equal(3, All("MapNode(Clone)").Count());
		// noClear keeps the three drawn cells and leaves strinfoClearMap unset.
		Assert.Null(AndroidManager.strinfoClearMap);
	}
}
