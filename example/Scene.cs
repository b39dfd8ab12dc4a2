// The map screen's scene and its prefabs, built in code the way Unity's player would load them,
// with every field that the scripts use wired as the inspector would.
using PathologicalGames;
using UnityEngine;

public static class Scene
{
	public static void Build()
	{
		// Prefabs go into Resources before any scene script exists, so a script that loads one
		// while waking finds it.
		Prefabs();

		// AddComponent calls Player.Awaken at once, so any fields assigned on the following lines
		// are set after that call has returned.
		Make("AndroidManager").AddComponent<AndroidManager>();
		Make("IosManager").AddComponent<IosManager>();
		Make("MainNullScenario").AddComponent<MainNullScenario>();
		Transform camera = Make("Camera").AddComponent<Camera>().transform;
		camera.localPosition = new Vector3(0, 0, 3);
		Transform map = Make("Map").transform;
		Transform ui = Make("UI Root").transform;

		GameObject mapNode = Make("MapNode");
		// MapNode is handed to Player.Asset, the call Resources.Add makes for prefabs. Instantiate
		// copies public and [SerializeField] fields and redirects references inside the copied
		// hierarchy, so a spawned node's objMapNode, button and SpriteMapNode point at the clone's
		// own objects.
		Player.Asset(mapNode);
		MapNode node = mapNode.AddComponent<MapNode>();
		node.objMapNode = mapNode;
		node.button = mapNode.AddComponent<UIButton>();
		node.SpriteMapNode = Add<tk2dSprite>("MapNodeSprite", mapNode.transform);
		node.SpriteMapNode.SetSprite("obstacles_bg");
		// A pool registers under its object's name when it wakes, giving
		// PoolManager.Pools["Main"]. Its key "MapNode" is the same string as strMapNodeName below.
		Make("Main").AddComponent<SpawnPool>().prefabs.Add("MapNode", mapNode.transform);

		GameObject mapUI = Make("MapUI", ui);
		// MapUI starts inactive, so neither GameObject.Find nor "show" with its hidden marker
		// treats it or NewMapLabel as active until a script calls SetActive(true).
		mapUI.SetActive(false);
		MapHomePage home = Add<MapHomePage>("MapHome", ui);
		home.transMapParent = map;
		home.transCamera = camera;
		home.objUIRoot = mapUI;
		home.newMapButtonUpdate = Add<UILabel>("NewMapLabel", mapUI.transform);
		home.newMapButtonUpdate.text = "新建地图";
		home.transBarParent = ui;
		home.strMapNodeName = "MapNode";

		GameObject editButton = Make("EditButton", ui);
		UILabel editLabel = Add<UILabel>("EditLabel", editButton.transform);
		editLabel.text = "编辑地图";
		// Drag and EditMapGrey both hold editLabel, so a text change by one is what the other
		// reads.
		Drag drag = Add<Drag>("Drag", ui);
		drag.transCamera = camera;
		drag.script = home;
		drag.collider = drag.gameObject.AddComponent<BoxCollider>();
		drag.collider.size = new Vector3(3000, 3000, 1);
		drag.edit = Add<UISprite>("EditSprite", editButton.transform);
		drag.labelInfo = editLabel;
		drag.objUIRoot = editButton;
		drag.transBarParent1 = ui;

		EditMapGrey editGrey = Add<EditMapGrey>("EditMapGrey", ui);
		editGrey.objUIRoot = Make("EditGrey", editGrey.transform);
		editGrey.objUIRoot1 = Make("EditOpen", editGrey.transform);
		// EditGrey starts active and EditOpen inactive.
		editGrey.objUIRoot1.SetActive(false);
		editGrey.labelText = editLabel;
		Add<NewMapGrey>("NewMapGrey", ui).objUIRoot = Make("NewMapGreyRoot", ui);

		GameObject controls = Make("Controls", ui);
		Add<PutTheAsh>("PutTheAsh", ui).objUIRoot = controls;
		// Each button object carries a UIButton plus a script of the given type, so a message sent
		// to that object reaches the script.
		UIButton up = DriveButton<ButStatuUp>("Up", controls), bottom = DriveButton<ButStatuBottom>("Bottom", controls);
		UIButton left = DriveButton<ButStatuLeft>("Left", controls), right = DriveButton<ButStatuRight>("Right", controls);
		UIButton left90 = DriveButton<ButStatuLeft90>("Left90", controls), right90 = DriveButton<ButStatuRight90>("Right90", controls);
		ButtonStatu buttons = Add<ButtonStatu>("ButtonStatu", ui);
		buttons.but_up = up;
		buttons.but_bottom = bottom;
		buttons.but_left = left;
		buttons.but_right = right;
		buttons.but_left_90 = left90;
		buttons.but_right_90 = right90;
		NoClick noClick = Add<NoClick>("NoClick", ui);
		noClick.collider = noClick.gameObject.AddComponent<BoxCollider>();

		WIFIStatus wifi = Add<WIFIStatus>("WIFIStatus", ui);
		// WIFIStatus's widgets hang under a separate UI Root child named "GameObject", not under
		// WIFIStatus's own object.
		GameObject indicator = Make("GameObject", ui);
		wifi.label = Add<UILabel>("WifiLabel", indicator.transform);
		wifi.label1 = Add<UILabel>("WifiLabel1", indicator.transform);
		wifi.sprite = Add<UISprite>("WifiSprite", indicator.transform);

		UIManager palettes = Add<UIManager>("UIManager", ui);
		palettes.gridRight = Add<UIGrid>("RightGrid", palettes.transform);
		palettes.transRightParent = palettes.gridRight.transform;
		palettes.gridLeft = Add<UIGrid>("LeftGrid", palettes.transform);
		palettes.transLeftParent = palettes.gridLeft.transform;

		Furniture furniture = Add<Furniture>("Furniture", ui);
		furniture.spriteBed = Add<UISprite>("Bed", furniture.transform);
		furniture.spriteSofa = Add<UISprite>("Sofa", furniture.transform);
		furniture.spriteCase = Add<UISprite>("Case", furniture.transform);
		furniture.spriteCabinet = Add<UISprite>("Cabinet", furniture.transform);
		furniture.transBarParent = ui;

		// The baking objects sit at the scene root; GetObjectsToCombine returns Cube and Sphere
		// just as listed here.
		MB3_TextureBaker textureBaker = Add<MB3_TextureBaker>("TextureBaker", null);
		textureBaker.objsToMesh.Add(Make("Cube"));
		textureBaker.objsToMesh.Add(Make("Sphere"));
		Add<MB3_MeshBaker>("MeshBaker", textureBaker.transform);
		Add<BakeTexturesAtRuntime>("BakeTexturesAtRuntime", null).target = textureBaker.gameObject;
		Add<MB_ExampleSkinnedMeshDescription>("MB_ExampleSkinnedMeshDescription", null);
		Add<MB_PrepareObjectsForDynamicBatchingDescription>("MB_PrepareObjectsForDynamicBatchingDescription", null);
		Add<MB_BatchPrepareObjectsForDynamicBatchingDescription>("MB_BatchPrepareObjectsForDynamicBatchingDescription", null);
		Add<MB_ExampleMover>("Mover", null).axis = 1;
	}

