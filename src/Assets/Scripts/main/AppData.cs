/*
 * Holds the game's shared state in one partial class derived from SaveRecorder: forms, resource
 * managers, save properties, loaded tables of items, events, characters and chips, live object
 * lists, and scratch arrays. Fields are public and filled in elsewhere. Most reference fields
 * start null, while a few Vectors and arrays are created at construction. Static members are
 * shared by every instance.
 */
using UnityEngine;
using bririlin;
using bririlin.unity;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.util;
using form;
using data;
using game;

// ゲームで使う各種データを保持するクラス
namespace main {
	public partial class AppData : SaveRecorder {
		/// <summary>
		/// Static but not const, so addrSC_ takes its length from whatever value this has when an
		/// instance is built. At 0 that array is empty.
		/// </summary>
		public static int RES_END = 0;				// リソースの最終番号
		/// <summary>
		/// Second dimension of gameObjectPool_, read when each instance is constructed.
		/// </summary>
		public static int GOBJP_END = 9;			// ゲームオブジェクトの最終番号
		
		/// <summary>
		/// Type codes from 0 to 9, one per kind of game object.
		/// </summary>
		public const int GOBJTYPE_FUKIDASHI = 0;
		public const int GOBJTYPE_HUMAN = 1;
		public const int GOBJTYPE_MAPCHIP = 2;
		public const int GOBJTYPE_MAPCHIP_LOW = 3;
		public const int GOBJTYPE_GAME = 4;
		public const int GOBJTYPE_COM = 5;
		public const int GOBJTYPE_SATISFACTION = 6;
		public const int GOBJTYPE_LANTERN = 7;
		public const int GOBJTYPE_CAMERA = 8;
		public const int GOBJTYPE_LODGING_NEXT = 9;
		public const int ZLOW = 100;
		
		public BootForm frmBoot_ = null;
		public TitleForm frmTitle_ = null;
		public GameForm frmGame_ = null;
		
		public ResourceManager resCom_ = null;
		public ResourceManager resBody_ = null;
		public int[] bodyHeadHeight_ = null;
		public ResourceManager resHead_ = null;
		public ResourceManager resResident_ = null;
		public ResourceManager resGame_ = null;
		public ResourceManager resGuide_ = null;
		public ResourceManager resSound_ = null;
		/// <summary>
		/// Allocated with RES_END slots when the instance is created, so changing RES_END later
		/// does not resize it.
		/// </summary>
		public int[] addrSC_ = new int[RES_END];
		
		public Property sysSave_ = null;
		public Property save_ = null;

		/// <summary>
		/// Created up front, unlike most other Vectors here, so it can be used before any load step
		/// runs.
		/// </summary>
		public Vector popupMessages_ = new Vector();
		public Vector popupScriptBuffer_ = null;
		
		/// <summary>
		/// Static, so every AppData instance shares one talk table.
		/// </summary>
		public static string[] talks_ = null;
		
		/// <summary>
		/// Starts as an empty array rather than null, so Length can be read before models are
		/// loaded.
		/// </summary>
		public ChipModel[] chipModels_ = new ChipModel[0];
		public int[] newsTypes_ = null;
		public string[] newsTitles_ = null;
		public string[] newsTexts_ = null;
		public Map map_ = null;
		public int[] haveChipModels_ = null;
		public ResourceManager resChip_ = null;
		public ResourceManager resChipSeason_ = null;
		public int loadedChipResourceSeason_;
		public string[] manualTexts_ = null;
		
		public CategoryData[] categoryData_ = null;
		public ItemData[] itemData_ = null;
		public int[] stock_ = null;
		public InvestData[] investData_ = null;
		public EventData[] eventData_ = null;
		public int[] eventNum_ = null;
		public Vector delayEvents_ = null;
		public Vector effect_ = new Vector();
		public Vector destructSmokes_ = new Vector();
		public string[] eventMsgs_ = null;
		public Character[] characters_ = null;
		
		public Vector humans_ = null;
		
		public Vector customerTask_ = null;
		
		/// <summary>
		/// Static, so the current slot and save type stay the same across instances.
		/// </summary>
		public static int currentSaveSlot_;
		public static int currentSaveType_;

		public string[] characterSource_ = null;

		/// <summary>
		/// These start at -1 rather than the default 0.
		/// </summary>
		public int scriptArgCharacter_ = -1;
		public int scriptArgVisitMoney_ = -1;
		public int scriptArgVisitSatisfaction_ = -1;

		public GuideBookData[] guideBookData_ = null;
		
		/// <summary>
		/// Built with 256 as its first dimension and GOBJP_END as its second.
		/// </summary>
		public int[][] gameObjectPool_ = JTool.MakeArray<int[][]>(new int[]{256, GOBJP_END});
		
		public string platform_;
		public bool alphaRectPossible_ = false;
		
		// scriptの中でMapChipのメンバ変数を操作したいときのための保存用領域
		public MapChip scriptArgMapChip_ = null;
		public int scriptArgEstimation_;
		
		public long[][][] recordReports_ = null;
		
		public Vector lodgingLog_ = new Vector();
		
		public int[] customerSlot_ = null;

		// 予約されてる人数
		public int[] reserveCustomerNum_ = null;

		public CustomerZone[] customerZone_ = null;

		public EfficacyData[] efficacyData_ = null;

		public CombinationData[] combinationData_ = null;
		
		public int gameObjectPoolIndex_ = 0;
		
		public Vector strTable_ = null;
		
		public int saveLine_ = 0;
		
		public int settleX_;
		public int settleY_;
		
		
		// drawとその先でやってるなんかで使うtmp変数への参照
		public int[] drawPopupMessage_heights = new int[0];		// .length >= popupMessages_.size()
		/// <summary>
		/// Buffers allocated once and reused, named after the routines that use them. A routine
		/// that fills one overwrites what the previous call left there.
		/// </summary>
		internal int[] drawMoney_tmp1 = new int[20];
		internal int[] drawMoney_tmp2 = new int[20];
		private int[] getIsometricView_tmp = new int[2];
		private int[] getCellCenter_tmp = new int[2];
		private int[] getCellLocation_tmp = new int[2];
		private int[] transormTopView_tmp = new int[2];
		private int[] transormIsometricView_tmp = new int[2];
		private int[] crossPointTmp_ = new int[2];
		private int[][] crossPoint2Tmp_ = JTool.MakeArray<int[][]>(new int[]{2, 2});
		private int[] rotatePoint_tmp = new int[2];
		private int[] getOrderPosition_tmp = new int[3];
		private int[] getOrderPosition_tmp2 = new int[2];
		private int[] drawCommand_tmp = new int[4];
		private int[] getEvenlyDivisionArea_tmp_ = new int[2];
		private int[] tmpInt4_ = new int[4];
		private int[] getAllStock_tmp = null;
		
		/// <summary>
		/// Passes true to the SaveRecorder constructor. Every field initializer above runs before
		/// this body.
		/// </summary>
		public AppData() : base(true) {}
	}
}
