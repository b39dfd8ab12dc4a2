/*
 * Feeds navigation-path, furniture-region, region-scan and optimised-map messages and checks the
 * sprite and value of each map cell through Sprite and Cell, together with the markers and labels
 * placed. Grid cells are addressed as y * 800 + x and drawn at 0.2 world units per cell.
 * NewMapAwaitingPatch builds, ends and saves a small new-format map so that the patch tests have
 * cells to merge into.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Navigation path, furniture regions, region scan, merging an optimised map.</summary>
public class PathTests : AppTest
{
	/// <summary>
	/// One frame of three cells; each number is y * 800 + x, so 321201 = 401 * 800 + 401 is cell
	/// 401,401.
	/// </summary>
	const string Path = "send ReceiveCogNavPathStateMsg {\"pathFormat\":0,\"pathFrameNumber\":1,\"pathType\":0,\"pathCurrentFrameNumber\":0,\"pathOrder\":[320400,320401,321201]}";
	/// <summary>
	/// Two corners of a type 0 item and two corners of a type 6 item.
	/// </summary>
	const string Regions = "send ReceiveFurnRegionMsg [{\"furn_type\":0,\"furn_number\":0,\"furn_region_x\":400,\"furn_region_y\":410},{\"furn_type\":0,\"furn_number\":0,\"furn_region_x\":402,\"furn_region_y\":411},{\"furn_type\":6,\"furn_number\":0,\"furn_region_x\":380,\"furn_region_y\":380},{\"furn_type\":6,\"furn_number\":0,\"furn_region_x\":384,\"furn_region_y\":386}]";

	static readonly (int x, int y)[] pathCells = { (400, 400), (401, 400), (401, 401) };
	static readonly (int x, int y)[] regionCells = { (400, 410), (402, 411), (380, 380), (384, 386) };

	[Fact]
	public void ANavigationPathIsDrawnWithBlinkingMarkersAndClearedOnArrival()
	{
		// Cell 400,400 is saved as value 2; the path is drawn only once the map status is LookMap.
		Run("wait 5", SavedMapAt400(), "wait 1", "send ReceiveMapStatusMsg LookMap", Path, "wait 1");
		Assert.All(pathCells, c => Assert.Equal("blue_20", Sprite(c.x, c.y)));
		GameObject des = Assert.Single(All("Des(Clone)")), desUn = Assert.Single(All("DesUn(Clone)"));
		// Both markers sit at the last cell, 401,401, which is 80.2,80.2.
		At(80.2f, 80.2f, des.transform);
		At(80.2f, 80.2f, desUn.transform);
		// The two markers alternate and swap every 0.5 s.
		bool shown = des.activeSelf;
		Assert.NotEqual(shown, desUn.activeSelf);
		Run("wait 0.5");
		Assert.Equal(!shown, des.activeSelf);
		Assert.Equal(shown, desUn.activeSelf);

		// On arrival, path cells return to the map: 400,400 to its saved floor, and the unsaved
		// 401,400 to obstacles_bg.
		Run("send ReceiveCogNavStateMsg arrived", "wait 1");
		Assert.Equal("floor-20", Sprite(400, 400));
		Assert.Equal("obstacles_bg", Sprite(401, 400));
		Assert.False(des.activeSelf || desUn.activeSelf);
	}

	static string SavedMapAt400() { return "send ReceiveMsgMapSaveData {\"savejson\":[{\"locationx\":400,\"locationy\":400,\"value\":2}]}"; }

	[Fact]
	public void APathInTwoFramesKeepsTheFirstFramesCellsUntilArrival()
	{
		Run("wait 5", SavedMapAt400(), "wait 1", "send ReceiveMapStatusMsg LookMap",
			"send ReceiveCogNavPathStateMsg {\"pathFormat\":0,\"pathFrameNumber\":2,\"pathType\":0,\"pathCurrentFrameNumber\":1,\"pathOrder\":[320400,320401]}", "wait 0.2");
		// Sleeps real time so that the second frame arrives more than a second after the first and
		// is drawn at once.
		System.Threading.Thread.Sleep(1000);
		Run("send ReceiveCogNavPathStateMsg {\"pathFormat\":0,\"pathFrameNumber\":2,\"pathType\":0,\"pathCurrentFrameNumber\":0,\"pathOrder\":[321201]}", "wait 0.2");
		Assert.All(pathCells, c => Assert.Equal("blue_20", Sprite(c.x, c.y)));
		Run("send ReceiveCogNavStateMsg arrived", "wait 1");
		Assert.Equal("floor-20", Sprite(400, 400));
		Assert.Equal("obstacles_bg", Sprite(401, 400));
	}

	[Fact]
	public void AnotherMapStatusHidesTheGreyRootAndDrawsNoPath()
	{
		// The BuildMap status hides the grey root, and the path that follows draws nothing.
		Run("wait 5", "send ReceiveMapStatusMsg BuildMap", "wait 0.2", Path, "wait 1");
		Assert.False(Obj("NewMapGrey").GetComponent<NewMapGrey>().objUIRoot.activeSelf);
		Assert.Empty(All("MapNode(Clone)"));
		Assert.Empty(All("Des(Clone)"));
	}

	[Fact]
	public void APathFrameWithinASecondWaitsAndIsDrawnLater()
	{
		// A path that arrives within a second of the previous one is held in
		// strinfoCogNavPathStateMsg and drawn once that second has passed. Path type 1 draws
		// s_green_20.
		Run("wait 5", "send ReceiveMapStatusMsg LookMap", Path, "wait 0.2", "send ReceiveCogNavStateMsg arrived", "wait 1.5",
			"send ReceiveCogNavPathStateMsg {\"pathFormat\":0,\"pathFrameNumber\":1,\"pathType\":1,\"pathCurrentFrameNumber\":0,\"pathOrder\":[320410]}",
			"wait 0.2");
		Assert.NotNull(AndroidManager.strinfoCogNavPathStateMsg);
		System.Threading.Thread.Sleep(1000);
		Run("wait 0.2");
		Assert.Null(AndroidManager.strinfoCogNavPathStateMsg);
		Assert.Equal("s_green_20", Sprite(410, 400));
	}

	[Fact]
	public void FurnitureRegionsAreDrawnThenLabelledAtTheirCentres()
	{
		// The first region message draws the cells as q_bule_20 and reports rectObjEnd. A repeat
		// redraws them as s_bule_20 and adds the labels.
		Run("wait 5", Regions, "wait 0.2");
		Assert.All(regionCells, c => Assert.Equal("q_bule_20", Sprite(c.x, c.y)));
		Assert.Equal("java: ReceiveMsg rectObjEnd", Java.Last());
		Run(Regions, "wait 0.2");
		Assert.All(regionCells, c => Assert.Equal("s_bule_20", Sprite(c.x, c.y)));
		TagRoom[] labels = All("RoomTag(Clone)").Select(g => g.GetComponent<TagRoom>()).ToArray();
		Assert.Equal(new[] { "沙发", "床" }, labels.Select(t => t.label.text));
		// Centres use integer division: (400 + 402) / 2 = 401 and (410 + 411) / 2 = 410, giving
		// 80.2,82; the type 6 centre 382,383 gives 76.4,76.6.
		At(80.2f, 82, labels[0].transform);
		At(76.4f, 76.6f, labels[1].transform);
	}

	[Fact]
	public void ItemsOfOneTypeAreBoundedByTheirNumbers()
	{
		// Items of one type are split by furn_number. Number 0 centres at 302,301 (60.4,60.2) and
		// number 1 at 315,320 (63,64).
		Run("wait 5", Regions, "wait 0.2",
			"send ReceiveFurnRegionMsg [{\"furn_type\":1,\"furn_number\":0,\"furn_region_x\":300,\"furn_region_y\":300},{\"furn_type\":1,\"furn_number\":0,\"furn_region_x\":304,\"furn_region_y\":302},{\"furn_type\":1,\"furn_number\":1,\"furn_region_x\":310,\"furn_region_y\":310},{\"furn_type\":1,\"furn_number\":1,\"furn_region_x\":320,\"furn_region_y\":330}]",
			"wait 0.2");
		TagRoom[] labels = All("RoomTag(Clone)").Select(g => g.GetComponent<TagRoom>()).ToArray();
		Assert.Equal(new[] { "茶几", "茶几" }, labels.Select(t => t.label.text));
		At(60.4f, 60.2f, labels[0].transform);
		At(63, 64, labels[1].transform);
	}

	[Fact]
	public void ARegionScanBlinksThreeTimesThenShowsTheDestination()
	{
		Run("wait 5", Regions, "wait 0.2", Regions, "wait 0.2",
			"send ReceiveFurnRegionMsg {\"LocationX\":401,\"LocationY\":409,\"LocationAngle\":90,\"rectObj\":[{\"furn_type\":0,\"furn_number\":0,\"furn_region_x\":400,\"furn_region_y\":410}]}",
			"send ReceiveFurnRegionScMsg start", "wait 0.3");
		for (int blink = 0; blink < 3; blink++)
		{
			Run("wait 0.6");
			Assert.Equal("yellow_20", Sprite(400, 410));
			Run("wait 0.6");
			Assert.Equal("s_bule_20", Sprite(400, 410));
		}
		GameObject des = Assert.Single(All("Des(Clone)"));
		At(80.2f, 81.8f, des.transform);
		Assert.Equal(90, des.GetComponent<Destination>().spriteDes.transform.eulerAngles.z);
		Assert.Null(AndroidManager.strinfoFurnRegionMsg);
	}

	/// <summary>A new-format map (a 21 x 21 first window, all free but for two full-reliability cells) built, done and being saved.</summary>
	void NewMapAwaitingPatch()
	{
		Started();
		// 441 values fill the 21 by 21 window row by row. Row r lies at y = 410 - r, so row 15,
		// column 5 is cell 395,395 (249) and row 14 is 395,396 (248).
		string[] values = Enumerable.Repeat("0", 441).ToArray();
		values[15 * 21 + 5] = "249";
		values[14 * 21 + 5] = "248";
		Run("tap MapHome OnNewMap",
			"send ReceiveMsg {\"map_left_top_x\":390,\"map_left_top_y\":410,\"linesum\":21,\"columnsum\":21,\"locationangle\":0,\"locationx\":400,\"locationy\":400,\"updatedate\":[" + string.Join(",", values) + "]}",
			"wait 1", "send ReceiveUpdateButtonMsg succes", "wait 0.6");
		Pressed();
		// Starts optimisation and confirms the save, which lets the patches below be merged.
		Run("tap MapHome OnNewMap", "send ReceiveMsgStartNewOptimization 1", "send ReceiveMsgIsSaveMap true", "wait 0.2");
	}

	[Fact]
	public void AnOptimisedPatchIsMergedSentBackAndSaved()
	{
		NewMapAwaitingPatch();
		// Data runs by x, then y: index = (x - minX) * 2 + (y - minY). Value 1 becomes 249
		// (black_20), 0 becomes 2 (floor-20) and 7 becomes 255 (obstacles_bg).
		Run("send ReceiveNewOptMapMsg {\"minX\":396,\"minY\":396,\"maxX\":397,\"maxY\":397,\"data\":[1,0,7,1]}", "wait 0.2");
		Assert.Equal((249, "black_20"), (Cell(396, 396), Sprite(396, 396)));
		Assert.Equal((2, "floor-20"), (Cell(396, 397), Sprite(396, 397)));
		Assert.Equal((255, "obstacles_bg"), (Cell(397, 396), Sprite(397, 396)));
		Assert.Equal((249, "black_20"), (Cell(397, 397), Sprite(397, 397)));
		string save = Java[Java.Count - 2];
		Assert.StartsWith("java: ReceiveMsgNewOptMapSave {\"savejson\":[{\"locationx\":396,\"locationy\":397,\"value\":0},{\"locationx\":397,\"locationy\":397,\"value\":249},", save);
		// The save holds one entry per cell of the 21 by 21 window.
		Assert.Equal(21 * 21, save.Split("locationx").Length - 1);
		Assert.EndsWith("{\"locationx\":416,\"locationy\":377,\"value\":255}]}", save);
		Assert.Equal("java: ReceiveMsg optNewMapEnd", Java.Last());

		Run("send ReceiveOptimizeMapMsg OptimizeMapEnd", "wait 0.2");
		// OptimizeMapEnd makes the furniture, location and map saves in that order.
		Assert.Equal(new[] { "ReceiveMsgMapFurnSave", "ReceiveMsgMapLocationSave", "ReceiveMsgMapSave" }, Java.Skip(Java.Count - 3).Select(c => c.Split(' ')[1]));
	}

	[Fact]
	public void MergeKeepsFullReliabilityCellsAndIgnoresOtherCosts()
	{
		NewMapAwaitingPatch();
		// 395,395 and 395,396 keep 249 and 248 although the patch sends 0 and 1, and the 3 sent
		// for 396,395 leaves it at 2.
		Run("send ReceiveNewOptMapMsg {\"minX\":395,\"minY\":395,\"maxX\":396,\"maxY\":396,\"data\":[0,1,3,0]}", "wait 0.2");
		Assert.Equal(249, Cell(395, 395));
		Assert.Equal(248, Cell(395, 396));
		Assert.Equal(2, Cell(396, 395));
		Assert.Equal(2, Cell(396, 396));
	}

	[Fact]
	public void APatchWithACornerOutsideTheGridIsDropped()
	{
		NewMapAwaitingPatch();
		// maxX 800 is outside the grid, so the whole patch is ignored; no cell changes and no save
		// is sent. A later in-range patch still applies.
		Run("send ReceiveNewOptMapMsg {\"minX\":799,\"minY\":395,\"maxX\":800,\"maxY\":396,\"data\":[1,1,1,1]}", "wait 0.2");
		Assert.Equal(0, Cell(799, 395));
		Assert.DoesNotContain(Java, c => c.Contains("NewOptMapSave"));
		Run("send ReceiveNewOptMapMsg {\"minX\":400,\"minY\":400,\"maxX\":400,\"maxY\":400,\"data\":[1]}", "wait 0.2");
		Assert.Equal(249, Cell(400, 400));
	}
}
