/*
 * Drives the app through scripted steps and checks the room and furniture palettes, room tags,
 * custom tags, tag renaming and deleting, door deletion and furniture placement. The steps are
 * taps, messages from the host app and waits, all run through Run. Results are read back from UI
 * objects found by name, from the toast bar, and from Java, the list of calls made out to the host
 * app. MarkingAllowed enters map building with the robot at cell 405,398, and several tests assert
 * those coordinates in ReceiveTagMsg. Toasts last about a second, so tests wait 1.1 before
 * expecting the next one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The palettes, room tags (named and custom), renaming and deleting a tag, deleting a door, furniture.</summary>
public class MarkTests : AppTest
{
	/// <summary>
	/// Reports the robot at cell 405,398 facing 180. Tags placed afterwards carry these numbers,
	/// and the renaming test moves the robot by replacing "405" with "407".
	/// </summary>
	const string At405 = "send ReceiveMsgMapReportLocation {\"locationx\":405,\"locationy\":398,\"locationangle\":180}";

	/// <summary>
	/// Starts a new map and lets the host confirm it with "succes", then reports the robot
	/// position. Without this, tapping a room item only toasts a refusal and places nothing.
	/// </summary>
	void MarkingAllowed()
	{
		Started();
		Run("tap MapHome OnNewMap", "send ReceiveUpdateButtonMsg succes", At405, "wait 0.2");
	}

	/// <summary>
	/// Returns null once the bar is gone or hidden, so a test can assert that a toast has expired.
	/// </summary>
	static string Toast()
	{
		GameObject bar = ShowToastUtil.objMsgBar;
		return bar != null && bar.activeSelf ? Label(bar) : null;
	}

	/// <summary>
	/// Single throws when no tag or more than one tag has this label, so each lookup also checks
	/// that the name is unique.
	/// </summary>
	TagRoom Tag(string name) { return All("RoomTag(Clone)").Select(g => g.GetComponent<TagRoom>()).Single(t => t.label.text == name); }

	[Fact]
	public void ThePalettesHoldTheRoomAndFurnitureItems()
	{
		Started();
		Transform right = Obj("RightGrid").transform, left = Obj("LeftGrid").transform;
		// The right grid's children must match UIManager.RightType in order, both by object name
		// and by label text.
		Assert.Equal(UIManager.RightType, right.Cast<Transform>().Select(t => t.name));
		Assert.Equal(UIManager.RightType, right.Cast<Transform>().Select(t => t.GetComponent<SelectNodeRight>().labelInfo.text));
		// The second item sits at local y -200.
		Assert.Equal(-200, right.GetChild(1).localPosition.y);
		Assert.Equal(UIManager.LeftType, left.Cast<Transform>().Select(t => t.name));
		Assert.Equal(new[] { "chuang", "shafa", "guizi", "xiangzi" }, left.Cast<Transform>().Select(t => t.GetComponent<UISprite>().spriteName));
	}

	[Fact]
	public void AFurnitureItemIsHighlightedAloneAndToastsForASecond()
	{
		Started();
		// The 1.2 s wait lets the first toast expire, so the toast checked below comes from the
		// second tap.
		Run("tap 沙发 OnClick", "wait 1.2", "tap 床 OnClick", "wait 0.1");
		// Only the first item, the one tapped last, stays highlighted, so tapping another item
		// clears the earlier highlight.
		Assert.Equal(new[] { true, false, false, false }, Obj("LeftGrid").transform.Cast<Transform>().Select(t => t.GetComponent<SelectNodeLeft>().spriteBack1.gameObject.activeSelf));
		Assert.Equal("MessageRight(Clone)", ShowToastUtil.objMsgBar.name);
		Assert.Equal("该功能暂未开放", Toast());
		// The toast lasts about a second, so 1.1 s later Toast returns null.
		Run("wait 1.1");
		Assert.Null(Toast());
	}

	[Fact]
	public void ARoomTagIsPlacedAtTheRobotOnceMarkingIsAllowed()
	{
		Started();
		// Before map building, a room tap only toasts and opens no LocationBar confirmation.
		Run("tap 客厅 OnClick", "wait 0.1");
		Assert.Equal("只有构建地图时，才能标记", Toast());
		Assert.Empty(All("LocationBar(Clone)"));
		// The 1.1 s wait clears the refusal toast before map building starts and the room is
		// confirmed.
		Run("wait 1.1", "tap MapHome OnNewMap", "send ReceiveUpdateButtonMsg succes", At405, "wait 0.2", "tap 客厅 OnClick", "tap LocationBar(Clone) Determine");
		TagRoom tag = Tag("客厅");
		// Cell coordinates map to world units at 0.2 per cell: 405 * 0.2 = 81 and 398 * 0.2 =
		// 79.6.
		At(81, 79.6f, tag.transform);
		// The final field is 1 after placing, 2 after deleting and 3 after renaming, as the later
		// tests show.
		Assert.Equal("java: ReceiveTagMsg 客厅 405 398 180 1", Java.Last());
		Run("tap 门 OnClick");
		// In marking mode the door item only tells the host DoorFalse.
		Assert.Equal("java: ReceiveMsg DoorFalse", Java.Last());
	}

	[Fact]
	public void AMarkedPlaceAUsedNameAndTheDockAreRefused()
	{
		MarkingAllowed();
		Run("tap 客厅 OnClick", "tap LocationBar(Clone) Determine");
		// No refused attempt may add a call to the host, so the count is checked at the end.
		int calls = Java.Count;
		// The three cases are the same cell with a new name, one cell over (406) with a reused
		// name, and cell 400,400, where the dock stands.
		foreach (var (lines, toast) in new[] {
			(new[] { "tap 厨房 OnClick" }, "已标记过当前位置，不能再标记"),
			(new[] { "send ReceiveMsgMapReportLocation {\"locationx\":406,\"locationy\":398,\"locationangle\":0}", "wait 0.1", "tap 客厅 OnClick" }, "该标注已存在，不能重复标注"),
			(new[] { "send ReceiveMsgMapReportLocation {\"locationx\":400,\"locationy\":400,\"locationangle\":0}", "wait 0.1", "tap 书房 OnClick" }, "充电桩处不可创建标记点") })
		{
			Run(lines);
			Run("tap LocationBar(Clone) Determine", "wait 0.1");
			Assert.Equal(toast, Toast());
			// Lets each refusal toast expire so the next case reads its own toast.
			Run("wait 1.1");
		}
		Assert.Single(All("RoomTag(Clone)"));
		Assert.Equal(calls, Java.Count);
	}

	[Fact]
	public void WithObstacleEditingATagNeedsASeenFreeCell()
	{
		Started();
		// Loads MapTests.SavedMap as version 1 and turns on obstacle editing. Each tag attempt is
		// then answered according to that map's cell at the robot position, and no tag is placed.
		Run("send ReceiveVersionNumberMsg 1", MapTests.SavedMap, "wait 1", "tap Drag editStatus");
		foreach (var (x, answer) in new[] { (420, "notProbe"), (412, "notProbe"), (411, "Obstacle") })
		{
			Run("send ReceiveMsgMapReportLocation {\"locationx\":" + x + ",\"locationy\":400,\"locationangle\":0}", "wait 0.1", "tap 客厅 OnClick", "tap LocationBar(Clone) Determine");
			Assert.Equal("java: ReceiveMsg " + answer, Java.Last());
		}
		Assert.Empty(All("RoomTag(Clone)"));
	}

	[Fact]
	public void ACustomTagTakesTheNameTheAppSends()
	{
		MarkingAllowed();
		// A cancel from the host is reported back as CustomFalse, and no tag is made.
		Run("tap 自定义 OnClick", "send ReceiveMsgCustom cancel", "wait 0.1");
		Assert.Equal("java: ReceiveMsg CustomFalse", Java.Last());
		Assert.Empty(All("RoomTag(Clone)"));
		// The name sent by the host becomes the label, and the tag is placed at the robot cell
		// like a named one.
		Run("tap 自定义 OnClick", "send ReceiveMsgCustom 阳台", "wait 0.1");
		At(81, 79.6f, Tag("阳台").transform);
		Assert.Equal("java: ReceiveTagMsg 阳台 405 398 180 1", Java.Last());
		// A second custom request at the same place toasts at once, before any name arrives.
		Run("tap 自定义 OnClick", "wait 0.1");
		Assert.Equal("该标注已存在，不能重复标注", Toast());
	}

	[Fact]
	public void DeletingATagReportsItAndRemovesIt()
	{
		MarkingAllowed();
		// Tapping the placed tag's delete opens a confirmation and first tells the host DelMark.
		Run("tap 客厅 OnClick", "tap LocationBar(Clone) Determine", "tap RoomTag(Clone) loadDialog");
		Assert.Equal("java: ReceiveMsg DelMark", Java.Last());
		// Confirming reports the tag with code 2 and removes both the object and its entry in
		// MapHomePage.listLocation.
		Run("tap DialogBar(Clone) Determine", "wait 0.1");
		Assert.Equal("java: ReceiveTagMsg 客厅 405 398 180 2", Java.Last());
		Assert.Empty(All("RoomTag(Clone)"));
		Assert.Empty(MapHomePage.listLocation);
	}

	[Fact]
	public void RenamingATagReportsTheNewNameWithItsAngle()
	{
		MarkingAllowed();
		// Opening the rename dialog tells the host UpdateMark and shows the input prompt.
		Run("tap 客厅 OnClick", "tap LocationBar(Clone) Determine", "tap RoomTag(Clone) loadInputDialog", "wait 0.1");
		Assert.Equal("java: ReceiveMsg UpdateMark", Java.Last());
		Assert.Equal("请输入汉字", Obj("InputText(Clone)").GetComponent<InputDialog>().labelText.text);
		// The input is typed and confirmed; the tag keeps its coordinates and angle and is
		// reported with code 3.
		Run("input InputText(Clone) 书房", "tap InputText(Clone) change", "tap InputText(Clone) Determine", "wait 0.1");
		Assert.Equal("书房", Tag("书房").label.text);
		Assert.Equal("java: ReceiveTagMsg 书房 405 398 180 3", Java.Last());
		Assert.Empty(All("InputText(Clone)"));
	}

	[Fact]
	public void AnItemsMessageDialogReportsItsUpdatedTextAsARename()
	{
		MarkingAllowed();
		// Sets the item's updateText directly, so confirming the item's MessageDialog reports that
		// text as a rename and hides objBar.
		Obj("客厅").GetComponent<SelectNodeRight>().updateText.text = "书房";
		Run("tap 客厅 MessageDialog", "tap MsgDialog(Clone) Determine");
		Assert.Equal("java: ReceiveTagMsg 书房 405 398 180 3", Java.Last());
		Assert.False(Obj("客厅").GetComponent<SelectNodeRight>().objBar.activeSelf);
	}

	[Fact]
	public void RenamesAreCheckedInOrderAndTheMessageShowsASecondLater()
	{
		MarkingAllowed();
		// Places tags at 405 and 407 so that 厨房 is a used name. The dialog edits the 客厅 tag, which
		// is why entering 客厅 counts as unchanged.
		Run("tap 客厅 OnClick", "tap LocationBar(Clone) Determine", At405.Replace("405", "407"), "wait 0.1", "tap 厨房 OnClick", "tap LocationBar(Clone) Determine",
			"tap RoomTag(Clone) loadInputDialog", "wait 0.1");
		int calls = Java.Count;
		// Each input fails one rule: empty, unchanged, five characters against a limit of 1 to 4,
		// an existing name, and Latin letters. Each expects its own message, so the rules are
		// checked in this order.
		foreach (var (text, message) in new[] { ("", "修改内容不能为空！"), ("客厅", "修改内容不能相同！"), ("一二三四五", "只能输入1-4个汉字、数字！"),
			("厨房", "该标记已存在,不能修改！"), ("ab", "仅支持汉字和数字,请重新输入！") })
		{
			// The message is absent at 0.9 s and present at 1.1 s, so it appears about a second
			// after confirming; another second later it is gone.
			Run("input InputText(Clone) " + text, "tap InputText(Clone) change", "tap InputText(Clone) Determine", "wait 0.9");
			Assert.Empty(All("Message(Clone)"));
			Run("wait 0.2");
			Assert.Equal(message, Label(Obj("Message(Clone)")));
			Run("wait 1");
			Assert.Empty(All("Message(Clone)"));
		}
		Assert.Equal(calls, Java.Count);
		// After every refusal, the first location still has its old name.
		Assert.Equal("客厅", MapHomePage.listLocation[0].location_name);
	}

	[Fact]
	public void OnlyDigitsAndIdeographsAreChinese()
	{
		// isChinese is called on a bare component, without the scene.
		TagRoom tag = new GameObject("t").AddComponent<TagRoom>();
		Assert.True(tag.isChinese("书房12"));
		Assert.False(tag.isChinese("12\n"));
		Assert.False(tag.isChinese("书a"));
		Assert.False(tag.isChinese(""));
		// U+9FA6 is rejected, so the accepted ideograph range ends before it.
		Assert.False(tag.isChinese("\u9FA6"));
	}

	[Fact]
	public void DeletingADoorWaitsForTheAppAndDropsItFromTheSave()
	{
		Started();
		// Sends a door (furn_v -1, index 3) and one other item. Only the door is shown as
		// Tag(Clone), which the Single check below confirms.
		Run("send ReceiveMapFurnMsg {\"furnJson\":[{\"furn_x\":\"49200\",\"furn_y\":\"48000\",\"furn_v\":-1,\"furn_index\":3,\"furn_angle\":\"90\"},{\"furn_x\":\"82\",\"furn_y\":\"81\",\"furn_v\":1,\"furn_index\":0,\"furn_angle\":\"45\"}]}",
			"wait 0.1", "tap Tag(Clone) delDoor");
		Assert.Equal("java: ReceiveMsg DelMark", Java.Last());
		Run("tap DialogBar(Clone) Determine", "wait 0.2");
		// Confirming only asks the host to delete door 3; the marker stays until the host answers
		// ok.
		Assert.Equal("java: ReceiveMsg DelDoor 3", Java.Last());
		Assert.Single(All("Tag(Clone)"));
		Run("send ReceiveDelDoor ok", "wait 0.1");
		Assert.Empty(All("Tag(Clone)"));
		// Ends the build and saves. The furniture save is third from last and no longer holds the
		// door.
		Run("tap MapHome OnNewMap", "send ReceiveUpdateButtonMsg end");
		Pressed();
		Run("tap MapHome OnNewMap", "send ReceiveMsgIsSaveMap true", "wait 0.1");
		Assert.Equal("java: ReceiveMsgMapFurnSave {\"furnJson\":[{\"furn_x\":\"82\",\"furn_y\":\"81\",\"furn_v\":1,\"furn_index\":0,\"furn_angle\":\"45\"}]}", Java[Java.Count - 3]);
	}

	[Fact]
	public void FurnitureIsPreviewedTurnedPlacedAndDeleted()
	{
		Started();
		Furniture furniture = Obj("Furniture").GetComponent<Furniture>();
		// Each bedShow 1 tap toggles the bed preview.
		Run("tap Furniture bedShow 1");
		Assert.True(furniture.spriteBed.gameObject.activeSelf);
		Run("tap Furniture bedShow 1");
		Assert.False(furniture.spriteBed.gameObject.activeSelf);
		// Drags the preview by 20,-10, opens the toolbar through OnClickCall, and rotates it by 90
		// degrees.
		Run("tap Furniture bedShow 1", "tap Drag OnDrag 20,-10", "tap Furniture OnClickCall", "tap Toolbar(Clone) Rotation");
		Assert.Equal(90, furniture.transform.eulerAngles.z);
		Run("tap Toolbar(Clone) Confirm", "wait 0.1");
		FurnitrueTag tag = Obj("FurnitrueTag(Clone)").GetComponent<FurnitrueTag>();
		Assert.Equal("bed", tag.sprite.GetCurrentSpriteDef().name);
		// The placed tag takes the dragged position and the preview's angle, and the preview is
		// hidden again.
		At(79.8f, 80.1f, tag.transform);
		Assert.Equal(90, tag.transform.eulerAngles.z);
		Assert.False(furniture.spriteBed.gameObject.activeSelf);
		Assert.Equal(1, Assert.Single(MapHomePage.listFurn).furn_v);
		// Deleting through the confirmation removes both the tag and its MapHomePage.listFurn
		// entry.
		Run("tap FurnitrueTag(Clone) loadDialog", "tap DialogBar(Clone) Determine", "wait 0.1");
		Assert.Empty(All("FurnitrueTag(Clone)"));
		Assert.Empty(MapHomePage.listFurn);
	}
}
