/*
 * Drives a Unity map screen built on an 800 x 800 integer grid (arrMapData) whose cells are drawn
 * lazily as tk2d sprite nodes under transMapParent. Most input arrives through static string
 * fields on AndroidManager: a handler coroutine yields a frame or a short wait, checks its field,
 * processes it and usually nulls it, and otherwise restarts itself, so each poll keeps running
 * until its message appears. Start calls Init, OnInit steps InitMap one row per frame, and
 * InitMap's last step starts the location, furniture, map, robot-position, map-status and
 * furniture-region polls. Map updates from updateMap are written into the grid by UpdateRole and
 * drawn by UpdateGrid, while navigation paths and furniture regions recolor cells temporarily and
 * remember each old sprite so it can be restored. Saving runs SaveMapFurn, then SaveMapLocation,
 * then SaveDate, and each one builds JSON text by hand and sends it back through CallJava.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using AssemblyCSharp;
using JsonData = LitJson.JsonData;

public class MapHomePage : MonoBehaviour
{
	/// <summary>
	/// Singleton reference assigned in Awake; toDealBackUpMap reads the grid through it rather than
	/// through this.
	/// </summary>
	public static MapHomePage ins = null;

	/// <summary>
	/// Four (dx, dy) steps in the same order as Enum_MoveDir Up, Right, Down, Left, so a
	/// direction's int value indexes its offset; for example Right (1) gives {1, 0}.
	/// </summary>
	private static int[,] arrMoveDelta = new int[,]{{0, 1}, {1, 0}, {0, -1}, {-1, 0}};

	/// <summary>
	/// Packed cell codes indexed [x, y]. As toDealNewOptMap unpacks them, the low three bits hold a
	/// navigation cost (0 unblocked, 1 barrier, 7 unknown) and the next five bits a reliability of
	/// up to 31. A value of 0 is treated as unexplored: ClearMap resets cells to it, SaveDate skips
	/// it, and markDoor and RoomTag reject it. The values 2 and 0xf8 are both drawn as floor.
	/// </summary>
	public int[,] arrMapData;
	public Transform transMapParent;
	/// <summary>
	/// Sprite for each cell, or null until a draw method first instantiates the "Main" node prefab
	/// for that cell and stores its MapNodeSprite child here.
	/// </summary>
	public tk2dSprite[,] arrMapCell;
	private Role role;
	private ChargingPile cpRole;
	private NoEditArea neaRole;
	private Destination desRole;
	private DestinationUn desRole1;

	public Transform transCamera;
	/// <summary>
	/// 31 is the largest five-bit value, so GRID_RELIABILITY_MAX &lt;&lt; 3 | cost fits in one
	/// byte: 31 &lt;&lt; 3 is 248 (0xf8, floor at full reliability), | 1 gives 249 (0xf9, barrier)
	/// and | 7 gives 255 (0xff, unknown).
	/// </summary>
	private const int GRID_RELIABILITY_MAX = 31;

	private const int NAVI_GRID_COST_UNBLOCK = 0;

	private const int NAVI_GRID_COST_BARRIER = 1;

	/// <summary>
	/// The three cost codes are compared against the low three bits of a cell, (value &amp; 7), for
	/// both drawing and validation.
	/// </summary>
	private const int NAVI_GRID_COST_UNKNOWN = 7;

	/// <summary>
	/// Also the row width used to flatten a cell into one number in path messages: x = v % 800 and
	/// y = v / 800, so 320401 decodes to x 401, y 400.
	/// </summary>
	private const int MAP_MAX_EFFECTIVE_X = 800;

	private const int MAP_MAX_EFFECTIVE_Y = 800;

	/// <summary>
	/// Does two jobs: it is the block stride in toDealBackUpMap, and it is the number of frames
	/// between repeated Move calls in Update while a direction button is held.
	/// </summary>
	private const int MAP_INTERVAL_MULTIPLE = 20;

	/// <summary>
	/// Each holds only the most recently created tag of its kind; every new tag prefab overwrites
	/// the reference, and earlier tags stay in the scene under transMapParent.
	/// </summary>
	private static AreaTag Door = null;
	private static FurnitrueTag furn = null;
	private static TagRoom Room = null;

	public Camera camera_ui;
	public Camera camera_tk2d;
	public GameObject objUIRoot;
	private GameObject objLoading;
	private GameObject objSaveLoading;
	private GameObject objMap;
	/// <summary>
	/// Awake divides this by 100 to get fRealCellSize, so the default of 20 places cell (400, 400)
	/// at local position (80, 80).
	/// </summary>
	public int cellSize = 20;

	public int row = 100;

	public int column = 100;
	/// <summary>
	/// Scratch array: Awake fills it from the fixed size string, and door messages later reuse it
	/// for their comma-split fields.
	/// </summary>
	public string[] androidData;
	public int RoleX;

	public int RoleY;
	/// <summary>
	/// Bounds of the square that gets loaded around the start cell. Awake sets them to the start
	/// cell plus or minus 50 (350 to 450 for cell 400), and InitMap and localLoadingY widen them by
	/// localLoadRow on each ring.
	/// </summary>
	public int top;
	public int left;
	public int right;
	public int bottom;
	private string direction;
	/// <summary>
	/// When it is 1, UpdateRole copies the mMap window into the grid and redraws it. robotLocation
	/// sets it to 0 so that a position-only report just moves the role.
	/// </summary>
	private int mapStatus;

	/// <summary>
	/// World units per grid cell. Every tag, marker and cell position is a cell coordinate
	/// multiplied by this value.
	/// </summary>
	private float fRealCellSize = 20;

	private Vector3 v3RolePos = new Vector3();

	private Vector3 v3ChargingPileRolePos = new Vector3();

	private Vector3 v3NoEditAreaRolePos = new Vector3();

	private Vector3 v3DoorPos = new Vector3();

	private Vector3 v3FurnPos = new Vector3();

	private Vector3 v3RoomPos = new Vector3();

	private Vector3 v3DesRolePos = new Vector3();

	private Vector3 v3Des1RolePos = new Vector3();

	private int foboX;
	private int foboY;

	/// <summary>
	/// Shared static lists. listFurn holds both doors (furn_v of -1) and furniture, and SaveMapFurn
	/// and SaveMapLocation serialize these lists as they are.
	/// </summary>
	public static List<LocatonBean> listLocation;
	public static List<FurnitureBean> listFurn;
	public static List<ObstacleBean> listObtacle;

	public bool isClearMap;

	public UILabel newMapButtonUpdate;

	public UISprite topSprite;

	/// <summary>
	/// Local copies of AndroidManager message fields, taken so that a handler can null the shared
	/// field and still use the value.
	/// </summary>
	private bool isLoadNewMap;
	private string strInfoDoor;
	private string strInfo;
	private string strinfomaplocation;
	private string strinfoisReportLocation;
	private string strinfomapfurn;
	private string strinfoloadmap;
	private string strinfoLastBuildMapDataStateMsg;
	private string strinfoControlStatusMsg;
	AsyncOperation async;

	/// <summary>
	/// Cells currently painted by a navigation path. After drawing, each entry's SpriteColor holds
	/// the sprite the cell had before the path was painted, so restoring means painting SpriteColor
	/// back.
	/// </summary>
	public List<PathBean> listPathBean;

	public enum Enum_MoveDir
	{
		Up = 0,
		Right = 1,
		Down = 2,
		Left = 3,
		Stop = 4,
	}

	public Enum_MoveDir dir_up = Enum_MoveDir.Up;

	public Enum_MoveDir dir_down = Enum_MoveDir.Down;

	public Enum_MoveDir dir_left = Enum_MoveDir.Left;

	public Enum_MoveDir dir_right = Enum_MoveDir.Right;

	/// <summary>
	/// Number of rows InitMap advances per frame. Its stop test only fires if startRow lands
	/// exactly on top - 1, which holds for the default of 1.
	/// </summary>
	public int iLoadRow = 1;

	public float iLoadDeltaTime = 0.2f;

	/// <summary>
	/// Node name passed to ConstTools.LoadPrefab with "Main" whenever a missing cell node is
	/// created.
	/// </summary>
	public string strMapNodeName = string.Empty;

	/// <summary>
	/// Widths of the ring strips walked by localLoadingX and localLoadingY; each completed ring
	/// adds 2 * localLoadRow to them.
	/// </summary>
	public int localLoadRowX = 100;

	public int localLoadRowY = 100;
	/// <summary>
	/// Ring thickness: how far left, right, top and bottom move outward at each widening step.
	/// </summary>
	public int localLoadRow = 5;

	/// <summary>
	/// Hold-to-repeat state: isTouch marks an active press, dir_direction is the held direction,
	/// and sum counts frames up to MAP_INTERVAL_MULTIPLE.
	/// </summary>
	private bool isTouch = false;
	private Enum_MoveDir dir_direction;
	private int sum = 0;

	/// <summary>
	/// When both flags are false, the first drawn cell of a path places the destination markers,
	/// and then both flags become true. toDealClearPath resets them so that the next path places
	/// the markers again.
	/// </summary>
	private bool showDesPro;

	/// <summary>
	/// Millisecond timestamp of the last handled path or navigation-state message. ToFileTimeUtc
	/// counts 100 ns ticks, so dividing by 10000 gives milliseconds.
	/// </summary>
	private long endNavTime;

	public int count;
	/// <summary>
	/// Millisecond time of the last OnNewMap click that got past every guard, used for the 500 ms
	/// debounce.
	/// </summary>
	private long startClickTime;

	/// <summary>
	/// Last cell of the most recent type-0 path, where the destination markers are placed. It is
	/// reset to (0, 0) before each path message.
	/// </summary>
	private int LocationEndX;
	private int LocationEndY;

	/// <summary>
	/// True while the scan-rectangle blink runs, which stops Update from starting a second one.
	/// sumSc counts completed blink cycles, and the third ends it.
	/// </summary>
	private bool isScRect = false;
	/// <summary>
	/// Set for 0.9 s after a navigation-state message, during which onToDealNavigationPath discards
	/// any incoming path message.
	/// </summary>
	private bool isClearPathLockIng = false;
	/// <summary>
	/// isShow makes the next blink step wait an extra 0.5 s, and isCycle picks which of the two
	/// destination markers is shown.
	/// </summary>
	private bool isShow = false;
	private bool isCycle = false;
	private bool isShowDesPro = false;

	GameObject DesRole;
	GameObject DesUnRole;
	private bool isShowRect;
	private int sumSc;
	private bool isContinue;
	private bool isSetColor;
	/// <summary>
	/// Running start and end coordinates of the current run in toMode, stored in json2 as the run's
	/// minX/minY/maxX/maxY.
	/// </summary>
	private int minX;
	private int minY;
	private int maxX;
	private int maxY;

	Vector3 posMap1 = new Vector3();
	/// <summary>
	/// Tick stamp taken when InitMap finishes. loadMap and loadMapFurn stop polling 120 s after it:
	/// a tick difference divided by 10000 must stay below 120000 ms.
	/// </summary>
	private long loadFurnTimeStart;
	private long loadFurnTimeEnd;
	/// <summary>
	/// Room tags are drawn from listLocation only for the first location message; later messages
	/// just replace the list.
	/// </summary>
	private bool isLoadLocation;
	/// <summary>
	/// Flattened update window from updateMap, allocated once with the length of the first update;
	/// later updates copy at most that many values.
	/// </summary>
	private int[] mMap;
	/// <summary>
	/// Top-left cell and side length of the update window. UpdateRole and UpdateGrid treat the
	/// window as lineSum x lineSum; columnSum is read but not used for that.
	/// </summary>
	private int map_left_top_x;
	private int map_left_top_y;
	private int lineSum;
	private int columnSum;
	/// <summary>
	/// mapIsNew is decided once, from the length of the first update, and chooses between the
	/// optimize-then-save path and the direct save in isSaveMap.
	/// </summary>
	private bool mapIsNew;
	private bool judgeMapType;
	/// <summary>
	/// Cells of a scan rectangle whose sprite was s_bule_20 before they were painted yellow, kept
	/// so that the restore phase can paint them back.
	/// </summary>
	private JsonData json3 = JsonMapper.ToObject("[]");
	private int itemCnt;

	private long clearMapStartTime;
	private long clearMapEndTime;
	private long isShuttleStartTime;
	private long isShuttleEndTime;

	/// <summary>
	/// isNewMap compares only against IS_OLD_MAP: an update with more than 225 values marks the map
	/// as new.
	/// </summary>
	private static int IS_NEW_MAP = 441;
	private static int IS_OLD_MAP = 225;
	private static int versionCode = 50;

	/// <summary>
	/// State that persists across toDealFurnType and toMode calls: oldType and json1 group entries
	/// by furniture type, and oldNumber and json2 collect one box per furniture number.
	/// </summary>
	private int oldType = -1;
	private JsonData json1 = JsonMapper.ToObject("[]");
	private int oldNumber = -1;
	private JsonData json2 = JsonMapper.ToObject("[]");
	/// <summary>
	/// Scratch values for one cell during the toDealNewOptMap merge: the old cost, the old
	/// reliability and the incoming cost.
	/// </summary>
	private int cost_former = -1;
	private int reality_former = -1;
	private int cost_latter = -1;
	/// <summary>
	/// Shuttle toggle state: OnNewMap flips isCancel on each press, and isShuttle reads isUpdate to
	/// choose the button label when the state is "start".
	/// </summary>
	private bool isCancel;
	private bool isUpdate;

	/// <summary>
	/// Static flags written from outside this class as well. isOpenAddObstacle comes from the
	/// version message in Update and enables the cell checks in RoomTag and the save dialog branch
	/// in SaveDate.
	/// </summary>
	public static bool isOpenAddObstacle = false;
	public static bool isCloseEditMap = false;
	public static bool isShowNoEditArea = false;

	/// <summary>
	/// Wrapper around the comma-joined cell records, giving {"savejson":[...]} as loadMap expects
	/// it.
	/// </summary>
	private string head = "{\"savejson\":[";
	private string tail = "]}";
	private string mapConent = string.Empty;
	private long saveMapTimeS;
	private long saveMapTimeE;
	/// <summary>
	/// Set to 1 once any record is appended, which switches the save from sending an empty string
	/// to sending the wrapped JSON.
	/// </summary>
	private int mapDateSum;
	/// <summary>
	/// Each json call appends a record followed by a comma, and the save trims the last character
	/// before wrapping.
	/// </summary>
	private StringBuilder mapConentData;

	private string furnJson = string.Empty;
	private string fHead = "{\"furnJson\":[";
	private string fTail = "]}";
	private string mapfConent = string.Empty;
	private long saveFurnTimeS;
	private long saveFurnTimeE;
	private int furnSum;
	private StringBuilder mapConentFurn;

	private string locationJson = string.Empty;
	private string lHead = "{\"locationJson\":[";
	private string lTail = "]}";
	private string maplConent = string.Empty;
	private long saveLocationTimeS;
	private long saveLocationTimeE;
	private int locationSum;
	private StringBuilder mapConentLt;

	/// <summary>
	/// Exit dialog, created on first use by exitAppDialog and then only shown and hidden.
	/// </summary>
	public GameObject objBar;

	public Transform transBarParent;

	public int oldLocationX = 400;
	public int oldLocationY = 400;
	private int mStartRow;
	private int mStartRowY;
	private Transform objNew;
	private Transform objNewGameObject;
	private Vector3 pos;
	private Vector3 rolePos;

	public bool isStartShowWifi;

	/// <summary>
	/// Stays false until InitMap finishes loading, so Escape is ignored during the initial load.
	/// </summary>
	private bool isExitShowDialog;

	/// <summary>
	/// Set when Escape opens the dialog so that holding the key does not reopen it every frame;
	/// both dialog callbacks clear it.
	/// </summary>
	private bool isExit;
	private GameObject noEditAreaRole;

	public static bool isEditGray = false;
	public static bool isAddTag = false;

	/// <summary>
	/// Paired state codes written with the values 1 and 2 alongside each change of the shuttle
	/// button label.
	/// </summary>
	public static int noCilk = 0;
	public static int showOrhidden = 0;

	/// <summary>
	/// Last map status from Java. While it equals "LookMap", OnNewMap ignores clicks.
	/// </summary>
	public static string strMapStatus = "UNKNOW";

	public static int versionNumber = 0;

	/// <summary>
	/// Robot cell and heading from the most recent updateMap or robotLocation message. RoomTag,
	/// Move and the angle buttons read them.
	/// </summary>
	public static int LocationAngle = 0;
	public static int LocationX = 400;
	public static int LocationY = 400;

	/// <summary>
	/// Phase flag for OnNoEditArea: false means show next, true means hide after one second.
	/// </summary>
	public static bool isMsg1 = false;

	Vector3 posMap = new Vector3();


	/// <summary>
	/// Parses a fixed "rows,columns,x,y" string, giving an 800 x 800 grid with start cell (400,
	/// 400) and an initial square of 350 to 450 on both axes. The 30 fps cap also sets the pace of
	/// the frame-counted hold repeat in Update: 20 frames is about 0.67 s.
	/// </summary>
	void Awake()
	{
		print("Awake=====================");

		ins = this;
		// Integer cellSize divided by 100f, so 20 gives 0.2 world units per cell.
		fRealCellSize = cellSize/100f;

		String str = "800,800,400,400";
		androidData = str.Split(',');
		if (androidData != null && androidData.Length != 0)
		{
			row = int.Parse(androidData[0]);
			column = int.Parse(androidData[1]);
			RoleX = int.Parse(androidData[2]);
			RoleY = int.Parse(androidData[3]);
			left = RoleX - 50;
			bottom = RoleY - 50;
			right = RoleX + 50;
			top = RoleY + 50;
		}
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.runInBackground = false;

		// Places the role at the grid centre, here (400, 400), until the first position report
		// arrives.
		v3RolePos.x = column / 2;
		v3RolePos.y = row / 2;

	}

	private void angainInitMap()
	{
	}

	IEnumerator onAgainInitMap()
	{
		yield return true;
		angainInitMap();
	}

	/// <summary>
	/// The lists are created before Init because the load handlers Clear and Add to them without
	/// null checks.
	/// </summary>
	void Start()
	{
		print("Application.loadedLevelName " + Application.loadedLevel + "  " + Application.loadedLevelName);
		print("Start=====================");

		listFurn = new List<FurnitureBean>();
		listLocation = new List<LocatonBean>();
		listObtacle = new List<ObstacleBean>();
		listPathBean = new List<PathBean>();
		Init(row, column);
	}

	/// <summary>
	/// Starts the row-by-row setup at bottom, so Awake must already have set bottom and top.
	/// </summary>
	public void Init(int row, int column)
	{
		this.row = row;
		this.column = column;
		// Both arrays are sized to row x column. The loops below that run to MAP_MAX_EFFECTIVE_X
		// and MAP_MAX_EFFECTIVE_Y (800) rely on row and column staying at 800.
		arrMapData = new int[row, column];
		arrMapCell = new tk2dSprite[row, column];
		StartCoroutine(OnInit(bottom, iLoadDeltaTime));
	}

	/// <summary>
	/// Retry delay for a deferred path message: 0.5 s when delayed, otherwise 0.1 s.
	/// </summary>
	IEnumerator OnInitToDealNavigationPath1(bool isDelayed)
	{
		if (isDelayed)
		{
			yield return new WaitForSeconds(0.5f);
			onToDealNavigationPath();
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
			onToDealNavigationPath();
		}

	}

	IEnumerator OnInitToDealNavigationPath()
	{
		yield return true;
		onToDealNavigationPath();
	}

	/// <summary>
	/// Consumes one navigation-path JSON message (pathFrameNumber, pathType, pathCurrentFrameNumber
	/// and the flattened cell list pathOrder). It paints the path cells and remembers each cell's
	/// old sprite, places the destination markers for a new path, and then resumes polling every
	/// frame. A message is deferred while a scan-rectangle blink is unfinished or within one second
	/// of the last handled path, and it is dropped while the clear lock is set.
	/// </summary>
	private void onToDealNavigationPath()
	{
		print("onToDealNavigationPath ::: :::: " + AndroidManager.strinfoCogNavPathStateMsg);
		if (AndroidManager.strinfoCogNavPathStateMsg != null && !AndroidManager.strinfoCogNavPathStateMsg.Equals(string.Empty))
		{
			// Elapsed milliseconds since endNavTime; for example, a message 600 ms after the last
			// one is retried in 0.1 s.
			long time = (DateTime.Now.ToFileTimeUtc() / 10000) - endNavTime;
			print("strinfoCogNavPathStateMsg  ::::::  " + AndroidManager.strinfoCogNavPathStateMsg + " sumSc  :: " + sumSc + " time ::: " + time);
			// The scan-rectangle blink has priority, so the path waits until sumSc reaches 3 or
			// the blink ends.
			if (isScRect && sumSc != 3)
			{
				StartCoroutine(OnInitToDealNavigationPath1(false));
				return;
			}
			else 
			{
				if (time < 1000)
				{
					StartCoroutine(OnInitToDealNavigationPath1(false));
					return;
				}
				else 
				{
					// Shortly after a navigation-state message the path is being cleared, so a
					// late path message is discarded instead of redrawn.
					if (isClearPathLockIng)
					{
						AndroidManager.strinfoCogNavPathStateMsg = null;
						StartCoroutine(OnInitToDealNavigationPath());
						return;
					}
					// Stamping here starts the one-second throttle for the next path message.
					endNavTime = DateTime.Now.ToFileTimeUtc() / 10000;
					LocationEndX = 0;
					LocationEndY = 0;
					JsonData json = JsonMapper.ToObject(AndroidManager.strinfoCogNavPathStateMsg);
					int pathFormat = (int)json["pathFormat"];
					int pathFrameNumber = (int)json["pathFrameNumber"];
					int pathType = (int)json["pathType"];
					int pathCurrentFrameNumber = (int)json["pathCurrentFrameNumber"];
					JsonData pathOrder = json["pathOrder"];
					int count = pathOrder.Count;
					// Only type-0 paths set the end cell. For other types the markers go to (0,
					// 0). For example, a last entry of 320401 gives LocationEndX 401 and
					// LocationEndY 400.
					if (pathType == 0 && count > 0)
					{
						LocationEndX = (int)pathOrder[count - 1] % MAP_MAX_EFFECTIVE_X;
						LocationEndY = (int)pathOrder[count - 1] / MAP_MAX_EFFECTIVE_X;
					}
					print(" LocationEndX ::: " + LocationEndX + "  LocationEndY ::: " + LocationEndY);
					// When pathFrameNumber equals pathCurrentFrameNumber + 1 (for example 3 and
					// 2), the earlier segments are restored before this frame is drawn, so this
					// frame replaces them.
					if (pathFrameNumber == pathCurrentFrameNumber + 1)
					{
						if (listPathBean != null && listPathBean.Count > 0)
						{
							for (int k = 0; k < listPathBean.Count; k++)
							{
								int x = listPathBean[k].path_x;
								int y = listPathBean[k].path_y;
								arrMapCell[x, y].SetSprite(listPathBean[k].SpriteColor);
							}
							listPathBean.Clear();
						}

					}

					// Remembers where this message's entries start, so the draw loop below only
					// touches cells added now and leaves earlier segments as drawn.
					int frameStart = listPathBean.Count;
					for (int j = 0; j < count; j++)
					{
						int x = (int)pathOrder[j] % MAP_MAX_EFFECTIVE_X;
						int y = (int)pathOrder[j] / MAP_MAX_EFFECTIVE_X;
						if (!isInMap(x, y))
						{
							continue;
						}
						PathBean pathBean = new PathBean();
						pathBean.path_x = x;
						pathBean.path_y = y;
						// Path type 0 is painted blue_20 and any other type s_green_20.
						if (pathType == 0)
						{
							pathBean.SpriteColor = "blue_20";
						}
						else
						{
							pathBean.SpriteColor = "s_green_20";
						}
						listPathBean.Add(pathBean);

						// The first in-map cell of a new path places both markers, hidden, at the
						// end cell and starts the blink with toDealCycle(true). Any pending
						// navigation state is dropped first so that it does not end the blink at
						// once.
						if (!showDesPro && !isShowDesPro)
						{
							AndroidManager.strinfoCogNavStateMsg = null;
							showDesPro = true;
							isShowDesPro = true;
							DesUnInit(false, LocationEndX, LocationEndY, 0);
							DesInit(false, LocationEndX, LocationEndY, 0);
							toDealCycle(true);
						}

					}
					if (listPathBean != null && listPathBean.Count > 0)
					{
						// Creates any missing cell node, then swaps sprites: it reads the current
						// sprite name, paints the path color and stores the old name in the bean.
						// toDealClearPath depends on this order.
						for (int p = frameStart; p < listPathBean.Count; p++)
						{
							int x = listPathBean[p].path_x;
							int y = listPathBean[p].path_y;
							posMap1 = new Vector3();
							posMap1.x = fRealCellSize * x;
							if (arrMapCell[x, y] == null)
							{
								posMap1.y = fRealCellSize * y;
								objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
								objNewGameObject = objNew.FindChild("MapNodeSprite");
								arrMapCell[x, y] = objNewGameObject.GetComponent<tk2dSprite>();
								objNew.localScale = Vector3.one;
								objNew.localPosition = posMap1;
							}
							string spriteName = arrMapCell[x, y].GetCurrentSpriteDef().name;
							arrMapCell[x, y].SetSprite(listPathBean[p].SpriteColor);
							listPathBean[p].SpriteColor = spriteName;
						}
					}

					// The message is consumed here, and the every-frame poll continues.
					AndroidManager.strinfoCogNavPathStateMsg = null;
					StartCoroutine(OnInitToDealNavigationPath());
				}
			}
		}
		else
		{
			StartCoroutine(OnInitToDealNavigationPath());
		}
	}

	IEnumerator OnInitToDealMapStatus()
	{
		yield return true;
		onDealMapStatusMsg();
	}

	/// <summary>
	/// Waits for a map status. Any status other than "LookMap" hides NewMapGrey's UI root, and
	/// "LookMap" starts the navigation-path poll. The poll stops after the first status it handles.
	/// </summary>
	private void onDealMapStatusMsg()
	{
		if (AndroidManager.strinfoMapStatusMsg != null && !AndroidManager.strinfoMapStatusMsg.Equals(string.Empty))
		{
			strMapStatus = AndroidManager.strinfoMapStatusMsg;
			print("strMapStatus ::::: " + strMapStatus);
			if (!strMapStatus.Equals("LookMap"))
			{
				NewMapGrey.ins.objUIRoot.SetActive(false);
			}
			else 
			{
				StartCoroutine(OnInitToDealNavigationPath());
			}
			AndroidManager.strinfoMapStatusMsg = null;
		}
		else 
		{
			StartCoroutine(OnInitToDealMapStatus());
		}
	}

	/// <summary>
	/// One blink step for the destination markers: after a delay it flips isCycle and lets
	/// toDealCycle show the matching marker. If toDealClearPath set isShow, this step only clears
	/// it and schedules another delayed step.
	/// </summary>
	IEnumerator OnInitToDealDes(bool isDelayed)
	{
		if (!isShow)
		{
			if (isDelayed)
			{
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				yield return true;
			}

			if (!isCycle)
			{
				isCycle = true;
			}
			else 
			{
				isCycle = false;
			}

			toDealCycle(isCycle);
		}
		else 
		{
			isShow = false;
			StartCoroutine(OnInitToDealDes(true));
		}
	}

	/// <summary>
	/// Any pending navigation-state message ends the blink: it stamps endNavTime, locks path
	/// handling for 0.9 s and clears the path after 0.1 s, without scheduling another step.
	/// Otherwise it shows DesRole when isCycle is true or DesUnRole when false, and schedules the
	/// next toggle in 0.5 s.
	/// </summary>
	private void toDealCycle(bool isCycle)
	{
		print(" AndroidManager.strinfoCogNavStateMsg :::: " + AndroidManager.strinfoCogNavStateMsg);
		if (AndroidManager.strinfoCogNavStateMsg != null && !AndroidManager.strinfoCogNavStateMsg.Equals(string.Empty))
		{
			AndroidManager.strinfoCogNavStateMsg = null;
			endNavTime = DateTime.Now.ToFileTimeUtc() / 10000;
			isClearPathLockIng = true;
			StartCoroutine(OnToDealClearPathLockIng());
			StartCoroutine(OnToDealClearPath());
		}
		else
		{
			if (isCycle)
			{
				DesUnRole.SetActive(false);
				DesRole.SetActive(true);
			}
			else 
			{
				DesRole.SetActive(false);
				DesUnRole.SetActive(true);
			}
			StartCoroutine(OnInitToDealDes(true));
		}
	}

	/// <summary>
	/// Releases the lock set in toDealCycle after 0.9 s, so new path messages are accepted again.
	/// </summary>
	IEnumerator OnToDealClearPathLockIng()
	{
		yield return new WaitForSeconds(0.9f);
		isClearPathLockIng = false;
	}

	IEnumerator OnToDealClearPath()
	{
		yield return new WaitForSeconds(0.1f);
		toDealClearPath();
	}

	/// <summary>
	/// Restores every path cell to the sprite saved in its bean, hides both markers and resets the
	/// marker and scan flags, so that the next path or scan message starts fresh.
	/// </summary>
	private void toDealClearPath()
	{
		isShow = true;
		isShowDesPro = false;
		showDesPro = false;
		DesRole.SetActive(false);
		DesUnRole.SetActive(false);
		print(" toDealClearPath :::: " + listPathBean);
		if (listPathBean != null && listPathBean.Count > 0)
		{
			for (int k = 0; k < listPathBean.Count; k++)
			{
				int x = listPathBean[k].path_x;
				int y = listPathBean[k].path_y;
				arrMapCell[x, y].SetSprite(listPathBean[k].SpriteColor);
			}
			listPathBean.Clear();

		}
		isScRect = false;
		sumSc = 0;
	}

	/// <summary>
	/// Loads the Des prefab once and reuses it until the map is cleared. The position is given in
	/// cells and scaled to world units.
	/// </summary>
	private void DesInit(bool isShow, int x, int y, int angle)
	{
		if (DesRole == null)
		{
			DesRole = ConstTools.LoadPrefab("Des");
		}
		if (DesRole != null)
		{
			desRole = DesRole.GetComponent<Destination>();
			DesRole.transform.parent = transMapParent;
		}

		v3DesRolePos.x = x;
		v3DesRolePos.y = y;
		// For example, cell (401, 400) times 0.2 gives local position (80.2, 80, 0).
		Vector3 rolePos = v3DesRolePos;
		rolePos *= fRealCellSize;
		rolePos.z = 0;
		desRole.transform.localPosition = rolePos;
		desRole.SetDirection(angle);
		DesRole.SetActive(isShow);
	}

	/// <summary>
	/// Same as DesInit, but for the DesUn prefab, which is kept in DesUnRole with its DestinationUn
	/// component in desRole1. The blink alternates between the two markers.
	/// </summary>
	private void DesUnInit(bool isShow, int x, int y, int angle)
	{
		if (DesUnRole == null)
		{
			DesUnRole = ConstTools.LoadPrefab("DesUn");
		}
		if (DesUnRole != null)
		{
			desRole1 = DesUnRole.GetComponent<DestinationUn>();
			DesUnRole.transform.parent = transMapParent;
		}

		v3Des1RolePos.x = x;
		v3Des1RolePos.y = y;
		Vector3 rolePos = v3Des1RolePos;
		rolePos *= fRealCellSize;
		rolePos.z = 0;
		desRole1.transform.localPosition = rolePos;
		desRole1.SetDirection(angle);
		DesUnRole.SetActive(isShow);
	}

	/// <summary>
	/// Alternates every 0.6 s between a highlight phase (isShowRect false) and a restore phase
	/// (isShowRect true). sumSc increases once per restore, so three full cycles take about 3.6 s.
	/// </summary>
	IEnumerator OnInitToDealRectSc()
	{
		if (!isShowRect)
		{
			yield return new WaitForSeconds(0.6f);
			isShowRect = true;
			toDealRectSc(false);
		}
		else 
		{
			yield return new WaitForSeconds(0.6f);
			isShowRect = false;
			sumSc++;
			toDealRectSc(true);
		}

	}

	/// <summary>
	/// Reads the same AndroidManager.strinfoFurnRegionMsg field as toDealFurnRegion, but expects an
	/// object holding LocationX, LocationY, LocationAngle and a rectObj array. The message is kept
	/// across phases and nulled only after the third restore. With no message the schedule still
	/// alternates, so sumSc keeps counting while it waits.
	/// </summary>
	private void toDealRectSc(bool isShowRect)
	{
		if (AndroidManager.strinfoFurnRegionMsg != null && !AndroidManager.strinfoFurnRegionMsg.Equals(string.Empty))
		{
			JsonData scJd = JsonMapper.ToObject(AndroidManager.strinfoFurnRegionMsg);
			int x = (int)scJd["LocationX"];
			int y = (int)scJd["LocationY"];
			int angle = (int)scJd["LocationAngle"];
			JsonData scJds = scJd["rectObj"];
			int length = scJds.Count;
			for (int i = 0; i < length; ++i)
			{
				int type = (int)scJds[i]["furn_type"];
				int number = (int)scJds[i]["furn_number"];
				int region_x = (int)scJds[i]["furn_region_x"];
				int region_y = (int)scJds[i]["furn_region_y"];
				if (!isInMap(region_x, region_y))
				{
					continue;
				}

				posMap1 = new Vector3();
				posMap1.x = fRealCellSize * region_x;
				if (arrMapCell[region_x, region_y] == null)
				{
					posMap1.y = fRealCellSize * region_y;
					objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
					objNewGameObject = objNew.FindChild("MapNodeSprite");
					arrMapCell[region_x, region_y] = objNewGameObject.GetComponent<tk2dSprite>();
					objNew.localScale = Vector3.one;
					objNew.localPosition = posMap1;
				}
				// Highlight phase: a cell that currently shows s_bule_20 is recorded in json3
				// before it turns yellow_20, because the restore below paints every cell q_bule_20
				// and only the recorded cells go back to s_bule_20.
				if (!isShowRect)
				{
					string spriteName = arrMapCell[region_x, region_y].GetCurrentSpriteDef().name;
					if (spriteName.Equals("s_bule_20"))
					{
						JsonData jd = new JsonData();
						jd["furn_region_x"] = region_x;
						jd["furn_region_y"] = region_y;
						jd["Color"] = "s_bule_20";
						json3.Add(jd);
					}
					arrMapCell[region_x, region_y].SetSprite("yellow_20");

				}
				else
				{
					arrMapCell[region_x, region_y].SetSprite("q_bule_20");
				}
			}
			if (isShowRect)
			{
				// Turning json3 into text and back gives a plain JsonData array to iterate, and
				// json3 is then cleared for the next cycle.
				JsonData[] jdAfters = JsonMapper.ToObject<JsonData[]>(JsonMapper.ToJson(json3).ToString());
				for (int i = 0; i < jdAfters.Length; ++i)
				{
					int region_x = (int)jdAfters[i]["furn_region_x"];
					int region_y = (int)jdAfters[i]["furn_region_y"];
					arrMapCell[region_x, region_y].SetSprite("s_bule_20");
				}
				json3.Clear();
				// After the third cycle the scan ends, and unless markers are already showing,
				// both destination markers are placed at the reported robot cell and heading and
				// the blink starts.
				if (sumSc == 3)
				{
					AndroidManager.strinfoFurnRegionMsg = null;
					isScRect = false;
					if (!isShowDesPro)
					{
						isShowDesPro = true;
						DesUnInit(false, x, y, angle);
						DesInit(false, x, y, angle);
						toDealCycle(true);
					}
				}
				else 
				{
					StartCoroutine(OnInitToDealRectSc());
				}
			}
			else
			{
				StartCoroutine(OnInitToDealRectSc());
			}
		}
		else
		{
			StartCoroutine(OnInitToDealRectSc());
		}
	}

	IEnumerator OnInitToDealFurnRegion()
	{

		yield return true;
		toDealFurnRegion();
	}

	/// <summary>
	/// Handles two furniture-region messages, each a JSON array of {furn_type, furn_number,
	/// furn_region_x, furn_region_y}. The first (isSetColor false) paints the region cells
	/// q_bule_20, replies "rectObjEnd" and switches to the second phase. The second feeds every
	/// entry, including out-of-map ones, to toDealFurnType, paints the cells s_bule_20 and places
	/// text labels. After the second message the poll ends, because isContinue is then false.
	/// </summary>
	private void toDealFurnRegion()
	{
		if (AndroidManager.strinfoFurnRegionMsg != null && !AndroidManager.strinfoFurnRegionMsg.Equals(string.Empty))
		{
			JsonData[] jds = JsonMapper.ToObject<JsonData[]>(AndroidManager.strinfoFurnRegionMsg);
			for (int i = 0; i < jds.Length; ++i)
			{
				int type = (int)jds[i]["furn_type"];
				int number = (int)jds[i]["furn_number"];
				int region_x = (int)jds[i]["furn_region_x"];
				int region_y = (int)jds[i]["furn_region_y"];
				if (isSetColor)
				{
					// Only the last entry is passed with isEnd true, so the final type group is
					// flushed into toMode.
					if (i < jds.Length - 1)
					{
						toDealFurnType(false, type, number, region_x, region_y);
					}
					else 
					{
						toDealFurnType(true, type, number, region_x, region_y);
					}
				}

				if (!isInMap(region_x, region_y))
				{
					continue;
				}

				posMap1 = new Vector3();
				posMap1.x = fRealCellSize * region_x;
				if (arrMapCell[region_x, region_y] == null)
				{
					posMap1.y = fRealCellSize * region_y;
					objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
					objNewGameObject = objNew.FindChild("MapNodeSprite");
					arrMapCell[region_x, region_y] = objNewGameObject.GetComponent<tk2dSprite>();
					objNew.localScale = Vector3.one;
					objNew.localPosition = posMap1;
				}
				if (!isSetColor)
				{
					arrMapCell[region_x, region_y].SetSprite("q_bule_20");
				}
				else 
				{
					arrMapCell[region_x, region_y].SetSprite("s_bule_20");
				}
			}
			if (isSetColor)
			{
				toDealShowText();
			}
			// isContinue is true only for the first message, set by InitMap, so only that message
			// is consumed and answered.
			if (isContinue)
			{
				AndroidManager.strinfoFurnRegionMsg = null;
				isContinue = false;
				isSetColor = true;
				AndroidManager.ins.CallJava("ReceiveMsg", "rectObjEnd");
				StartCoroutine(OnInitToDealFurnRegion());
			}
		}
		else
		{
			StartCoroutine(OnInitToDealFurnRegion());
		}
	}

	/// <summary>
	/// Groups consecutive entries of the same furn_type in json1 and passes each finished group to
	/// toMode. For example, types 0, 0, 1 flush [0, 0] when the 1 arrives, and flush [1] on isEnd.
	/// json2 is cleared only when a new sequence starts (oldType -1), so boxes from every group
	/// accumulate.
	/// </summary>
	private void toDealFurnType(bool isEnd, int type, int number, int x, int y)
	{
		if (oldType == -1)
		{
			json1.Clear();
			json2.Clear();
			oldType = type;
		}
		else if (oldType != type)
		{
			toMode(JsonMapper.ToJson(json1).ToString());
			json1.Clear();
			oldType = type;
		}
		JsonData jd = new JsonData();
		jd["furn_type"] = type;
		jd["furn_number"] = number;
		jd["furn_region_x"] = x;
		jd["furn_region_y"] = y;
		json1.Add(jd);
		if (isEnd)
		{
			toMode(JsonMapper.ToJson(json1).ToString());
			oldType = -1;
		}
	}

	/// <summary>
	/// Splits one type group into runs of equal furn_number and appends one box per run to json2.
	/// The box takes minX/minY from the run's first entry and maxX/maxY from the last entry seen,
	/// not a true bounding box. Example: (10,10) n0, (12,11) n0, (20,20) n1, (22,24) n1 gives boxes
	/// n0 (10,10)-(12,11) and n1 (20,20)-(22,24).
	/// </summary>
	private void toMode(string str)
	{
		JsonData[] jds = JsonMapper.ToObject<JsonData[]>(str);
		for (int i = 0; i < jds.Length; ++i)
		{
			int type = (int)jds[i]["furn_type"];
			int number = (int)jds[i]["furn_number"];
			int region_x = (int)jds[i]["furn_region_x"];
			int region_y = (int)jds[i]["furn_region_y"];
			if (oldNumber == -1)
			{
				oldNumber = number;
				minX = region_x;
				minY = region_y;
			}
			else
			{
				// Before the last entry, a box is emitted only when the number changes. The last
				// entry always closes the current run and resets oldNumber.
				if (i < jds.Length - 1)
				{
					if (oldNumber != number)
					{
						JsonData jd = new JsonData();
						jd["furn_type"] = type;
						jd["furn_number"] = oldNumber ;
						jd["minX"] = minX;
						jd["minY"] = minY;
						jd["maxX"] = maxX;
						jd["maxY"] = maxY;
						json2.Add(jd);
						minX = region_x;
						minY = region_y;
						oldNumber = number;
					}
				}
				else 
				{
					maxX = region_x;
					maxY = region_y;
					JsonData jd = new JsonData();
					jd["furn_type"] = type;
					jd["furn_number"] = number ;
					jd["minX"] = minX;
					jd["minY"] = minY;
					jd["maxX"] = maxX;
					jd["maxY"] = maxY;
					json2.Add(jd);
					oldNumber = -1;
					return;
				}
			}
			maxX = region_x;
			maxY = region_y;
		}

	}

	/// <summary>
	/// Places one text label per box in json2, at the integer midpoint of its corners. Types 0 to 9
	/// each map to a fixed label for numbers 0 to 2. Any other number leaves the label null, and
	/// toDeal is still called with it. Types outside 0 to 9 place nothing.
	/// </summary>
	private void toDealShowText()
	{
		JsonData[] jds = JsonMapper.ToObject<JsonData[]>(JsonMapper.ToJson(json2).ToString());
		for (int i = 0; i < jds.Length; ++i)
		{
			int type = (int)jds[i]["furn_type"];
			int number = (int)jds[i]["furn_number"];
			int startX = (int)jds[i]["minX"];
			int startY = (int)jds[i]["minY"];
			int endX = (int)jds[i]["maxX"];
			int endY = (int)jds[i]["maxY"];

			// Integer midpoint; for example, corners (20,20) and (22,24) put the label at cell
			// (21, 22).
			int cenX = (endX + startX) / 2;
			int cenY = (endY + startY) / 2;
			string str = null;
			switch (type)
			{
			case 0:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "沙发";
					break;
				}
				toDeal(str, cenX, cenY);
				break;
			case 1:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "茶几";
					break;
				}
				toDeal(str, cenX, cenY);
				break;
			case 2:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "电视柜";
					break;
				}
				toDeal(str, cenX, cenY);
				break;	
			case 3:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "电视";
					break;
				}
				toDeal(str, cenX, cenY);
				break;	
			case 4:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "书桌";
					break;
				}
				toDeal(str, cenX, cenY);
				break;	
			case 5:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "书柜";
					break;
				}
				toDeal(str, cenX, cenY);
				break;	
			case 6:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "床";
					break;
				}
				toDeal(str, cenX, cenY);
				break;	
			case 7:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "床头柜";
					break;
				}
				toDeal(str, cenX, cenY);
				break;
			case 8:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "餐桌";
					break;
				}
				toDeal(str, cenX, cenY);
				break;
			case 9:
				switch (number)
				{
				case 0:
				case 1:
				case 2:
					str = "衣柜";
					break;
				}
				toDeal(str, cenX, cenY);
				break;
			}
		}
	}

	/// <summary>
	/// Creates a RoomTag prefab at cell (x, y) scaled to world units and gives it the text. Nothing
	/// is added to listLocation, so these labels are not saved.
	/// </summary>
	private void toDeal(string strName, int x, int y)
	{
		GameObject objR = ConstTools.LoadPrefab("RoomTag");
		if (objR != null)
		{
			Room = objR.GetComponent<TagRoom>();
			objR.transform.parent = transMapParent;

			v3RoomPos.x = x;
			v3RoomPos.y = y;
			Vector3 roomPos = v3RoomPos;
			roomPos *= fRealCellSize;
			roomPos.z = 0;
			Room.transform.localPosition = roomPos;
			Room.RoomTag(strName);
		}
	}

	/// <summary>
	/// Reads a text file of space-separated "type number x y" lines from path + "//" + name and
	/// returns it as a JSON array string in the shape toDealFurnRegion reads. It returns null when
	/// the file cannot be opened, and skips lines with fewer than four fields.
	/// </summary>
	private string LoadFile(string path, String name)
	{
		StreamReader sr = null;
		try 
		{
			sr = File.OpenText(path + "//" + name);
		}
		catch (System.Exception)
		{
			return null;
		}
		string line;
		JsonData data = JsonMapper.ToObject("[]");
		while ((line = sr.ReadLine()) != null)
		{
			// int.Parse on the first four fields throws on non-numeric text; any extra fields are
			// ignored.
			string[] collection = line.Split(' ');
			if (collection != null && collection.Length > 3)
			{
				JsonData jd = new JsonData();
				jd["furn_type"] = int.Parse(collection[0]);
				jd["furn_number"] = int.Parse(collection[1]);
				jd["furn_region_x"] = int.Parse(collection[2]);
				jd["furn_region_y"] = int.Parse(collection[3]);
				data.Add(jd);
			}
		}
		print("JsonMapper :::::: " + JsonMapper.ToJson(data));
		sr.Close();
		sr.Dispose();
		return JsonMapper.ToJson(data).ToString();
	}

	IEnumerator OnInitToDealNewOptMap()
	{
		yield return true;
		toDealNewOptMap();
	}

	/// <summary>
	/// Merges an optimized rectangle into the grid. The message holds minX, minY, maxX, maxY and a
	/// flat data array of costs. After the merge it redraws the rectangle, sends the backup and
	/// reports "optNewMapEnd" if an optimization start is pending. The poll ends after one merged
	/// message.
	/// </summary>
	private void toDealNewOptMap()
	{
		string strinfoNewOptMap = AndroidManager.strinfoNewOptMapMsg;
		print("strinfoNewOptMap : " + AndroidManager.strinfoNewOptMapMsg);
		// The shared field is cleared before parsing, so a rejected rectangle is dropped rather
		// than retried.
		AndroidManager.strinfoNewOptMapMsg = null;
		if (strinfoNewOptMap != null && !strinfoNewOptMap.Equals(string.Empty))
		{
			JsonData newOptMapJd = JsonMapper.ToObject(strinfoNewOptMap);
			int xmin = (int)newOptMapJd["minX"];
			int ymin = (int)newOptMapJd["minY"];
			int xmax = (int)newOptMapJd["maxX"];
			int ymax = (int)newOptMapJd["maxY"];
			// Both corners must lie in the grid; otherwise the message is discarded and polling
			// resumes.
			if (!isInMap(xmin, ymin) || !isInMap(xmax, ymax))
			{
				StartCoroutine(OnInitToDealNewOptMap());
				return;
			}
			JsonData scJds = newOptMapJd["data"];
			int length = scJds.Count;
			int[] optMapData = new int[length];
			for (int i = 0; i < length ; ++i)
			{
				optMapData[i] = (int)scJds[i];
			}
			int opt_old=-1;
			for (int x = xmin; x <= xmax; ++x)
			{
				for (int y = ymin; y <= ymax; ++y)
				{
					// A stored 2 is treated as 0, so plain floor counts as an unblocked cell with
					// zero reliability and can be overwritten.
					opt_old = arrMapData[x,y];
					if(opt_old == 2)
					{
						opt_old = 0;
					}
					
					// Unpacks the cell. For example, 0xf9 (249) gives cost 249 & 7 = 1 and
					// reliability 249 >> 3 = 31, so it is a confirmed barrier and is kept below.
					cost_former = (opt_old) & 0x07;
					
					reality_former = ((opt_old) >> 3) & GRID_RELIABILITY_MAX;
					
					cost_latter = getval(optMapData, x, y, xmin, ymin, ymax - ymin + 1);
					
					// Cells already at full reliability as barrier or unblocked are never
					// overwritten. Unknown cells at full reliability (0xff) can still change.
					if ((cost_former == NAVI_GRID_COST_BARRIER) && (reality_former == GRID_RELIABILITY_MAX))
						continue;
					
					if ((cost_former == NAVI_GRID_COST_UNBLOCK) && (reality_former == GRID_RELIABILITY_MAX))
						continue;
					
					// New cost 0 becomes 2, 1 becomes 0xf9 and 7 becomes 0xff. Any other incoming
					// value leaves the cell unchanged.
					if (cost_latter == NAVI_GRID_COST_UNBLOCK)
						arrMapData[x,y] = 0x02;
					else if (cost_latter == NAVI_GRID_COST_BARRIER)
						arrMapData[x,y] = GRID_RELIABILITY_MAX << 3 | NAVI_GRID_COST_BARRIER;
					else if (cost_latter == NAVI_GRID_COST_UNKNOWN)
						arrMapData[x,y] = GRID_RELIABILITY_MAX << 3 | NAVI_GRID_COST_UNKNOWN;
					
				}
			}
			
			// The redraw must run before the backup because both read the merged grid. The backup
			// sends its own encoding of the same rectangle to Java.
			LoadOptMapDate(xmin, ymin, xmax, ymax);
			toDealBackUpMap(xmin, ymin, xmax, ymax);

			if (AndroidManager.strinfoStartNewOptimization != null)
			{
				AndroidManager.ins.CallJava("ReceiveMsg", "optNewMapEnd");
				AndroidManager.strinfoStartNewOptimization = null;
			}
		}
		else 
		{
			StartCoroutine(OnInitToDealNewOptMap());
		}

	}

	/// <summary>
	/// Redraws the cells of a rectangle from their codes: 2 and 0xf8 as floor-20, low bits 7 as
	/// obstacles_bg, low bits 1 as black_20, and any other value is left as it is. A new node is
	/// instantiated for each drawn cell even if one exists, and any exception reports
	/// "exceptionQuit".
	/// </summary>
	public void LoadOptMapDate(int minX, int minY, int maxX, int maxY)
	{
		try 
		{
			for (int i = maxX; i >= minX ; --i)
			{
				posMap = new Vector3();
				posMap.x = fRealCellSize * i;
				for (int j = maxY; j >= minY ; --j)
				{
					// The exact comparison with 0xf8 comes first because 0xf8 & 7 is 0, so it
					// would match none of the cost branches.
					if (arrMapData[i, j] == 0x02 || arrMapData[i, j] == 0xf8)
					{
						posMap.y = fRealCellSize * j;
						objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
						objNewGameObject = objNew.FindChild("MapNodeSprite");
						arrMapCell[i, j] = objNewGameObject.GetComponent<tk2dSprite>();
						objNew.localScale = Vector3.one;
						objNew.localPosition = posMap;
						arrMapCell[i, j].SetSprite("floor-20");
					}
					else if ((arrMapData[i, j] & 7) == NAVI_GRID_COST_UNKNOWN)
					{
						posMap.y = fRealCellSize * j;
						objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
						objNewGameObject = objNew.FindChild("MapNodeSprite");
						arrMapCell[i, j] = objNewGameObject.GetComponent<tk2dSprite>();
						objNew.localScale = Vector3.one;
						objNew.localPosition = posMap;
						arrMapCell[i, j].SetSprite("obstacles_bg");
					}
					else if ((arrMapData[i, j] & 7) == NAVI_GRID_COST_BARRIER)
					{
						posMap.y = fRealCellSize * j;
						objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
						objNewGameObject = objNew.FindChild("MapNodeSprite");
						arrMapCell[i, j] = objNewGameObject.GetComponent<tk2dSprite>();
						objNew.localScale = Vector3.one;
						objNew.localPosition = posMap;
						arrMapCell[i, j].SetSprite("black_20");
					}
				}
			}
		} 
		catch (System.Exception)
		{
			print("Exception 1212121212");
			AndroidManager.ins.CallJava("ReceiveMsg", "exceptionQuit");
		}

	}

	/// <summary>
	/// Reads the cost for (x, y) from data stored x-major, with lenY values per column. Indexes
	/// past the end return unknown (7), so short data marks the remaining cells unknown.
	/// </summary>
	private int getval(int[] optMapData, int x, int y, int xmin, int ymin, int lenY)
	{
		// For example, xmin 10, ymin 20 and lenY 5: cell (12, 23) is at index 2 * 5 + 3 = 13.
		int index = (x - xmin) * lenY + (y - ymin);
		print(" optMapData :::: " + optMapData.Length + " x :::::: " + x + " y :::::: " + y + " index ::: " + index);
		if (index < optMapData.Length)
		{
			return optMapData[index];
		}
		else
		{
			return NAVI_GRID_COST_UNKNOWN;
		}
		
	}

	/// <summary>
	/// Sends the rectangle to Java as {"savejson":[...]} records, visiting it in blocks of cells.
	/// Codes are translated as 2 to 0, low bits 1 to 0xf9, 0xf8 to 0xf8 and anything else to 0xff.
	/// </summary>
	private void toDealBackUpMap(int minX, int minY, int maxX, int maxY)
	{
		mapConent = string.Empty;
		mapConentData = new StringBuilder();

		int sumx = 0;
		int sumy = 0;

		// sumx is the smallest j from 1 to 40 with maxX <= minX + 20j (and minX + 20j <= 800), or
		// 0 if none. For example, minX 100 and maxX 150 give 3 (160). sumy is found the same way
		// for y.
		for (int j = 1; j < 41 ; ++j)
		{
			if ((minX + (j * MAP_INTERVAL_MULTIPLE)) <= MAP_MAX_EFFECTIVE_X)
			{
				if (maxX <= (minX + (j * MAP_INTERVAL_MULTIPLE)))
				{
					sumx = j;
					break;
				}
				else
				{
					continue;
				}
			}
			else
			{
				continue;
			}	
		}
		for (int j = 1; j < 41 ; ++j)
		{
			if ((minY + (j * MAP_INTERVAL_MULTIPLE)) <= MAP_MAX_EFFECTIVE_Y)
			{
				if (maxY <= (minY + (j * MAP_INTERVAL_MULTIPLE)))
				{
					sumy = j;
					break;
				}
				else
				{
					continue;
				}
			}
			else
			{
				continue;
			}	
		}

		int k = 0;
		int h = 0;
		int value = 255;
		int x = 0;

		// Walks 21 x 21 blocks (stride 20 + 1): block column k covers x from minX + 21k to minX +
		// 21k + 20, and block row h covers y from maxY - 21h down to maxY - 21h - 20, one y row at
		// a time.
		for (int j = (maxY - (h * MAP_INTERVAL_MULTIPLE + h)); j >= maxY - ((h+1) * MAP_INTERVAL_MULTIPLE + h); j -- )
		{
			x = minX + k * MAP_INTERVAL_MULTIPLE + k;
			for (; x <= minX + ((k+1) * MAP_INTERVAL_MULTIPLE + k); x ++)
			{
				// Floor value 2 is checked before the barrier bits, and 0xf8 after them, since
				// 0xf8 & 7 is 0.
				if (ins.arrMapData[x,j] == 0x02)
				{
					value = 0;
				}
				else if ((ins.arrMapData[x,j] & 7) == NAVI_GRID_COST_BARRIER)
				{
					value = 0xf9;
				}
				else if (ins.arrMapData[x,j] == 0xf8)
				{
					value = 0xf8;
				}
				else
				{
					value = 0xff;
				}
				json(x, j, value);
				mapDateSum = 1;
			}
			// At a block's bottom row, the next block column restarts j at the block's top (the +1
			// offsets the loop's decrement). After the last column, h advances and the loop's own
			// j-- continues at the top of the next block row. When neither applies, the loop ends.
			if (j == maxY - ((h+1) * MAP_INTERVAL_MULTIPLE + h))
			{
				if (k + 1 < sumx)
				{
					k++;
					j = (maxY - (h * MAP_INTERVAL_MULTIPLE + h)) + 1;
				}
				else if (h + 1 < sumy)
				{
					h++;
					k = 0;
					x = minX + k * MAP_INTERVAL_MULTIPLE + k;
				}
			}
		}

		if (mapDateSum == 1)
		{
			mapDateSum = 0;
			
			// Drops the trailing comma that json leaves after the last record.
			int lastDot = mapConentData.Length - 1;
			if (lastDot < 0)
			{
				lastDot = 0;
			}
			
			mapConent = mapConentData.ToString().Substring(0, lastDot);
			string data1 = head + mapConent + tail;
			
			AndroidManager.ins.CallJava("ReceiveMsgNewOptMapSave", data1);				
		}
		else
		{
			AndroidManager.ins.CallJava("ReceiveMsgNewOptMapSave", string.Empty);
		}	
		
		mapConent = string.Empty;

		print("=== sort minX " + minX + "  maxX " + maxX + " minY " + minY + " maxY  " + maxY + " sumX " + sumx + " sumY " + sumy);
	}

	IEnumerator OnInitLoadMap()
	{
		yield return true;
		loadMap();
	}

	/// <summary>
	/// If the last-build state message is set, loading is skipped: the update and shuttle polls
	/// start, and the pending load, build-state and control messages are discarded. Otherwise a
	/// saved map {"savejson":[{locationx, locationy, value}]} is written into the grid
	/// (out-of-range cells are skipped) and drawn by LoadMapDate. With neither message it polls for
	/// 120 s after loading began.
	/// </summary>
	public void loadMap()
	{
		strinfoLastBuildMapDataStateMsg = AndroidManager.strinfoLastBuildMapDataStateMsg;
		strinfoloadmap = AndroidManager.strinfoloadmap;
		print("loadmap : " + AndroidManager.strinfoLastBuildMapDataStateMsg + " mapdata: " + AndroidManager.strinfoloadmap);
		if (strinfoLastBuildMapDataStateMsg != null)
		{
			openCooPro();

			AndroidManager.strinfoloadmap = null;
			AndroidManager.strinfoLastBuildMapDataStateMsg = null;
			AndroidManager.strinfoControlStatusMsg = null;
		}
		else
		{
			if (strinfoloadmap != null)
			{
				JsonData mapJd = JsonMapper.ToObject(strinfoloadmap);
				JsonData mapJds = mapJd["savejson"];
				int length = mapJds.Count;
				for (int i = 0; i < length; i++)
				{
					int x = (int)mapJds[i]["locationx"];
					int y = (int)mapJds[i]["locationy"];
					int value = (int)mapJds[i]["value"];
					if (isInMap(x, y))
					{
						arrMapData[x, y] = value;
					}
				}
				AndroidManager.strinfoloadmap = null;
				LoadMapDate();
			}
			else
			{
				// Tick difference divided by 10000 is milliseconds; the poll stops once 120000 ms
				// have passed since loadFurnTimeStart.
				loadFurnTimeEnd = DateTime.Now.ToFileTimeUtc();
				if ((loadFurnTimeEnd - loadFurnTimeStart) / 10000 < (120 * 1000))
				{
					StartCoroutine(OnInitLoadMap());
				}
			}
		}
	}

	IEnumerator OnInitLoadMapFurn()
	{
		yield return true;
		loadMapFurn();
	}

	/// <summary>
	/// Parses {"furnJson":[...]} into listFurn, replacing its contents, and draws every entry.
	/// Coordinates and angle arrive as strings and furn_v and furn_index as ints, matching what
	/// fJson writes. The same 120 s limit as loadMap applies while waiting.
	/// </summary>
	public void loadMapFurn()
	{
		strinfomapfurn = AndroidManager.strinfomapfurn;
		if (strinfomapfurn != null)
		{
			listFurn.Clear();
			print("strinfomapfurn" + strinfomapfurn);
			JsonData furnJd = JsonMapper.ToObject(strinfomapfurn);
			JsonData furnJds = furnJd["furnJson"];
			int furnCount = furnJds.Count;
			print("itemCnt" + furnCount);
			for (int j = 0; j < furnCount; j++)
			{
				string furn_x = (string)furnJds[j]["furn_x"];
				string furn_y = (string)furnJds[j]["furn_y"];
				int furn_v = (int)furnJds[j]["furn_v"];
				int furn_index = (int)furnJds[j]["furn_index"];
				string furn_angle = (string)furnJds[j]["furn_angle"];

				FurnitureBean bean = new FurnitureBean();
				bean.furn_x = furn_x;
				bean.furn_y = furn_y;
				bean.furn_v = furn_v;
				bean.furn_index = furn_index;
				bean.furn_angle = furn_angle;
				listFurn.Add(bean);
			}
			print("listFurn" + listFurn.Count);
			loadMapFurnStrat();
		}
		else 
		{
			loadFurnTimeEnd = DateTime.Now.ToFileTimeUtc();
			if ((loadFurnTimeEnd - loadFurnTimeStart) / 10000 < (120 * 1000))
			{
				StartCoroutine(OnInitLoadMapFurn());
			}
		}

	}

	IEnumerator OnInitLoadMapLocation()
	{
		yield return true;
		loadMapLocation();
	}

	/// <summary>
	/// Parses {"locationJson":[...]} into listLocation, with every field as a string, matching
	/// lJson. It polls without a time limit until the first message arrives, and stops polling once
	/// a message is handled.
	/// </summary>
	public void loadMapLocation()
	{
		strinfomaplocation = AndroidManager.strinfomaplocation;
		print("strinfomaplocation" + AndroidManager.strinfomaplocation);
		if (strinfomaplocation != null)
		{
			listLocation.Clear();
			JsonData locationJd = JsonMapper.ToObject(strinfomaplocation);
			JsonData locationJds = locationJd["locationJson"];
			int locationCount = locationJds.Count;
			for (int j = 0; j < locationCount; j++)
			{
				string location_name = (string)locationJds[j]["location_name"];
				string location_type = (string)locationJds[j]["location_type"];
				string location_x = (string)locationJds[j]["location_x"];
				string location_y = (string)locationJds[j]["location_y"];
				string location_angle = (string)locationJds[j]["location_angle"];

				LocatonBean bean = new LocatonBean();
				bean.location_name = location_name;
				bean.location_type = location_type;
				bean.location_x = location_x;
				bean.location_y = location_y;
				bean.location_angle = location_angle;

				listLocation.Add(bean);
			}
			print("listLocation" + listLocation.Count);
			AndroidManager.strinfomaplocation = null;
			// Room tags are drawn only for the first message, so repeated messages do not
			// duplicate tags.
			if (!isLoadLocation)
			{
				loadLocation();
				isLoadLocation = true;
			}
		}
		else
		{
			StartCoroutine(OnInitLoadMapLocation());
		}

	}

	/// <summary>
	/// Applies one map update: it stores the window geometry and robot pose, copies the window
	/// values into mMap and moves or creates the role, and UpdateRole then writes and draws the
	/// window. A pending door string "x,y,angle,index" is placed as a tag and recorded in listFurn
	/// unless its index already exists. Finally it restarts the update poll.
	/// </summary>
	public void updateMap()
	{
		JsonData updatajd = JsonMapper.ToObject(AndroidManager.strInfo);
		
		print("strInfo = "+ AndroidManager.strInfo);
		
		AndroidManager.strInfo = null;
		map_left_top_x = (int)updatajd["map_left_top_x"];
		map_left_top_y = (int)updatajd["map_left_top_y"];
		lineSum = (int)updatajd["linesum"];
		columnSum = (int)updatajd["columnsum"];


		LocationAngle = (int)updatajd["locationangle"];
		LocationX = (int)updatajd["locationx"];
		LocationY = (int)updatajd["locationy"];

		JsonData updatajds = updatajd["updatedate"];
		itemCnt = updatajds.Count;
		// Only the first update decides whether the map is new and sizes mMap. Later, longer
		// updates are cut to that length by the loop bound below.
		if(!judgeMapType)
		{
			mapIsNew = isNewMap(itemCnt);
			mMap = new int[itemCnt];
			judgeMapType = true;
		}
		
		for (int i = 0; i < itemCnt && i < mMap.Length; ++i)
		{
			mMap[i] = (int)updatajds[i];
		}
		v3RolePos.x = LocationX;
		v3RolePos.y = LocationY;

		mapStatus = 1;

		// InitRole also calls UpdateRole for the new role, so the window is written on both
		// branches.
		if (role != null)
		{
			role.SetDirection(LocationAngle);
			UpdateRole();

		}
		else
		{
			InitRole();
		}
		strInfoDoor = AndroidManager.strInfoDoor;
		print("strInfoDoor " + strInfoDoor);

		// Door coordinates are divided by 120 to get cells; for example, x 48120 gives cell 401.
		// Unlike markDoor, no cell check is made here.
		if (strInfoDoor != null)
		{
			androidData = strInfoDoor.Split(',');
			if (androidData != null && androidData.Length != 0)
			{
				float Doorx = float.Parse(androidData[0]);
				float Doory = float.Parse(androidData[1]);
				float Doorangle = float.Parse(androidData[2]);
				int Doorindex = int.Parse(androidData[3]);

				if (isExistenceDoor(Doorindex))
				{
					AndroidManager.ins.CallJava("ReceiveMsg", "DoorTrue");
					AndroidManager.strInfoDoor = null;
				}
				else 
				{
					GameObject objR = ConstTools.LoadPrefab("Tag");
					if (objR != null)
					{
						Door = objR.GetComponent<AreaTag>();
						objR.transform.parent = transMapParent;
					}
					v3DoorPos.x = Doorx / 120f;
					v3DoorPos.y = Doory / 120f;
					Vector3 roomPos = v3DoorPos;
					roomPos *= fRealCellSize;
					roomPos.z = 0;
					Door.transform.localPosition = roomPos;
					Door.DoorTag(Doorangle, Doorindex);
					AndroidManager.strInfoDoor = null;

					// The door is stored in listFurn with furn_v -1 and its raw, undivided
					// coordinates; loadMapFurnStrat divides values of 800 or more by 120 when
					// redrawing.
					FurnitureBean bean = new FurnitureBean();
					bean.furn_x = Doorx.ToString();
					bean.furn_y = Doory.ToString();
					bean.furn_v = -1;
					bean.furn_angle = Doorangle.ToString();
					bean.furn_index = Doorindex;
					listFurn.Add(bean);
				}
			}
		}
		// mapStatus was set to 1 above, so the update poll always restarts after an update.
		if (mapStatus == 1)
		{
			StartCoroutine(OnJsonInit());
		}

	}

	/// <summary>
	/// Bounds check against the real array size; it returns false before Init allocates the grid.
	/// </summary>
	private bool isInMap(int x, int y)
	{
		return arrMapData != null && x >= 0 && y >= 0 && x < arrMapData.GetLength(0) && y < arrMapData.GetLength(1);
	}

	/// <summary>
	/// The window spans x from map_left_top_x to map_left_top_x + lineSum - 1 and y from
	/// map_left_top_y down to map_left_top_y - lineSum + 1. For example, (390, 410) with lineSum 21
	/// covers 390 to 410 on both axes and needs at least 441 values in mMap. A lineSum of 0 or less
	/// passes, and UpdateRole's loops then run zero times.
	/// </summary>
	private bool isUpdateWindowInMap()
	{
		if (lineSum <= 0)
		{
			return true;
		}
		return isInMap(map_left_top_x, map_left_top_y - lineSum + 1) && isInMap(map_left_top_x + lineSum - 1, map_left_top_y) && mMap != null && mMap.Length >= lineSum * lineSum;
	}

	/// <summary>
	/// True only when the length is above IS_OLD_MAP (225); IS_NEW_MAP is not used in the test.
	/// </summary>
	public bool isNewMap(int length)
	{
		if(length > IS_OLD_MAP)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches any listFurn entry by furn_index, whether door or furniture, scanning from the end.
	/// </summary>
	public bool isExistenceDoor(int doorIndex)
	{
		if (listFurn != null && listFurn.Count != 0)
		{
			for (int i = listFurn.Count - 1; i >= 0; i --)
			{
				if (doorIndex == listFurn[i].furn_index)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Places a door from AndroidManager.strInfoDoor during editing. The door's cell must exist, be
	/// explored and not be a barrier, otherwise Java gets "notProbe" or "Obstacle". Duplicates by
	/// index get "DoorTrue". Every path ends by restarting OnMarkDoorInit, so door requests are
	/// handled continuously.
	/// </summary>
	private void markDoor()
	{
		strInfoDoor = AndroidManager.strInfoDoor;
		print("strInfoDoor Edit  ::: " + strInfoDoor);
		if (strInfoDoor != null)
		{
			androidData = strInfoDoor.Split(',');
			if (androidData != null && androidData.Length != 0)
			{
				float Doorx = float.Parse(androidData[0]);
				float Doory = float.Parse(androidData[1]);
				float Doorangle = float.Parse(androidData[2]);
				int Doorindex = int.Parse(androidData[3]);

				if (isExistenceDoor(Doorindex))
				{
					AndroidManager.ins.CallJava("ReceiveMsg", "DoorTrue");
					AndroidManager.strInfoDoor = null;
				}
				else 
				{
					// The cast applies before the integer division: 48130.7 becomes 48130, and
					// 48130 / 120 gives cell 401.
					int x = (int)Doorx/120;
					int y = (int)Doory/120;
					// Unknown cost (low bits 7) and the empty value 0 both count as not yet
					// explored.
					if (!isInMap(x, y) || ((arrMapData[x, y] & 7) == NAVI_GRID_COST_UNKNOWN) || (arrMapData[x, y] == 0))
					{
						AndroidManager.strInfoDoor = null;
						AndroidManager.ins.CallJava("ReceiveMsg", "notProbe");
						StartCoroutine(OnMarkDoorInit());
						return;
					}
					else
					{
						if ((arrMapData[x, y] & 7) == NAVI_GRID_COST_BARRIER)
						{
							AndroidManager.ins.CallJava("ReceiveMsg", "Obstacle");
							AndroidManager.strInfoDoor = null;
							StartCoroutine(OnMarkDoorInit());
							return ;
						}
					}
					GameObject objR = ConstTools.LoadPrefab("Tag");
					if (objR != null)
					{
						Door = objR.GetComponent<AreaTag>();
						objR.transform.parent = transMapParent;
					}
					v3DoorPos.x = Doorx / 120f;
					v3DoorPos.y = Doory / 120f;
					Vector3 roomPos = v3DoorPos;
					roomPos *= fRealCellSize;
					roomPos.z = 0;
					Door.transform.localPosition = roomPos;
					Door.DoorTag(Doorangle, Doorindex);
					AndroidManager.strInfoDoor = null;
					FurnitureBean bean = new FurnitureBean();
					bean.furn_x = Doorx.ToString();
					bean.furn_y = Doory.ToString();
					bean.furn_v = -1;
					bean.furn_angle = Doorangle.ToString();
					bean.furn_index = Doorindex;
					listFurn.Add(bean);
				}
			}
		}
		StartCoroutine(OnMarkDoorInit());
	}

	/// <summary>
	/// Polls every 0.1 s until strInfo appears, then waits 0.2 s so the message is handled at most
	/// about five times a second. updateMap restarts this coroutine, forming a continuous update
	/// loop.
	/// </summary>
	IEnumerator OnJsonInit()
	{
		strInfo = AndroidManager.strInfo;
		if (strInfo == null || strInfo.Equals(string.Empty))
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(OnJsonInit());
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
			updateMap();
		}
	}

	/// <summary>
	/// Same polling pattern as OnJsonInit for door messages; each markDoor call restarts it.
	/// </summary>
	public IEnumerator  OnMarkDoorInit()
	{
		strInfoDoor = AndroidManager.strInfoDoor;
		if (strInfoDoor == null || strInfoDoor.Equals(string.Empty))
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(OnMarkDoorInit());
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
			markDoor();
		}
	}

	public void exitMap()
	{
		exitAppDialog();
	}

	/// <summary>
	/// Build button handler. Clicks are ignored in "LookMap" status, within 500 ms of the last
	/// accepted click, with more than one touch, or while Drag.status is set (which reports
	/// "editing"). Otherwise the action depends on AndroidManager.strinfoisUpdateButton.
	/// </summary>
	public void OnNewMap()
	{
		if (strMapStatus.Equals("LookMap"))
		{
			return ;
		}
		print("tt ================ " + ((DateTime.Now.ToFileTimeUtc() / 10000) - startClickTime));
		// startClickTime is updated only at the end, so a rejected click does not extend the 500
		// ms window.
		if ((DateTime.Now.ToFileTimeUtc() / 10000) - startClickTime < 500)
		{
			print(" < 0.5 " + ((DateTime.Now.ToFileTimeUtc() / 10000) - startClickTime));
			return;
		}
		if (count > 1)
		{
			return;
		}

		if (Drag.status)
		{
			AndroidManager.ins.CallJava("ReceiveMsg", "editing");
			return;
		}

		print("AndroidManager.strinfoisUpdateButton  " + AndroidManager.strinfoisUpdateButton);
		// "true" starts a build: if the map finished loading it also polls for a clear request,
		// then sends "Start" and starts the update and shuttle polls. "end" sends "End" (or
		// "repeatSave" after a failed save) and waits for the save confirmation.
		// "navigation_succes" and "outCP" send the start or end of a build.
		if (AndroidManager.strinfoisUpdateButton.Equals("true"))
		{
			if (isClearMap)
			{
				print("isClearMap>>>>>>" + isClearMap);
				StartCoroutine(OnClearMapInit());
			}
			print("crate map ....");
			AndroidManager.ins.CallJava("ReceiveMsg", "Start");
			openCooPro();

		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("end"))
		{
			if (AndroidManager.strinfoSaveMapFail == null)
			{
				AndroidManager.ins.CallJava("ReceiveMsg", "End");
			}
			else 
			{
				AndroidManager.ins.CallJava("ReceiveMsg", "repeatSave");
				AndroidManager.strinfoSaveMapFail = null;
			}
			StopCoroutine(OnIsSaveMapInit());
			StartCoroutine(OnIsSaveMapInit());
			print("end map ....");
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("navigation_succes"))
		{
			AndroidManager.ins.CallJava("ReceiveMsg", "Start_Build");
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("outCP"))
		{
			AndroidManager.ins.CallJava("ReceiveMsg", "End_Build");
			AndroidManager.strinfoisUpdateButton = "navigation_succes";
		}
		else
		{
			// Any other state toggles shuttle mode: the first press sends "StartShuttle", and the
			// next sends "CancelShuttle" and resets the label.
			if (!isCancel)
			{
				noCilk = 1;
				showOrhidden = 1;
				isCancel = true;
				isUpdate = false;
				AndroidManager.ins.CallJava("ReceiveMsg", "StartShuttle");
			}
			else 
			{
				isCancel = false;
				isUpdate = true;
				noCilk = 2;
				showOrhidden = 2;
				newMapButtonUpdate.text = "启动接驳";
				AndroidManager.ins.CallJava("ReceiveMsg", "CancelShuttle");
			}
		}
		startClickTime = (DateTime.Now.ToFileTimeUtc() / 10000);
	}

	private void openCooPro()
	{
		mapStatus = 1;
		StartCoroutine(OnJsonInit());
		StartCoroutine(OnIsShuttleInit());
	}

	public IEnumerator StartOptimizeMapInit()
	{
		yield return true;
		OptimizeMap();
	}

	/// <summary>
	/// Polls every frame until the optimization is reported finished, then runs the save chain that
	/// starts with SaveMapFurn.
	/// </summary>
	public void OptimizeMap()
	{
		if (AndroidManager.strinfoOptimizeMap != null && AndroidManager.strinfoOptimizeMap.Equals("OptimizeMapEnd"))
		{
			SaveMapFurn();
		}
		else 
		{
			StartCoroutine(StartOptimizeMapInit());
		}
	}

	public void OnEndMap()
	{
	}
	IEnumerator OnIsSaveMapInit()
	{
		yield return true;
		isSaveMap();
	}

	/// <summary>
	/// Waits for the save confirmation. A new map first starts the optimized-rectangle merge and
	/// waits for OptimizeMap before saving, while an older map saves at once.
	/// </summary>
	public void isSaveMap()
	{
		print("strinfoisSaveMap" + AndroidManager.strinfoisSaveMap);
		if (AndroidManager.strinfoisSaveMap != null && AndroidManager.strinfoisSaveMap.Equals("true"))
		{
			if (mapIsNew)
			{
				StartCoroutine(OnInitToDealNewOptMap());
				StartCoroutine(StartOptimizeMapInit());
			}
			else 
			{
				SaveMapFurn();
			}
			AndroidManager.strinfoisSaveMap = null;
		}
		else 
		{
			StartCoroutine(OnIsSaveMapInit());
		}
	}

	IEnumerator OnIsShuttleInit()
	{
		yield return true;
		isShuttle();
	}

	/// <summary>
	/// Maps the button state in AndroidManager.strinfoisUpdateButton to the button label and the
	/// shuttle flags. Most states poll again next frame, but "succes", "true_succes" and
	/// "stopNavigationStatus" end the poll.
	/// </summary>
	public void isShuttle()
	{
		print("strinfoisUpdateButto" + AndroidManager.strinfoisUpdateButton);
		// Labels are fixed display strings set per state; the same state strings drive OnNewMap.
		if (AndroidManager.strinfoisUpdateButton.Equals("false"))
		{
			newMapButtonUpdate.text = "启动接驳";
			isCancel = false;
			noCilk = 2;
			showOrhidden = 2;
			StartCoroutine(OnIsShuttleInit());
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("start"))
		{
			if (isUpdate)
			{
				isCancel = false;
				noCilk = 2;
				showOrhidden = 2;
				newMapButtonUpdate.text = "启动接驳";
			}
			else 
			{
				isCancel = true;
				noCilk = 1;
				showOrhidden = 1;
				newMapButtonUpdate.text = "停止接驳";
			}
			StartCoroutine(OnIsShuttleInit());
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("fail"))
		{
			newMapButtonUpdate.text = "启动接驳";
			isCancel = false;
			noCilk = 2;
			showOrhidden = 2;
			// Rewriting "fail" to "fail-stop" makes later frames fall through to the default
			// branch, so the failure is applied once while polling continues.
			AndroidManager.strinfoisUpdateButton = "fail-stop";
			StartCoroutine(OnIsShuttleInit());
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("succes"))
		{
			// Rewriting to "end" makes the next OnNewMap click take the save path, and it enables
			// editing and tagging.
			AndroidManager.strinfoisUpdateButton = "end";
			noCilk = 2;
			showOrhidden = 2;
			isCancel = false;
			newMapButtonUpdate.text = "地图完成";
			isEditGray = true;
			isAddTag = true;

			// A pending control status decides showOrhidden: "notavailable" sets 1 and anything
			// else sets 2, and the message is consumed.
			if (AndroidManager.strinfoControlStatusMsg != null)
			{
				if (AndroidManager.strinfoControlStatusMsg.Equals("notavailable"))
				{
					showOrhidden = 1;
				}
				else 
				{
					showOrhidden = 2;
				}
				AndroidManager.strinfoControlStatusMsg = null;
			}
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("true_succes"))
		{
			newMapButtonUpdate.text = "新建地图";
			AndroidManager.strinfoisUpdateButton = "true";
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("navigation_succes"))
		{
			noCilk = 1;
			showOrhidden = 1;
			newMapButtonUpdate.text = "开始构建";
			AndroidManager.strinfoisUpdateButton = "navigation_succes";
			StartCoroutine(OnIsShuttleInit());
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("outCP"))
		{
			newMapButtonUpdate.text = "取消构建";
			StartCoroutine(OnIsShuttleInit());
		}
		else if (AndroidManager.strinfoisUpdateButton.Equals("stopNavigationStatus"))
		{
			AndroidManager.strinfoisUpdateButton = "true";
		}
		else
		{
			StartCoroutine(OnIsShuttleInit());
		}
	}

	IEnumerator OnClearMapInit()
	{
		yield return true;
		ClearMap();
	}

	/// <summary>
	/// On "clear" it empties both lists, destroys every child of transMapParent (cells, tags,
	/// markers and role), resets each non-zero cell to 0 and recreates the charging pile, no-edit
	/// area and role. "noClear" is consumed with no change. Any other value keeps polling.
	/// </summary>
	public void ClearMap()
	{
		if (AndroidManager.strinfoClearMap != null && AndroidManager.strinfoClearMap.Equals("clear"))
		{
			if (isOpenAddObstacle)
			{
				isCloseEditMap = true;
			}
			listLocation.Clear();
			listFurn.Clear();
			try
			{
				NGUITools.DestroyChildren(transMapParent);
			}
			catch (Exception e)
			{
				print("transMapParent " + transMapParent + " " + e);
			}
			// Scans the full 800 x 800 range, which relies on the arrays keeping that size.
			for (int i = MAP_MAX_EFFECTIVE_X - 1 ; i >= 0 ; --i)
			{
				for (int j = MAP_MAX_EFFECTIVE_Y - 1; j >= 0; --j)
				{
					if (arrMapData[i, j] != 0)
					{
						arrMapData[i, j] = 0;
						if (arrMapCell[i, j] != null)
						{
							arrMapCell[i, j].SetSprite("obstacles_bg");
						}
					}
				}
			}
			InitRole();
			AndroidManager.strinfoClearMap = null;
		}
		else if (AndroidManager.strinfoClearMap != null && AndroidManager.strinfoClearMap.Equals("noClear"))
		{
			AndroidManager.strinfoClearMap = null;
		}
		else
		{
			StartCoroutine(OnClearMapInit());
		}
	}

	/// <summary>
	/// Serializes every non-zero cell, scanning x from 799 down to 0 and y from 799 down to 0
	/// within each x, and sends {"savejson":[...]} to Java. After a non-empty save it waits for the
	/// exit command, unless obstacle editing is on and a build-status message is pending, in which
	/// case Java gets "cancelSaveDialog" and no exit wait starts. An empty map sends an empty
	/// string and starts no exit wait.
	/// </summary>
	public void SaveDate()
	{
		saveMapTimeS = DateTime.Now.ToFileTimeUtc();
		print("start save map " + saveMapTimeS);
		mapConent = string.Empty;
		mapConentData = new StringBuilder();
		for (int i = MAP_MAX_EFFECTIVE_X - 1 ; i >= 0 ; --i)
		{
			for (int j = MAP_MAX_EFFECTIVE_Y - 1; j >= 0 ; --j)
			{
				if (arrMapData[i, j] != 0)
				{
					json(i, j, arrMapData[i, j]);
					mapDateSum =1;
				}
			}
		}
		if (mapDateSum == 1)
		{
			int lastDot = mapConentData.Length - 1;
			if (lastDot < 0)
			{
				lastDot = 0;
			}
			
			mapConent = mapConentData.ToString().Substring(0, lastDot);
			string data1 = head + mapConent + tail;
			AndroidManager.ins.CallJava("ReceiveMsgMapSave", data1);

			if (isOpenAddObstacle)
			{
				if (AndroidManager.strinfoBuildMapStatusMsg == null)
				{
					mapStatus = 0;
					StartCoroutine(OnExitInit());
				}
				else 
				{
					AndroidManager.ins.CallJava("ReceiveMsg", "cancelSaveDialog");
					AndroidManager.strinfoBuildMapStatusMsg = null;
				}
			}
			else 
			{
				mapStatus = 0;
				StartCoroutine(OnExitInit());
			}
		}
		else
		{
			AndroidManager.ins.CallJava("ReceiveMsgMapSave", string.Empty);
		}
		saveMapTimeE = DateTime.Now.ToFileTimeUtc();
		print("end save map " + (saveMapTimeE - saveMapTimeS));
	}

	/// <summary>
	/// Appends one record with a trailing comma; for example, (401, 400, 249) appends
	/// {"locationx":401,"locationy":400,"value":249},.
	/// </summary>
	private void json(int locationx, int locationy, int value)
	{
		mapConentData.Append("{\"locationx\":"+ locationx +",\"locationy\":"+ locationy + ",\"value\":" + value +"},");
	}

	IEnumerator OnExitInit()
	{
		yield return true;
		exit();
	}

	/// <summary>
	/// Quits only when AndroidManager.strinfoexit equals "exit"; any other value keeps polling
	/// every frame.
	/// </summary>
	public void exit()
	{
		if (AndroidManager.strinfoexit != null && AndroidManager.strinfoexit.Equals("exit"))
		{
			Application.Quit();
		}
		else 
		{
			StartCoroutine(OnExitInit());
		}
	}

	/// <summary>
	/// Advances startRow by loadRow per frame from bottom towards top. With the defaults (bottom
	/// 350, top 450, loadRow 1) it takes 100 calls, and the one with startRow 449 finishes the
	/// load. That final call hides the loading animation, creates the role, widens the bounds by
	/// localLoadRow, starts the ring walk and starts every load and message poll.
	/// </summary>
	private void InitMap(int startRow, int loadRow)
	{
		int x = left;
		int y = startRow;
		int endY = startRow + loadRow;
		endY = endY < row ? endY : row;
		
		Vector3 v3 = new Vector3();
		v3.y = fRealCellSize * startRow;
		for (; y < endY; ++y)
		{
			x = left;
			for (; x < right; ++x)
			{
				
				v3.x = fRealCellSize * x;

			}
			
			v3.y += fRealCellSize;
			v3.x = left;
		}

		if (top - 1 != startRow)
		{
			StartCoroutine(OnInit(endY, iLoadDeltaTime));
		}
		else
		{
			print("InitMap_stop >>>>>>>>>>>>>>>>>>>>>>");
			AndroidManager.ins.CallJava("ReceiveMsg", "hiddenAnim");
			isExitShowDialog = true;
			loadFurnTimeStart = DateTime.Now.ToFileTimeUtc();
			print("start = " + loadFurnTimeStart);

			InitRole();
			// After this, left and bottom are 345 and right and top are 455, and the ring walk
			// begins with the left strip.
			left -= localLoadRow;
			bottom -= localLoadRow;
			top += localLoadRow;
			right += localLoadRow;
			localLoadRowX += (localLoadRow * 2);
			direction = "left";
			StartCoroutine(OnLocalData(left, localLoadRowY, iLoadRow));

			StartCoroutine(OnInitLoadMapLocation());
			StartCoroutine(OnInitLoadMapFurn());
			StartCoroutine(OnInitLoadMap());
			objUIRoot.SetActive(true);
			Drag.ins.showEditButton(false , "dddd");
			PutTheAsh.ins.hideControl(false);
			StartCoroutine(OnInitRobotLocation());
			isStartShowWifi = true;
			StartCoroutine(OnInitToDealMapStatus());
			// Sets up toDealFurnRegion so that its first message is the q_bule_20 outline phase.
			isContinue = true;
			isSetColor = false;
			StartCoroutine(OnInitToDealFurnRegion());
		}
	}

	IEnumerator OnInitRobotLocation()
	{
		yield return true;
		robotLocation();
	}

	/// <summary>
	/// Applies position-only reports {locationx, locationy, locationangle}. mapStatus 0 means
	/// UpdateRole only moves the role and camera and does not rewrite the grid. The poll never
	/// ends: the local copy is nulled after handling, so it always schedules itself again.
	/// </summary>
	private void robotLocation()
	{
		strinfoisReportLocation = AndroidManager.strinfoisReportLocation;
	print("strinfoisReportLocatio = " + AndroidManager.strinfoisReportLocation);
		if (strinfoisReportLocation != null)
		{
			JsonData locationJd = JsonMapper.ToObject(strinfoisReportLocation);
			LocationX = (int)locationJd["locationx"];
			LocationY = (int)locationJd["locationy"];
			LocationAngle = (int)locationJd["locationangle"];

			print("LocationX " + LocationX + " LocationY  LocationAngle " + LocationAngle);
			v3RolePos.x = LocationX;
			v3RolePos.y = LocationY;
			mapStatus = 0;

			if (role != null)
			{
				role.SetDirection(LocationAngle);
				
				UpdateRole();
				
			}
			else
			{
				InitRole();
			}
			strinfoisReportLocation = null;
		}
		// The shared field is cleared on every pass, including passes where it was already null.
		if (strinfoisReportLocation == null)
		{
			AndroidManager.strinfoisReportLocation = null;
			StartCoroutine(OnInitRobotLocation());
		}
	}

	/// <summary>
	/// Creates the charging pile, the hidden no-edit area and the role, then moves the camera to
	/// the role's cell. The camera z is set to 3 on this path.
	/// </summary>
	private void InitRole()
	{
		ChargingPileInit();
		noEditArea();
		GameObject objR = ConstTools.LoadPrefab("Role");
		if (objR != null)
		{
			role = objR.GetComponent<Role>();
			objR.transform.parent = transMapParent;
			
			UpdateRole();
		}
		Vector3 cameraPos = v3RolePos;
		cameraPos *= fRealCellSize;
		cameraPos.z = -8;
		// For example, role cell (400, 400) puts the camera at local (80, 80, 3).
		transCamera.localPosition = new Vector3(cameraPos.x, cameraPos.y, 3);
		role.SetDirection(0);
	}
	
	/// <summary>
	/// The charging pile is always placed at cell (400, 400), local (80, 80), regardless of
	/// reported positions.
	/// </summary>
	private void ChargingPileInit()
	{
		GameObject objR = ConstTools.LoadPrefab("ChargingPile");
		if (objR != null)
		{
			cpRole = objR.GetComponent<ChargingPile>();
			objR.transform.parent = transMapParent;
		}
		v3ChargingPileRolePos.x = 400;
		v3ChargingPileRolePos.y = 400;
		Vector3 rolePos = v3ChargingPileRolePos;
		rolePos *= fRealCellSize;
		rolePos.z = 0;
		cpRole.transform.localPosition = rolePos;
	}

	/// <summary>
	/// Placed at cell (399.5, 402.5), local (79.9, 80.5), and kept hidden until OnNoEditArea
	/// flashes it.
	/// </summary>
	private void noEditArea()
	{
		noEditAreaRole = ConstTools.LoadPrefab("NoEditArea");
		if (noEditAreaRole != null)
		{
			neaRole = noEditAreaRole.GetComponent<NoEditArea>();
			noEditAreaRole.transform.parent = transMapParent;
		}
		v3NoEditAreaRolePos.x = 399.5f;
		v3NoEditAreaRolePos.y = 402.5f;
		Vector3 rolePos = v3NoEditAreaRolePos;
		rolePos *= fRealCellSize;
		rolePos.z = 0;
		neaRole.transform.localPosition = rolePos;
		noEditAreaRole.SetActive(false);
	}

	IEnumerator OnInit(int startRow, float time)
	{

		yield return true;

		InitMap(startRow, iLoadRow);
	}

	/// <summary>
	/// Dispatches one ring-walk step by direction: the left and right strips step through columns
	/// in localLoadingX, and the top and bottom strips step through rows in localLoadingY.
	/// </summary>
	IEnumerator OnLocalData(int startRow, int LoadRow, int iLoadRow)
	{
		yield return true;
		if (direction.Equals("left"))
		{
			localLoadingX(startRow, LoadRow, iLoadRow);
		}
		else if(direction.Equals("right"))
		{
			localLoadingX(startRow, LoadRow, iLoadRow);
		}
		else if (direction.Equals("top"))
		{
			localLoadingY(startRow, LoadRow, iLoadRow);
		}
		else if (direction.Equals("bottom"))
		{
			localLoadingY(startRow, LoadRow, iLoadRow);
		}
	}

	/// <summary>
	/// Steps one column per frame through a vertical strip of the ring. The left strip runs from
	/// left to left + localLoadRow - 1, then the right strip from right - localLoadRow to right -
	/// 1, then the walk moves to the top strip. With left 345, right 455 and step 5, those are
	/// columns 345 to 349, then 450 to 454.
	/// </summary>
	private void localLoadingX(int startRow, int mlocalLoadRowY, int iLoadRow)
	{
		try 
		{
			int y = 0;
			if (direction.Equals("left") || direction.Equals("right"))
			{
				y = bottom + localLoadRow;
			}
			
			int x = y;
			int endY = startRow;
			int endX = startRow + iLoadRow;
			endX = endX < row ? endX : row;
			
			Vector3 v3 = new Vector3();
			v3.x = fRealCellSize * startRow;
			v3.y = fRealCellSize * y;
			for (; endY < endX; ++endY)
			{
				x = y;
				for (; x < y + mlocalLoadRowY; ++x)
				{
				}
				v3.x += fRealCellSize;
				v3.y = y;
			}
			// Like InitMap, the strip ends only when startRow hits the exact end column, so each
			// column must be visited one at a time.
			if (direction.Equals("right"))
			{
				if (right - 1 != startRow)
				{
					StartCoroutine(OnLocalData(endX, localLoadRowY, iLoadRow));
				}
				else 
				{
					direction = "top";
					StartCoroutine(OnLocalData(top - localLoadRow, localLoadRowX, iLoadRow));
				}
			}
			else if (direction.Equals("left"))
			{
				if (left + localLoadRow - 1 != startRow)
				{
					StartCoroutine(OnLocalData(endX, localLoadRowY, iLoadRow));
				}
				else if (direction.Equals("left"))
				{
					direction = "right";
					StartCoroutine(OnLocalData(right - localLoadRow, localLoadRowY, iLoadRow));
				}
			}
		} 
		catch (Exception)
		{
			print("Exception 22222");
			AndroidManager.ins.CallJava("ReceiveMsg", "exceptionQuit");
		}
	}

	/// <summary>
	/// Steps one row per frame through a horizontal strip: the top strip from top - localLoadRow to
	/// top - 1, then the bottom strip from bottom to bottom + localLoadRow - 1. After the bottom
	/// strip, the ring widens and the walk starts again on the left while left is above 0.
	/// </summary>
	private void localLoadingY(int startRow, int mlocalLoadRowX, int iLoadRow)
	{
		try 
		{
			int y = 0;
			if (direction.Equals("top") || direction.Equals("bottom"))
			{
				y = left;
			}
			
			int x = y;
			int endY = startRow;
			int endX = startRow + iLoadRow;
			endX = endX < row ? endX : row;
			
			Vector3 v3 = new Vector3();
			v3.y = fRealCellSize * startRow;
			v3.x = fRealCellSize * y;
			for (; endY < endX; ++endY)
			{
				x = y;
				for (; x < y + mlocalLoadRowX; ++x)
				{
				}
				v3.y += fRealCellSize;
				v3.x = y;
			}
			if (direction.Equals("top"))
			{
				if (top - 1 != startRow)
				{
					StartCoroutine(OnLocalData(endX, localLoadRowX, iLoadRow));
				}
				else 
				{
					direction = "bottom";
					StartCoroutine(OnLocalData(bottom, localLoadRowX, iLoadRow));
				}
			}
			else if (direction.Equals("bottom"))
			{
				if (bottom + localLoadRow - 1 != startRow)
				{
					StartCoroutine(OnLocalData(endX, localLoadRowX, iLoadRow));
				}
				else if (left > 0)
				{
					// Starting from left 345 with step 5, there are 69 widenings before left
					// reaches 0. The last ring then has right and top at 800, so its outer strips
					// end at 799 and the walk stops.
					left -= localLoadRow;
					bottom -= localLoadRow;
					top += localLoadRow;
					right += localLoadRow;
					localLoadRowY += (localLoadRow * 2);
					localLoadRowX += (localLoadRow * 2);
					direction = "left";
					StartCoroutine(OnLocalData(left, localLoadRowY, iLoadRow));
				}
			}
		} 
		catch (Exception)
		{
			print("Exception 333333");
			AndroidManager.ins.CallJava("ReceiveMsg", "exceptionQuit");
		}
	}

	/// <summary>
	/// Runs every frame. It records the touch count, repeats Move for a held direction every 20
	/// frames, sends "Stop" when all touches lift, opens the exit dialog on Escape once loading is
	/// done, starts a scan-rectangle blink for a new scan message, applies the version flag to
	/// isOpenAddObstacle and starts the no-edit-area flash.
	/// </summary>
	private void Update()
	{
		count = Input.touchCount;
		print("count======" + count);
		// sum counts frames while pressed; at 30 fps, 20 frames gives a Move about every 0.67 s.
		if (isTouch)
		{
			sum++;
			if (sum == MAP_INTERVAL_MULTIPLE)
			{
				if (dir_direction == Enum_MoveDir.Up)
				{
					Move(Enum_MoveDir.Up);
				}
				else if (dir_direction == Enum_MoveDir.Left)
				{
					Move(Enum_MoveDir.Left);
				}
				else if (dir_direction == Enum_MoveDir.Right)
				{
					Move(Enum_MoveDir.Right);
				}
				else if (dir_direction == Enum_MoveDir.Down)
				{
					Move(Enum_MoveDir.Down);
				}
				sum = 0;
			}
		}
		// Escape opens the dialog only once until OnDetermine or OnCancel clears isExit.
		if (isExitShowDialog)
		{
			if (Input.GetKey(KeyCode.Escape))
			{
				print("Unity...............................................................");
				if (!isExit)
				{
					exitAppDialog();
					isExit = true;
				}
				
			}
		}
		if (isTouch)
		{
			if (count == 0)
			{
				dir_direction = Enum_MoveDir.Stop;
				AndroidManager.ins.CallJava("ReceiveMsg", dir_direction.ToString());
				isTouch = false;
			}
		}
		// Only one blink runs at a time. A scan message that arrives during a blink stays in the
		// field until the current blink ends.
		if (!isScRect)
		{
			if (AndroidManager.strinfoFurnRegionScMsg != null && !AndroidManager.strinfoFurnRegionScMsg.Equals(string.Empty))
			{
				// Any pending navigation state is dropped, since toDealCycle treats a pending one
				// as the signal to clear the path and markers.
				AndroidManager.strinfoCogNavStateMsg = null;
				sumSc = 0;
				StartCoroutine(OnInitToDealRectSc());
				isScRect = true;
				AndroidManager.strinfoFurnRegionScMsg = null;
			}
		}
		// Any value other than "false" turns obstacle editing on, and the message is consumed.
		if (AndroidManager.strinfoVersionNumberMsg != null)
		{
			if (AndroidManager.strinfoVersionNumberMsg.Equals("false"))
			{
				isOpenAddObstacle = false;
			}
			else 
			{
				isOpenAddObstacle = true;
			}
			AndroidManager.strinfoVersionNumberMsg = null;
		}
		if (isShowNoEditArea)
		{
			StartCoroutine(OnNoEditArea());
			isShowNoEditArea = false;
		}
	}

	/// <summary>
	/// Unity calls this both on pause and on resume. Each direction button that has an instance
	/// resets its state through setButtonStatu.
	/// </summary>
	private void OnApplicationPause()
	{
		print("OnApplicationPause :::::: ");
		if (ButStatuBottom.ins != null)
		{
			ButStatuBottom.ins.setButtonStatu();
		}
		if (ButStatuLeft.ins != null)
		{
			ButStatuLeft.ins.setButtonStatu();
		}
		if (ButStatuLeft90.ins != null)
		{
			ButStatuLeft90.ins.setButtonStatu();
		}
		if (ButStatuRight.ins != null)
		{
			ButStatuRight.ins.setButtonStatu();
		}
		if (ButStatuRight90.ins != null)
		{
			ButStatuRight90.ins.setButtonStatu();
		}
		if (ButStatuUp.ins != null)
		{
			ButStatuUp.ins.setButtonStatu();
		}
	}
	/// <summary>
	/// Two-step flash: the first call shows the area on the next frame, sets isMsg1 and starts
	/// itself again, and the second hides it after one second. It does nothing if the area has not
	/// been created.
	/// </summary>
	IEnumerator OnNoEditArea()
	{
		print("noEditAreaRole " + noEditAreaRole + " isMsg1 " + isMsg1);
		if (noEditAreaRole != null)
		{
			if (!isMsg1)
			{
				yield return true;
				noEditAreaRole.SetActive(true);
				isMsg1 = true;
				StartCoroutine(OnNoEditArea());
			}
			else
			{
				yield return new WaitForSeconds(1f);
				noEditAreaRole.SetActive(false);
				isMsg1 = false;
			}
		}

	}
	
	/// <summary>
	/// Builds the exit dialog once, parented at the origin with unit scale and with its confirm and
	/// cancel callbacks wired, then shows it and tells Java "exitApp".
	/// </summary>
	public void exitAppDialog()
	{
		if (objBar == null)
		{
			objBar = ConstTools.LoadPrefab("ExitBar");
			objBar.transform.parent = transBarParent;
			objBar.transform.localPosition = Vector3.zero;
			objBar.transform.localScale = Vector3.one;
			DialogBar bar = objBar.GetComponent<DialogBar>();
			bar.OnDetermine = OnDetermine;
			bar.OnCancel = OnCancel;
		}
		objBar.SetActive(true);
		AndroidManager.ins.CallJava("ReceiveMsg", "exitApp");
	}
	
	/// <summary>
	/// Confirming sends "Back" to Java and hides the dialog; it does not quit the application here.
	/// </summary>
	public void OnDetermine()
	{
		AndroidManager.ins.CallJava("ReceiveMsg", "Back");
		objBar.SetActive(false);
		isExit = false;
	}
	
	public void OnCancel()
	{
		objBar.SetActive(false);
		isExit = false;
	}

	/// <summary>
	/// Starts a held movement: it sends the direction name (for example "Up") to Java and arms the
	/// repeat in Update. Two or more touches cancel any movement with "Stop" instead.
	/// </summary>
	public void OnPressed(Enum_MoveDir dir)
	{
		count = Input.touchCount;
		print("OnPressed count " + count);
		if (count >= 2)
		{
			dir_direction = Enum_MoveDir.Stop;
			AndroidManager.ins.CallJava("ReceiveMsg", dir_direction.ToString());
			isTouch = false;
			return;
		}
		print("OnPressed " + dir);
		dir_direction = dir;
		AndroidManager.ins.CallJava("ReceiveMsg", dir.ToString());
		isTouch = true;
	}
	
	/// <summary>
	/// Sends "Stop" only if a press is active, so a release without a matching press sends nothing.
	/// </summary>
	public void OnRelease(Enum_MoveDir dir)
	{
		count = Input.touchCount;
		print("OnRelease count " + count);
		if (isTouch)
		{
			dir_direction = Enum_MoveDir.Stop;
			AndroidManager.ins.CallJava("ReceiveMsg", dir_direction.ToString());
			print("OnRelease " + dir_direction);
			isTouch = false;
		}
		
	}

	public void MoveUp()
	{
		Move(Enum_MoveDir.Up);
	}

	public void MoveRight()
	{
		Move(Enum_MoveDir.Right);
	}

	public void MoveLeft()
	{
		Move(Enum_MoveDir.Left);
	}
	
	public void MoveDown()
	{
		Move(Enum_MoveDir.Down);
	}
	
	public void MoveStop()
	{
		Move(Enum_MoveDir.Stop);
	}

	/// <summary>
	/// Clears the drag flag and resets v3RolePos to the last reported cell, so the next UpdateRole
	/// moves the camera to follow the role again.
	/// </summary>
	private void Move(Enum_MoveDir dir)
	{
		print("Drag.isOnDrag 11111 " + Drag.isOnDrag);
		Drag.isOnDrag = false;
		
		v3RolePos.x = LocationX;
		v3RolePos.y = LocationY;
	}

	/// <summary>
	/// Moves the role to its cell times fRealCellSize and, unless the map is being dragged, moves
	/// the camera there while keeping its z. With mapStatus 1 and a valid window, it writes mMap
	/// into the grid and schedules UpdateGrid 0.1 s later.
	/// </summary>
	private void UpdateRole()
	{
		if (role != null)
		{
			
			
			rolePos = v3RolePos;
			rolePos *= fRealCellSize;
			role.transform.localPosition = rolePos;
			print("Drag.isOnDrag 2222 " + Drag.isOnDrag);
			if (!Drag.isOnDrag)
			{
				transCamera.localPosition = new Vector3(rolePos.x, rolePos.y, transCamera.localPosition.z);

				print("transCamera.localPosition.x" + transCamera.localPosition.x + " transCamera.localPosition.y " + transCamera.localPosition.y + " transCamera.localPosition.z " + transCamera.localPosition.z);
			}


			// x and y are crossed over here: foboX takes the y coordinate and foboY the x
			// coordinate.
			foboX = (int)v3RolePos.y;
			foboY = (int)v3RolePos.x;
			
			print("mapStatus " + mapStatus);
			if (mapStatus == 1 && isUpdateWindowInMap())
			{
				
				int h = 0;
				// mMap is read row by row: j from the top row down and i from the left column
				// right. For example, lineSum 3 at (10, 20) puts mMap[0..2] into y 20, x 10 to 12,
				// and mMap[3..5] into y 19.
				for (int j = map_left_top_y; j > map_left_top_y - lineSum; j --)
				{
					for (int i = map_left_top_x; i < map_left_top_x + lineSum; i ++)
					{
						// A 0 in the update becomes 2, so cells the robot reports are never stored
						// as the unexplored value 0.
						if (mMap[h] == 0)
						{
							arrMapData[i, j] = 2;
						}
						else
						{
							arrMapData[i, j] = mMap[h];
						}
						h ++;
					}
				}
				mStartRow = map_left_top_x;
				
				mStartRowY = map_left_top_y;
				StartCoroutine(OnLoad(mStartRow, mStartRowY, iLoadRow));
			}
		}
	}

	IEnumerator OnLoad(int mStartRow, int mStartRowY, int iLoadRow)
	{
		yield return new WaitForSeconds(0.1f);
		UpdateGrid(mStartRow, mStartRowY, iLoadRow);
	}

	/// <summary>
	/// Draws the lineSum x lineSum window: it creates missing nodes and paints 2 or 0xf8 as
	/// floor-20, low bits 7 as obstacles_bg and low bits 1 as black_20. Cells with other values
	/// keep their current sprite.
	/// </summary>
	private void UpdateGrid(int startRow, int startRowY, int iLoadRow)
	{
		int startline = startRow;
		int startcolumn = startRowY;
		
		int endcolumn = startRowY - lineSum;
		
		startcolumn = startRowY;
		for (; startcolumn > endcolumn; --startcolumn)
		{
			pos = new Vector3();
			pos.y = fRealCellSize * startcolumn;
			pos.x = fRealCellSize * startRow;
			startline = startRow;
			for (; startline < startRow + lineSum; ++startline)
			{
				if (arrMapCell[startline, startcolumn] == null)
				{
					objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
					objNewGameObject = objNew.FindChild("MapNodeSprite");
					arrMapCell[startline, startcolumn] = objNewGameObject.GetComponent<tk2dSprite>();
					objNew.localScale = Vector3.one;
					objNew.localPosition = pos;
				}

				// 0xf8 is tested exactly before the cost bits because its low bits are 0.
				if (arrMapData[startline, startcolumn] == 0x02 || arrMapData[startline, startcolumn] == 0xf8)
				{
					if (objNewGameObject != null)
					{
						arrMapCell[startline, startcolumn].SetSprite("floor-20");
						pos.x += fRealCellSize;
					}
				}
				else if ((arrMapData[startline, startcolumn] & 7) == NAVI_GRID_COST_UNKNOWN)
				{
					if (objNewGameObject != null)
					{
						arrMapCell[startline, startcolumn].SetSprite("obstacles_bg");
						pos.x += fRealCellSize;
					}
				}
				else if ((arrMapData[startline, startcolumn] & 7) == NAVI_GRID_COST_BARRIER)
				{
					if (objNewGameObject != null)
					{
						arrMapCell[startline, startcolumn].SetSprite("black_20");
						pos.x += fRealCellSize;
					}
				}
			}
		}
		// After a redraw, a pending optimization start is answered with "optimizationDoor" and
		// consumed, so it is reported once.
		if (AndroidManager.strinfoStartOptimization != null)
		{
			AndroidManager.ins.CallJava("ReceiveMsg", "optimizationDoor");
			AndroidManager.strinfoStartOptimization = null;
		}
	}

	/// <summary>
	/// Draws the whole 800 x 800 grid after a saved map is loaded, using the same code-to-sprite
	/// rules as LoadOptMapDate. It then tells Java loading is done, runs a clear request deferred
	/// as "maybe", and sets isClearMap so later "true" clicks in OnNewMap also poll for a clear.
	/// </summary>
	public void LoadMapDate()
	{
		try 
		{
			for (int i = MAP_MAX_EFFECTIVE_X - 1 ; i >= 0 ; --i)
			{
				posMap = new Vector3();
				posMap.x = fRealCellSize * i;
				for (int j = MAP_MAX_EFFECTIVE_Y - 1; j >= 0 ; --j)
				{
					if (arrMapData[i, j] == 0x02 || arrMapData[i, j] == 0xf8)
					{
						posMap.y = fRealCellSize * j;
						objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
						objNewGameObject = objNew.FindChild("MapNodeSprite");
						arrMapCell[i, j] = objNewGameObject.GetComponent<tk2dSprite>();
						objNew.localScale = Vector3.one;
						objNew.localPosition = posMap;
						arrMapCell[i, j].SetSprite("floor-20");
					}
					else if ((arrMapData[i, j] & 7) == NAVI_GRID_COST_UNKNOWN)
					{
						posMap.y = fRealCellSize * j;
						objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
						objNewGameObject = objNew.FindChild("MapNodeSprite");
						arrMapCell[i, j] = objNewGameObject.GetComponent<tk2dSprite>();
						objNew.localScale = Vector3.one;
						objNew.localPosition = posMap;
						arrMapCell[i, j].SetSprite("obstacles_bg");
					}
					else if ((arrMapData[i, j] & 7) == NAVI_GRID_COST_BARRIER)
					{
						posMap.y = fRealCellSize * j;
						objNew = ConstTools.LoadPrefab("Main", strMapNodeName, transMapParent);
						objNewGameObject = objNew.FindChild("MapNodeSprite");
						arrMapCell[i, j] = objNewGameObject.GetComponent<tk2dSprite>();
						objNew.localScale = Vector3.one;
						objNew.localPosition = posMap;
						arrMapCell[i, j].SetSprite("black_20");
					}
				}
			}
		} 
		catch (System.Exception)
		{
			print("Exception 44444");
			AndroidManager.ins.CallJava("ReceiveMsg", "exceptionQuit");
		}

		print("ReceiveIsLoadEndMsg start");
		if (isOpenAddObstacle)
		{
			isEditGray = true;
		}
		AndroidManager.ins.CallJava("ReceiveIsLoadEndMsg", "noLoading");
		// Values other than "maybe" are left in the field for ClearMap to read later.
		if (AndroidManager.strinfoClearMap != null)
		{
			if (AndroidManager.strinfoClearMap.Equals("maybe"))
			{
				AndroidManager.strinfoClearMap = null;
				StartCoroutine(OnClearMapInit());
			}
		}
		isClearMap = true;
		print("ReceiveIsLoadEndMsg end");
	}

	/// <summary>
	/// Places a named room tag at the robot's cell. When obstacle editing is on, the cell must be
	/// in the grid, explored and not a barrier, otherwise Java gets "notProbe" or "Obstacle". The
	/// tag is recorded in listLocation with type "1" and reported to Java through ReceiveTagMsg,
	/// with coordinates and angle sent as strings.
	/// </summary>
	public void RoomTag(string str)
	{
		if (isOpenAddObstacle)
		{
			if (!isInMap(LocationX, LocationY) || ((arrMapData[LocationX, LocationY] & 7) == NAVI_GRID_COST_UNKNOWN) || (arrMapData[LocationX, LocationY] == 0))
			{
				AndroidManager.ins.CallJava("ReceiveMsg", "notProbe");
				return;
			}
			else
			{
				if ((arrMapData[LocationX, LocationY] & 7) == NAVI_GRID_COST_BARRIER)
				{
					AndroidManager.ins.CallJava("ReceiveMsg", "Obstacle");
					return ;
				}
			}
		}
		GameObject objR = ConstTools.LoadPrefab("RoomTag");
		if (objR != null)
		{
			Room = objR.GetComponent<TagRoom>();
			objR.transform.parent = transMapParent;

			v3RoomPos.x = LocationX;
			v3RoomPos.y = LocationY;
			Vector3 roomPos = v3RoomPos;
			roomPos *= fRealCellSize;
			roomPos.z = 0;
			Room.transform.localPosition = roomPos;
			Room.RoomTag(str);
			AndroidManager.strinfoCustom = null;
			// Type "1" is the only type loadLocation draws as a room tag when the map is reloaded.
			LocatonBean bean = new LocatonBean();
			bean.location_name = str;
			bean.location_type = "1";
			bean.location_x = LocationX.ToString();
			bean.location_y = LocationY.ToString();
			bean.location_angle = LocationAngle.ToString();
			listLocation.Add(bean);
			AndroidManager.ins.CallJava("ReceiveTagMsg", str, LocationX.ToString(), LocationY.ToString(), LocationAngle.ToString(), "1");

			print("lx..... " + LocationX + " ly......." + LocationY);
		}
	}

	public IEnumerator OnCustomStr()
	{
		yield return new WaitForSeconds(0);
		IsCustomStr();
	}

	/// <summary>
	/// Polls each frame (WaitForSeconds(0) still yields) until a custom name arrives. "cancel" ends
	/// the poll without placing a tag, and any other text becomes the tag name.
	/// </summary>
	public void IsCustomStr()
	{
		if (AndroidManager.strinfoCustom == null)
		{
			StartCoroutine(OnCustomStr());
		}
		else
		{
			if (!AndroidManager.strinfoCustom.Equals("cancel"))
			{
				RoomTag(AndroidManager.strinfoCustom);
			}

		}
	}

	/// <summary>
	/// Draws a room tag for each listLocation entry of type "1", iterating from the end and scaling
	/// the stored cell coordinates to world units. A coordinate that does not parse reports
	/// "exceptionQuit".
	/// </summary>
	public void loadLocation()
	{
		try 
		{
			for (int i = listLocation.Count - 1; i >= 0; i--)
			{
				if (listLocation[i].location_type.Equals("1"))
				{
					GameObject objR = ConstTools.LoadPrefab("RoomTag");
					if (objR != null)
					{
						Room = objR.GetComponent<TagRoom>();
						objR.transform.parent = transMapParent;
						
						v3RoomPos.x = float.Parse(listLocation[i].location_x);
						v3RoomPos.y = float.Parse(listLocation[i].location_y);
						Vector3 roomPos = v3RoomPos;
						roomPos *= fRealCellSize;
						roomPos.z = 0;
						Room.transform.localPosition = roomPos;
						Room.RoomTag(listLocation[i].location_name);
					}
				}
			}
		} 
		catch (System.Exception)
		{
			print("Exception 555555");
			AndroidManager.ins.CallJava("ReceiveMsg", "exceptionQuit");
		}
	}
	

	/// <summary>
	/// Places a furniture tag relative to cell (400, 400), local (80, 80), offset by (offsetx,
	/// offsety) / 100 and rotated about z by furnAngle.z. For example, an offset of (500, -300)
	/// gives local (75, 83).
	/// </summary>
	public void FurnTag(float offsetx, float offsety, int FurnitureType, Vector3 furnAngle)
	{
		GameObject objR = ConstTools.LoadPrefab("FurnitrueTag");
		if (objR != null)
		{
			furn = objR.GetComponent<FurnitrueTag>();
			furn.setFurniture(FurnitureType);
			objR.transform.parent = transMapParent;
			print("offsetx " + offsetx/100 + " offsety  " + offsety/100);
			v3FurnPos.x = 400;
			v3FurnPos.y = 400;
			Vector3 roomPos = v3FurnPos;
			roomPos *= fRealCellSize;
			roomPos.z = 0;
			roomPos.x -= offsetx/100;
			roomPos.y -= offsety/100;
			furn.transform.localPosition = roomPos;
			furn.transform.eulerAngles = new Vector3(0, 0, furnAngle.z);
			print("FurnPos.x " + roomPos.x + "  FurnPos.x " + roomPos.y);
			// The bean stores the final local position, not a cell coordinate, and furn_index is
			// not assigned; loadMapFurnStrat uses such positions directly.
			FurnitureBean bean = new FurnitureBean();
			bean.furn_x = roomPos.x.ToString();
			bean.furn_y = roomPos.y.ToString();
			bean.furn_v = FurnitureType;
			bean.furn_angle = furnAngle.z.ToString();
			listFurn.Add(bean);
		}
	}
	
	/// <summary>
	/// Redraws listFurn: entries with furn_v -1 become door tags and the rest become furniture
	/// tags. Any parse failure reports "exceptionQuit".
	/// </summary>
	public void loadMapFurnStrat()
	{
		try 
		{
			for (int i = 0; i < listFurn.Count; i++)
			{
				if (listFurn[i].furn_v == -1)
				{
					GameObject objR = ConstTools.LoadPrefab("Tag");
					if (objR != null)
					{
						Door = objR.GetComponent<AreaTag>();
						objR.transform.parent = transMapParent;
					}
					// Door coordinates below 800 are treated as cells. Larger ones are raw values
					// from door messages and are divided by 120 first, so 48120 becomes 401.
					if (float.Parse(listFurn[i].furn_x) < MAP_MAX_EFFECTIVE_X && float.Parse(listFurn[i].furn_y) < MAP_MAX_EFFECTIVE_Y)
					{
						v3DoorPos.x = float.Parse(listFurn[i].furn_x);
						v3DoorPos.y = float.Parse(listFurn[i].furn_y);
					}
					else 
					{
						v3DoorPos.x = float.Parse(listFurn[i].furn_x) / 120;
						v3DoorPos.y = float.Parse(listFurn[i].furn_y) / 120;
					}
					Vector3 doorPos = v3DoorPos;
					doorPos *= fRealCellSize;
					doorPos.z = 0;
					Door.transform.localPosition = doorPos;
					Door.DoorTag(float.Parse(listFurn[i].furn_angle), listFurn[i].furn_index);
				}
				else
				{
					GameObject objR = ConstTools.LoadPrefab("FurnitrueTag");
					if (objR != null)
					{
						furn = objR.GetComponent<FurnitrueTag>();
						furn.setFurniture(listFurn[i].furn_v);
						objR.transform.parent = transMapParent;
						// Furniture coordinates are used as local positions without scaling,
						// matching the positions FurnTag stores.
						v3FurnPos.x = float.Parse(listFurn[i].furn_x);
						v3FurnPos.y = float.Parse(listFurn[i].furn_y);
						objR.transform.localPosition = v3FurnPos;
						furn.transform.eulerAngles = new Vector3(0, 0, float.Parse(listFurn[i].furn_angle));
					}
				}
			}
		} 
		catch (System.Exception)
		{
			print("Exception 11111");
			AndroidManager.ins.CallJava("ReceiveMsg", "exceptionQuit");
		}
	}

	/// <summary>
	/// First step of the save chain: serializes listFurn as {"furnJson":[...]}, or sends an empty
	/// string if nothing has ever been added, then calls SaveMapLocation, which in turn calls
	/// SaveDate.
	/// </summary>
	public void SaveMapFurn()
	{
		saveFurnTimeS = DateTime.Now.ToFileTimeUtc();
		print("start save Furn " + saveFurnTimeS);
		mapfConent = string.Empty;
		mapConentFurn = new StringBuilder();
		for (int i = 0; i < listFurn.Count; i++)
		{
			fJson(listFurn[i].furn_x, listFurn[i].furn_y, listFurn[i].furn_v, listFurn[i].furn_index, listFurn[i].furn_angle);
			furnSum = 1;
		}
		// furnSum is not reset between saves, so after one non-empty save an empty list sends
		// {"furnJson":[]}, because the trim index is clamped to 0.
		if (furnSum == 1)
		{
			int lastDot = mapConentFurn.Length - 1;
			if (lastDot < 0)
			{
				lastDot = 0;
			}
			
			mapfConent = mapConentFurn.ToString().Substring(0, lastDot);
			furnJson = fHead + mapfConent + fTail;
			
			AndroidManager.ins.CallJava("ReceiveMsgMapFurnSave", furnJson);
		}

		else
		{
			AndroidManager.ins.CallJava("ReceiveMsgMapFurnSave", string.Empty);
		}
		saveFurnTimeE = DateTime.Now.ToFileTimeUtc();
		print("end save Furn " + (saveFurnTimeE - saveFurnTimeS));
		SaveMapLocation();
	}
	
	/// <summary>
	/// Coordinates and angle are written as quoted strings and furn_v and furn_index as numbers,
	/// matching the casts in loadMapFurn.
	/// </summary>
	private void fJson(string furn_x, string furn_y, int furn_v, int furn_index, string furn_angle)
	{
		mapConentFurn.Append("{\"furn_x\":\"" + furn_x + "\",\"furn_y\":\"" + furn_y + "\",\"furn_v\":"+ furn_v + ",\"furn_index\":" + furn_index + ",\"furn_angle\":\"" + furn_angle + "\"},");
	}

	/// <summary>
	/// Second step of the save chain: serializes listLocation as {"locationJson":[...]} and then
	/// calls SaveDate.
	/// </summary>
	public void SaveMapLocation()
	{
		saveLocationTimeS = DateTime.Now.ToFileTimeUtc();
		print("start save Location " + saveLocationTimeS);
		maplConent = string.Empty;
		mapConentLt = new StringBuilder();
		
		for (int i = 0; i < listLocation.Count; i++)
		{
			lJson(listLocation[i].location_name, listLocation[i].location_type, listLocation[i].location_x, listLocation[i].location_y, listLocation[i].location_angle);
			locationSum = 1;
		}
		if (locationSum == 1)
		{
			int lastDot = mapConentLt.Length - 1;
			if (lastDot < 0)
			{
				lastDot = 0;
			}
			
			maplConent= mapConentLt.ToString().Substring(0, lastDot);
			locationJson = lHead + maplConent + lTail;
			
			AndroidManager.ins.CallJava("ReceiveMsgMapLocationSave", locationJson);
		}
		
		else
		{
			AndroidManager.ins.CallJava("ReceiveMsgMapLocationSave", string.Empty);
		}
		saveLocationTimeE = DateTime.Now.ToFileTimeUtc();
		print("end save Location " + (saveLocationTimeE - saveLocationTimeS));
		SaveDate();
	}

	/// <summary>
	/// Every field is written as a quoted string with no escaping, matching the string casts in
	/// loadMapLocation.
	/// </summary>
	private void lJson(string location_name, string location_type, string location_x, string location_y, string location_angle)
	{
		mapConentLt.Append("{\"location_name\":\"" + location_name + "\",\"location_type\":\"" + location_type + "\",\"location_x\":\"" + location_x + "\",\"location_y\":\"" + location_y + "\",\"location_angle\":\"" + location_angle + "\"},");
	}

	/// <summary>
	/// Centres the camera on the robot's cell (the 0.2 factor equals fRealCellSize at cellSize 20)
	/// and sends "left_angle". Two or more touches send "Stop" instead.
	/// </summary>
	public void leftAngle()
	{
		count = Input.touchCount;
		if (count >= 2)
		{
			dir_direction = Enum_MoveDir.Stop;
			AndroidManager.ins.CallJava("ReceiveMsg", dir_direction.ToString());
			return;
		}
		// For example, robot cell (401, 400) moves the camera to (80.2, 80) and keeps its z.
		transCamera.localPosition = new Vector3(LocationX * 0.2f, LocationY * 0.2f, transCamera.localPosition.z);
		AndroidManager.ins.CallJava("ReceiveMsg", "left_angle");
	}

	/// <summary>
	/// Same as leftAngle with "right_angle", except the touch test uses count as last stored by
	/// Update or a button handler rather than reading it again, and it also clears isTouch.
	/// </summary>
	public void rightAngle()
	{
		if (count >= 2)
		{
			dir_direction = Enum_MoveDir.Stop;
			AndroidManager.ins.CallJava("ReceiveMsg", dir_direction.ToString());
			isTouch = false;
			return;
		}
		transCamera.localPosition = new Vector3(LocationX * 0.2f, LocationY * 0.2f, transCamera.localPosition.z);
		AndroidManager.ins.CallJava("ReceiveMsg", "right_angle");
	}
}