	/// <summary>The prefabs that ConstTools.LoadPrefab asks Resources for under "Prefab/".</summary>
	static void Prefabs()
	{
		// Every prefab here goes to Resources under "Prefab/" plus its name. Children added later
		// are part of the asset as well, because inScene follows the parent chain up to the asset
		// root.
		Role role = Prefab<Role>("Role");
		role.spriteRole = role.gameObject.AddComponent<tk2dSprite>();
		role.spriteDir = Add<tk2dSprite>("RoleDir", role.transform);
		Prefab<ChargingPile>("ChargingPile");
		Prefab<NoEditArea>("NoEditArea");
		Destination des = Prefab<Destination>("Des");
		des.spriteDes = Add<tk2dSprite>("DesSprite", des.transform);
		DestinationUn desUn = Prefab<DestinationUn>("DesUn");
		desUn.spriteDes = Add<tk2dSprite>("DesUnSprite", desUn.transform);

		AreaTag door = Prefab<AreaTag>("Tag");
		door.spriteTag = Add<tk2dSprite>("Door", door.transform);
		door.spritedel = Add<tk2dSprite>("DoorDel", door.transform);
		door.labelIndex = Add<UILabel>("DoorIndex", door.transform);

		// This label lives in the Message prefab, not in RoomTag's hierarchy. Instantiate
		// redirects only references into the copied hierarchy, so a spawned RoomTag's msgLabel
		// still points at this prefab label.
		UILabel message = Add<UILabel>("Label", Prefab("Message").transform);
		Add<UILabel>("Label", Prefab("MessageRight").transform);
		TagRoom room = Prefab<TagRoom>("RoomTag");
		room.spriteTag = Add<UISprite>("RoomSprite", room.transform);
		room.spriteDel = Add<UISprite>("RoomDel", room.transform);
		room.spriteEdit = Add<UISprite>("RoomEdit", room.transform);
		room.label = Add<UILabel>("RoomName", room.transform);
		room.inputText = Add<UIInput>("RoomInput", room.transform);
		room.msgLabel = message;

		FurnitrueTag furniture = Prefab<FurnitrueTag>("FurnitrueTag");
		furniture.sprite = Add<tk2dSprite>("FurnitureSprite", furniture.transform);
		furniture.spriteDel = Add<UISprite>("FurnitureDel", furniture.transform);

		Prefab<DialogBar>("ExitBar");
		Prefab<DialogBar>("DialogBar");
		InputDialog input = Prefab<InputDialog>("InputText");
		input.inputText = Add<UIInput>("Input", input.transform);
		input.labelText = Add<UILabel>("InputLabel", input.transform);
		Prefab<MessageDailog>("MsgDialog");
		Prefab<locationDialog>("LocationBar");
		Prefab<EditMapBar>("EditMapEndBar");
		Prefab<ToolBar>("Toolbar");

		// Both item prefabs reuse the child names Back, Selected and ItemLabel; lookups by name
		// stay within each prefab's own children.
		SelectNodeRight right = Prefab<SelectNodeRight>("Item_Right");
		right.spriteBack = Add<UISprite>("Back", right.transform);
		right.spriteBack1 = Add<UISprite>("Selected", right.transform);
		right.labelInfo = Add<UILabel>("ItemLabel", right.transform);
		right.updateText = Add<UILabel>("UpdateText", right.transform);
		SelectNodeLeft left = Prefab<SelectNodeLeft>("Item_Left");
		// Item_Left's FurnishSprite sits on the prefab root rather than on a child.
		left.FurnishSprite = left.gameObject.AddComponent<UISprite>();
		left.spriteBack = Add<UISprite>("Back", left.transform);
		left.spriteBack1 = Add<UISprite>("Selected", left.transform);
		left.labelInfo = Add<UILabel>("ItemLabel", left.transform);
	}

	/// <summary>
	/// The type parameter picks the script that is put on the button's object next to the UIButton.
	/// </summary>
	static UIButton DriveButton<T>(string name, GameObject parent) where T : MonoBehaviour
	{
		UIButton button = Add<UIButton>(name, parent.transform);
		button.gameObject.AddComponent<T>();
		return button;
	}

	static GameObject Make(string name, Transform parent = null)
	{
		// A new GameObject is active and registers itself in Player.objects from its constructor;
		// a null parent leaves it at the root.
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component { return Make(name, parent).AddComponent<T>(); }

	static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		// Unlike Make, no parent is set; Resources.Add hands a GameObject to Player.Asset before
		// storing it under its path.
		Resources.Add("Prefab/" + name, go);
		return go;
	}

	static T Prefab<T>(string name) where T : Component { return Prefab(name).AddComponent<T>(); }
}
