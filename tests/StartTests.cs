/*
 * After the startup wait, checks that the only host call is hiddenAnim and that the robot, the
 * dock, the hidden no-edit area and the camera are centred near 80,80, which is cell 400,400.
 */
using UnityEngine;
using Xunit;

public class StartTests : AppTest
{
	[Fact]
	public void StartingTheMapPlacesRobotPileAndCamera()
	{
		Run("wait 5");
		// Java must hold exactly this one call.
		Assert.Equal(new[] { "java: ReceiveMsg hiddenAnim" }, Java);
		At(80, 80, Obj("Role(Clone)").transform);
		At(80, 80, Obj("ChargingPile(Clone)").transform);
		GameObject noEdit = Assert.Single(All("NoEditArea(Clone)"));
		Assert.False(noEdit.activeSelf);
		At(79.9f, 80.5f, noEdit.transform);
		Assert.Equal(new Vector3(80, 80, 3).ToString(), Obj("Camera").transform.localPosition.ToString());
	}
}
