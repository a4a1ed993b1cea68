/*
 * Runs the whole cat-maze puzzle as one Unity component, moving between the title, stage-select,
 * play, clear/game-over and help scenes through the static gameScene value, which Update
 * dispatches on each frame after any open yes/no question gets first claim on input. Entering a
 * scene means calling its init method, which first frees the previous scene's sprites with
 * resetSprite. Playing a stage loads a seed, builds a wall-grown maze in the static maze grid, and
 * places cats, their goals (kept in temp) and optional switch-held gates. The nested Pch, Cat and
 * Swt classes read and write those shared grids while the player drags cats, and progress is saved
 * through GameUtil records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//******************************
//プログラム本体
//******************************
public class p_main : MonoBehaviour{
	private const string EFT_BOM = "particle_bom2";
	private const string EFT_LASER = "Particle_laser";
	private const string EFT_SPARK = "particle_spark";
	private const string SGN_GRDUP = "anmGrdUp";

	/// <summary>
	/// Scene ids stored in gameScene; Update routes GS_CLEAR and GS_GAMEOVER to the same handler,
	/// and GS_DLG_HELP returns to whatever backScene held.
	/// </summary>
	public const int GS_TITLE	 = 0;
	public const int GS_SLCT	 = 1;
	public const int GS_PLAY	 = 2;
	public const int GS_CLEAR	 = 3;
	public const int GS_GAMEOVER = 4;
	public const int GS_DLG_HELP = 13;
	public const int GS_CREDIT	 = 16;

	public  static  int		gameScene;
	public  static  int		backScene;
	/// <summary>
	/// Seconds since the last scene change or button press; several handlers reset it and then wait
	/// on it, such as the 0.2 s delay before a pressed button acts and the 2 s wait before the
	/// clear screen accepts a tap.
	/// </summary>
	public  static  float	c_updateCnt = 0;

	private const int   BTN_NUM		= 6;
	private const float BTN_DIST	= 50;
	private static int  btnX		= 420 + GameUtil.fitX();
	private const int   btnY		= 265;
	/// <summary>
	/// Help, language and design buttons sit in a row at the right, the next one at the mirrored
	/// left; back and quit reuse the help spot, which works because updateBtn never shows them in
	/// the same scene as help.
	/// </summary>
	private static int[,] TBL_BTNPOS = { {btnX,btnY},{btnX-120,btnY},{btnX-240,btnY},{-btnX,btnY},{btnX,btnY},{btnX,btnY} }; 
	private static string[] TBL_BTNNAME = {"j_btn_help","j_btn_lang","d0_btn_cat","i_btn_hm","j_btn_back","j_btn_quit"};
	private const int BTN_HELP = 0;
	private const int BTN_LANG = 1;
	private const int BTN_DSIN = 2;
	private const int BTN_MORE = 3;
	private const int BTN_BACK = 4;
	private const int BTN_QUIT = 5;
	/// <summary>
	/// Not an index into the six button tables; update_title stores it in useBtn so that
	/// updateBtn's delayed switch opens stage select.
	/// </summary>
	private const int BTN_PLAY = 6;
	
	private const int LV_NUM		= 3;
	/// <summary>
	/// Stage plates are laid out in columns of five, so the hundred plates built by init_slct fill
	/// twenty columns.
	/// </summary>
	private const int PCH_LINE_NUM	= 5;
	private const int PCH_START_Y	= 150;
	private static int PCH_START_X	= -300;
	private const int PCH_W			= 140;
	private const int PCH_H			= -90;
	private const float DIST_PCH	= 30;
	private const int LV_Y			= 265;
	private static int LV_X			= -190;
	/// <summary>
	/// Left scroll limit for btnOffX, computed by init_slct from the plate columns' total width and
	/// never above zero.
	/// </summary>
	private static int OFFX_END		= 0;
	private const int OFFX_START	= 0;
	
	/// <summary>
	/// Plate states from comparing a stage with the saved progress record for the level: below it
	/// is free, equal is the current stage, above it is locked.
	/// </summary>
	private const int PS_FREE = 0;
	private const int PS_CRNT = 1;
	private const int PS_LOCK = 2;
	
	/// <summary>
	/// Structural cell values in maze; after generation even/even cells hold pillars, odd/odd cells
	/// are rooms, and mixed-parity cells are wall slots that hold WT_DU or WT_LR when closed.
	/// </summary>
	private const int WT_NONE = 0;
	private const int WT_EDGE = 1;
	private const int WT_PILLER = 2;
	private const int WT_DU = 3;
	private const int WT_LR = 4;

	/// <summary>
	/// Object codes share the grid value space: colour index i gives goal 100+100i and cat
	/// 101+100i, so a cat's goal is its own code minus one; switches start at 1000 and stay above
	/// every cat and goal code for i up to 6.
	/// </summary>
	private const int GOL_A = 100;
	private const int CAT_A = 101;
	private const int SWT_A = 1000;

	/// <summary>
	/// Horizontal scroll of the stage plates; pchX adds it to every plate's x each frame.
	/// </summary>
	public static float btnOffX = 0;
	public static float btnBgnX = 0;
	
	private GameSprite sprBg;//背景
	private GameSprite[] sprLv;//選択ボタン
	private GameSprite[] title;//タイトル画面のアレコレ
	public  static GameSprite msg;

	private GameSprite[] btn;
	/// <summary>
	/// Index of a pressed but not yet acted-on button, or -1; while it is set further presses are
	/// ignored.
	/// </summary>
	private int  useBtn = -1;
	private string strSeed = "0";
	private int  rndSeed = 0;
	
	private bool isMoving;
	private int moveDir;
	private float speed;
	private float moveX;
	private float lastTouch;
	
	private List<Pch> lstPch = new List<Pch>();
	private const int CS_FREE = 0;
	private const int CS_MOVE = 1;
	private const int ASK_PLAYSTART  = 0;
	private const int ASK_BACK2TITLE = 1;
	private const int WALL_SZ 	= 40;
	private static int WALL_W 	= 10;	//横方向の壁数
	private static int WALL_H 	= 5;	//縦方向の壁数
	/// <summary>
	/// Grid sizes are 2*walls+1 so walls and pillars sit on even indices with a border on both
	/// sides; init_maz recomputes them for each stage.
	/// </summary>
	private static int WARY_W = WALL_W * 2 + 1;//ワークの横方向の最大
	private static int WARY_H = WALL_H * 2 + 1;//ワークの縦方向の最大
	/// <summary>
	/// Cell types, plus each cat's code in the room it currently holds, plus the code of a switch
	/// in its gate while the gate is closed; cats may move only into WT_NONE cells or a cell
	/// already holding their own code.
	/// </summary>
	public	static int[,] maze;		//ワーク
	/// <summary>
	/// Goal and switch codes for rooms; kept apart from maze so cats can walk over them.
	/// </summary>
	public	static int[,] temp;		//ワーク
	/// <summary>
	/// Screen position of grid cell (0,0); cell (i,j) is drawn at WALL_DRAW + 40*i/j, which centres
	/// the grid.
	/// </summary>
	private static int WALL_DRAW_X;	//壁表示の原点座標
	private static int WALL_DRAW_Y;	//壁表示の原点座標
	private GameSprite[] sprWall;	//壁スプライト
	private GameSprite[] sprTime;	//時間ゲージ
	/// <summary>
	/// Seconds left; it only drops while a cat is held (Cat.update), and reaching zero in
	/// update_play ends the stage.
	/// </summary>
	public static float moveTime;	//制限時間
	private int 		lastTime;	//制限時間表示
	private GameSprite sprFill;
	private GameSprite sprTap;//画面タッチで先にすすめます
	
	private GameSprite[] dlgImg;
	private GameSprite[] dlgBtn;//ダイアログ用のボタン
	private List<Vector2> lstPoint = new List<Vector2>();
	
	private const float MOVE_SPEED = 40;
	private List<Cat>  lstCat  = new List<Cat>();
	private const float DIST_CAT = 55;
	
	private List<Swt>  lstSwt  = new List<Swt>();
	
	private int  useDlgBtn = -1;
	private int  helpPage;
	private GameSprite[] askImg;
	private GameSprite[] askBtn;
	private int  askTyp = -1;

	
	/********************************
	 * Start
	 ********************************/
	private void Awake(){
	    GoogleAdScript.isRequestBanner = true;
	    Screen.sleepTimeout = SleepTimeout.NeverSleep;//スリープ無効
		GameUtil.initSND(def.SNDLIST_ALL);//効果音のロード
		
		//レコードの初期化
        if(GameUtil.getRecord(0) == 0){
            // Record 0 is the first-run flag; when it is zero records 0 to 99 are cleared, the
            // flag set, and record 2 set to 0 for a Japanese system language and 1 otherwise;
            // record 2 later picks j_ or e_ signs.
            for(int i = 0; i < GOL_A; ++i){
				GameUtil.setRecord(i, 0);//レコードをクリア
			}
		    GameUtil.setRecord(0 ,1);
		    if(Application.systemLanguage == SystemLanguage.Japanese){
		        GameUtil.setRecord(2, 0);
		    }else{
		        GameUtil.setRecord(2, 1);
		    }
   	    }
		// Left-aligns the level sign and the plate columns using GameUtil.fitW; both are static,
		// so later scenes reuse them.
		LV_X = -(GameUtil.fitW() - PCH_W) / 2;
	    PCH_START_X = -(GameUtil.fitW() - 180 ) / 2; 
	    
	    init_title();
	}
	
	/********************************
	 * タイトル画面の初期化
	 ********************************/
	private void init_title(){
		rndSeed = 0;
		strSeed = "" + rndSeed;
		// Frees the previous scene's sprites before new ones are created, so switching scenes does
		// not stack sprites.
		resetSprite();
		gameScene = GS_TITLE;
		sprBg = new GameSprite("d0_bg_title", "Back", new Vector3(0, 0, 0), null);//背景
	    title = new GameSprite[5];
	    // Three level buttons spaced 180 apart, centred: x = -180, 0, 180.
	    for(int i = 0; i < LV_NUM; ++i){
	    	float x = (i -1) * 180;
	    	float y = -25f;
			title[i] = new GameSprite("j_btn_level"+(i+1), "UI", new Vector3(x, y, 0), null);//レベル選択ボタン
	   }
		title[3] = new GameSprite("j_title", "Char", new Vector3(0, 135, 0), null);
		title[4] = new GameSprite("j_sgn_taptostart", "Char", new Vector3(0, -160, 0), null);
	}
	/********************************
	 * リソースの破棄
	 ********************************/
	private void resetSprite(){
		if(sprBg  != null)	sprBg.DestroySprite();
		sprBg = null;
		// DestroyAry's result is assigned back, and resetSprite is called with some of these
		// fields still null, so it must accept null arrays.
		title = GameSprite.DestroyAry(title);
		sprWall = GameSprite.DestroyAry(sprWall);//壁スプライト
		sprTime = GameSprite.DestroyAry(sprTime);
		sprLv = GameSprite.DestroyAry(sprLv);
		lstPoint.Clear();
		for(int i = 0; i < lstCat.Count; ++i){
	 		lstCat[i].DestroyCat();
		}
		lstCat.Clear();
		for(int i = 0; i < lstSwt.Count; ++i){
	 		lstSwt[i].DestroySwt();
		}
		lstSwt.Clear();
		
		for(int i = 0; i < lstPch.Count; ++i){
			lstPch[i].DestroyPch();
		}
		lstPch.Clear();
		if(sprFill  != null)	sprFill.DestroySprite();
		sprFill = null;
		if(sprTap  != null)	sprTap.DestroySprite();
		sprTap = null;
	}
	/*
	 * ボタンのX座標
	 */
	private static float pchX(int id){
		// Plate id goes down a column of five, then to the next column; id 7 is column 1, row 2,
		// so x = PCH_START_X + 140 + btnOffX and pchY gives 150 - 90*2 = -30.
		return PCH_START_X +PCH_W * (id / PCH_LINE_NUM) + btnOffX;
    }
    private static float pchY(int id){
        return PCH_START_Y +PCH_H * (id % PCH_LINE_NUM);

    }


	/********************************
	 * ステージ選択画面の初期化
	 ********************************/
	private void init_slct(){
		rndSeed = 0;
		strSeed = "" + rndSeed;
		resetSprite();
		gameScene = GS_SLCT;
		sprBg = new GameSprite("d0_bg_select", "Back", new Vector3(0, 0, 0), null);//背景
		sprLv = new GameSprite[2];
		// Record 10 holds the level chosen on the title screen (0 to 2), shown here as sign 1 to
		// 3.
		sprLv[0] = new GameSprite("j_sgn_sel_lv" + (GameUtil.getRecord(10) + 1), "UI", new Vector3(LV_X, LV_Y, 0), null);
		sprLv[1] = new GameSprite("j_sgn_mazeselect", "UI", new Vector3(LV_X + 250, LV_Y, 0), null);
		
		// Clears any stage picked earlier; Pch.useBtn is static and would otherwise carry over.
		Pch.useBtn = -1;
		for(int i = 0; i < GOL_A; ++i) {
		lstPch.Add(new Pch(i, pchX(i), pchY(i)));
	    }
		speed = 0;
		// 2800 is twenty columns of 140; for a fitW of 960, PCH_START_X is -390 and the limit
		// becomes -(2800-780)+140 = -1880, letting the last column scroll into view.
		OFFX_END = -( 2800 +PCH_START_X*2 ) + PCH_W;
		if(OFFX_END > 0){
    		OFFX_END = 0;
    	}
	}
	/********************************
	 * ステージ選択画面の動作
	 ********************************/
	private void update_slct(){
		GameUtil.playBGM("bgm_result");
		// While a button press is pending or just made, scrolling and plate taps are skipped for
		// the frame.
		if(updateBtn()){//ボタンが選択されていたら
			return;
		}
		
	    int x = 0;
	    int y = 0;
	    int w = 1920;
	    int h = 640;
		if(GameUtil.isTouchEventCenter(1, x, y, w, h)){
			// A new touch that begins more than half a second after the previous one stops any
			// fling still running.
			if(lastTouch + 0.5f < Time.time) speed = 0; //0.5秒たったらとまってる事にする
			lastTouch = Time.time;
			btnBgnX = GameUtil.touchBgn.x;
		}
		// While the finger moves, the plates follow its per-frame x delta directly and inertia is
		// cancelled.
		if(GameUtil.isTouchEventCenter(2, x, y, w, h)){
			speed = 0;
			moveX = GameUtil.touchPos.x - btnBgnX;
			btnBgnX = GameUtil.touchPos.x;
			btnOffX += moveX;
		}else if(GameUtil.isTouchEventCenter(3, x, y, w, h)){
			speed = (GameUtil.touchPos.x - GameUtil.touchBgn.x) / (Time.time - lastTouch);//ドラック速度
		}
		// The fling loses 1920 px/s every second until go2zero brings it to zero, then movement
		// stops.
		if(speed != 0){//スレイドなう
			speed = GameUtil.go2zero(speed, 1920 * Time.deltaTime);//移動速度をゼロに向かわせる
			btnOffX += speed * Time.deltaTime;//スピードで移動してあげる
		}
		// Scrolling may overshoot either end by at most BTN_DIST (50 px); hitting that limit kills
		// the fling.
		float th = BTN_DIST;
		if(btnOffX > OFFX_START + th){
			btnOffX = OFFX_START + th;//フリック時端に当たったら
			speed = 0;
		}
		if(btnOffX < OFFX_END - th){
			btnOffX = OFFX_END - th;//フリック時端に当たったら
			speed = 0;
		}
		// Once idle, an overshoot springs back toward the limit at 480 px/s and is clamped so it
		// never passes it.
		if(GameUtil.isTouchEvent(2) == false && speed == 0){//タッチしてない時は・・・かつ停止中
			float moveX = Time.deltaTime * 960.0f / 2;
			if(btnOffX > OFFX_START){
				btnOffX -= moveX;
				if(btnOffX < OFFX_START){
					btnOffX = OFFX_START;
				}
			}
			if(btnOffX < OFFX_END){
				btnOffX += moveX;
				if(btnOffX > OFFX_END){
					btnOffX = OFFX_END;
				}
			}
		}
		
		for(int i = 0; i < lstPch.Count; ++i){
			Pch pch = lstPch[i];
			pch.update();
			// Pch sets useBtn on release with scale 1.2; waiting until the scale has shrunk back
			// to 1 (about 0.2 s at 1 per second) lets the press animation finish before record 11
			// stores the stage and play begins.
			if(pch.m_stg == Pch.useBtn && pch.m_scale <= 1){
			    GameUtil.setRecord(11, pch.m_stg);
				init_play();
				break;
			}
		}
	}
	
	private void init_play(){
		resetSprite();
		sprBg = new GameSprite("d0_bg_main", "Back", new Vector3(0, 0, 0), null);//背景
		sprLv = new GameSprite[LV_NUM + 1];
		sprLv[0] = new GameSprite("j_sgn_sel_lv" + (GameUtil.getRecord(10)+1), "UI", new Vector3(LV_X, LV_Y, 0), null);
		// Record 11 is the stage number; the loop shows it as three digits right to left, e.g. 47
		// puts 7 at +140, 4 at +108 and 0 at +76, so it reads 047.
		int num = GameUtil.getRecord(11);
		const float space = 32;
		const float left  = 140;
		for(int i=0; i < 3; ++i){
			sprLv[1+i] = new GameSprite("i_num_" + (num%10), "UI", new Vector3(LV_X + left - space * i, LV_Y, -1), null);
			num /= 10;
		}
		gameScene = GS_PLAY;
    	c_updateCnt = 0;
    	init_maz();//迷路の初期化
	}
	
	public void init_maz(){
		int lv = GameUtil.getRecord(10);
		int ln = GameUtil.getRecord(11);
		// The seed for this level and stage comes from the text resource t_lv<level> at the
		// stage's line; text that does not parse leaves the seed at 0.
		strSeed = GameUtil.getTextResouce("t_lv" + lv, ln);//迷路シードのロード
		int val = 0;
		int.TryParse(strSeed, out val);
		rndSeed = val;//乱数を決定したシードにする
		strSeed = "" + rndSeed;
		GameUtil.setRndSeed(rndSeed);
		Debug.Log("init_maz:"+rndSeed);
    // All random draws below follow this seed, so one stage always gives the same layout: 4 +
    // rnd(7) wall columns and 3 + rnd(3) wall rows.
    WALL_W	= 4 + GameUtil.rnd(7);	//横方向の壁数
    WALL_H	= 3 + GameUtil.rnd(3);	//縦方向の壁数
    WARY_W = WALL_W * 2 + 1;//ワークの横方向の最大
    WARY_H = WALL_H * 2 + 1;//ワークの縦方向の最大		
		
		maze = null;
		temp = null;
		maze = new int[WARY_W , WARY_H];
		temp = new int[WARY_W , WARY_H];
		// Centres the grid; with 5 wall columns and 3 rows (11x7 cells) the origin is x = -200 and
		// y = -20 - 120 = -140.
		WALL_DRAW_X	= 0 - WALL_SZ * (WARY_W -1)/2;
		WALL_DRAW_Y	= -20 - WALL_SZ * (WARY_H -1)/2;

		// Time limit per level: 25 s for levels 0 and 1, and DIST_PCH (30) for level 2, which also
		// makes the gauge full-width there.
		switch(GameUtil.getRecord(10)){
			case 0: moveTime = 25; break;
			case 1: moveTime = 25; break;
			case 2: moveTime = DIST_PCH; break;
		}
		
		//ワールドを初期化
		for(int i = 0; i < WARY_W; ++i){
			for(int j = 0; j < WARY_H; ++j){
				// Only the border starts as wall (WT_EDGE); it is where wall growth attaches.
				maze[i,j] = (i == 0 || i == WARY_W-1 || j == 0 || j == WARY_H-1)? WT_EDGE : WT_NONE;
				temp[i,j] = WT_NONE;
			}
		}
		
		//柱を配置
		for(int j = 1; j < WARY_W-1; ++j){
			for(int k = 1; k < WARY_H-1; ++k){
				// Pillars sit on even/even interior cells, between rooms.
				if(j % 2 == 0 && k % 2 == 0)  maze[j,k] = WT_PILLER;
			}
		}
		
		lstPoint.Clear();

		// Wall growth may start at any even cell of the border.
		for(int i = 0; i < WARY_W; i += 2){
			lstPoint.Add(new Vector2(i, 0));
			lstPoint.Add(new Vector2(i, WARY_H-1));
		}
		for(int i = 0; i < WARY_H; i += 2){
			lstPoint.Add(new Vector2(0, i));
			lstPoint.Add(new Vector2(WARY_W-1, i));
		}
		int cnt = lstPoint.Count;
		// Shuffles the start points so the seed decides the order in which wall growth starts.
		for(int i = 0; i < cnt; ++i){
			int j = GameUtil.rnd(cnt);
 			Vector2 tmp = lstPoint[i];
		    lstPoint[i] = lstPoint[j];
		    lstPoint[j] = tmp;
		}
		Vector2 fVec = lstPoint[0];
		lstPoint.RemoveAt(0);
		// Wall growth starts at the first shuffled border point; moveWall pulls the rest from
		// lstPoint as it goes.
		moveWall((int)fVec.x, (int)fVec.y);
		
		int  wCnt = 0;
		// Every interior pillar is reached by moveWall's flood, so every non-empty cell is EDGE at
		// this point and wCnt equals the number of wall sprites created below.
		for(int i = 0; i < WARY_W; ++i){
			for(int j = 0; j < WARY_H; ++j){
				if(maze[i,j] != WT_EDGE)  continue;
				// Turns generic wall cells into drawable types by parity: even/even is a pillar,
				// odd x is a horizontal wall, odd y a vertical one.
				if(i %2 == 0 && j % 2 == 0){
					maze[i,j] = WT_PILLER;//柱
				}else{
					if(i % 2 != 0){
						maze[i,j] = WT_LR;//横向きの壁
					}else if(j % 2 != 0){
						maze[i,j] = WT_DU;//縦向きの壁
					}
				
				}
				wCnt++;
			}
		}
		
		sprWall = new GameSprite[wCnt];//壁スプライト
		wCnt = 0;
		for(int i = 0; i < WARY_W; ++i){
			for(int j = 0; j < WARY_H; ++j){
				if(maze[i,j] == WT_NONE)  continue;
				// Record 3 is the design toggle from the design button; it picks the wall colour.
				int col = GameUtil.getRecord(3) == 0 ? 0x6C5D20 : 0x761A76;
				sprWall[wCnt] = createWall(maze[i,j], i, j, col);
				wCnt++;
			}
		}

		int[] aryCol = { 0xFFFFFF, 0xFFAAAA, 0xAAFFAA, 0xAAAAFF, 0xFFFFAA, 0xFFAAFF, 0xAAFFFF };
		// Room count halved caps the objects; with 4x3 walls catNum is 6, so goalNum is redrawn
		// until it is 5 or less.
		int catNum = (WALL_W * WALL_H) / 2;
		int goalNum;
		do{//最低1匹
			goalNum = 1 + GameUtil.rnd(7);
		}while(catNum <= goalNum);//マスに対して多すぎたら再抽選
		//ネコ
		string[] aryName = { "cat_point_a", "cat_point_b", "cat_point_c", "cat_point_d", "cat_point_e", "cat_point_f", "cat_point_g" };
		for(int i = 0; i < goalNum; ++i){
			// Cat i has code 101+100i and is written into maze so other cats cannot enter its
			// room.
			int catTyp = CAT_A + i * GOL_A;
			int gX;
			int gY;
			// Retries random rooms until one holds neither a cat, a goal nor a switch.
			do{
				gX = GameUtil.rnd(WALL_W)*2 + 1;
				gY = GameUtil.rnd(WALL_H)*2 + 1;
			}while(maze[gX,gY] != WT_NONE || temp[gX,gY] != WT_NONE);
			float x = WALL_DRAW_X + WALL_SZ * gX;
			float y = WALL_DRAW_Y + WALL_SZ * gY;
		  maze[gX,gY] = catTyp;//ネコ
		  Cat cat  = new Cat(catTyp, x, y, aryCol[i]);
		  lstCat.Add(cat);
			
			// The goal is only written to temp and is also never placed under a cat, so a stage
			// cannot start already solved.
			int goalTyp = GOL_A + i * GOL_A;
			int sX;
			int sY;
			do{
				sX = GameUtil.rnd(WALL_W)*2 + 1;
				sY = GameUtil.rnd(WALL_H)*2 + 1;
			}while(maze[sX,sY] != WT_NONE || temp[sX,sY] != WT_NONE);
			float x2  = WALL_DRAW_X + WALL_SZ * sX;
			float y2  = WALL_DRAW_Y + WALL_SZ * sY;
			float z2  = 0;
			temp[sX,sY] = goalTyp;//ゴール
			// The goal sprite is stored in the cat's third slot; Cat.isOnGoal compares the cat's
			// position with it.
			cat.m_spr[2] = new GameSprite("d0_" + aryName[i], "Char", new Vector3(x2, y2, z2), null);
		}
		
		//スイッチを表示
		int[,] aryColSwt = { {0xFFF224, 0xCE62C0}, {0xF08C00, 0x00CCAD} };
		int swtNum;
		// 0 to 2 switches, redrawn until all objects fit in fewer rooms than catNum and there are
		// fewer switches than goals; with one goal only zero switches qualify.
		do{//スイッチ
			swtNum = GameUtil.rnd(3);	//スイッチは最大2個まで
		}while(catNum <= goalNum + swtNum || goalNum <= swtNum);//スイッチはゴールの数より少なくする
		for(int i = 0; i < swtNum; ++i){
		  // Switch colour pair chosen by the design record, then by switch index.
		  int color = aryColSwt[GameUtil.getRecord(3), i];
		  int swtTyp = SWT_A + i;
			int sX,sY;
			do{
				sX = GameUtil.rnd(WALL_W)*2 + 1;
				sY = GameUtil.rnd(WALL_H)*2 + 1;
			}while(maze[sX,sY] != WT_NONE || temp[sX,sY] != WT_NONE);
			float x = WALL_DRAW_X + WALL_SZ * sX;
			float y = WALL_DRAW_Y + WALL_SZ * sY;
			temp[sX,sY] = swtTyp;
		  
		  int t, x1, y1;
			do{
				// Picks a random open passage: WT_DU slots use even x from 2 to 2*WALL_W-2 and odd
				// y, WT_LR slots the reverse; gates at least two cells from the switch are
				// accepted.
				t = WT_DU + GameUtil.rnd(2);
				if(t == WT_DU){
					x1 = GameUtil.rnd(WALL_W-1)*2 + 2;
					y1 = GameUtil.rnd(WALL_H)*2   + 1;
				}else{
					x1 = GameUtil.rnd(WALL_W)*2   + 1;
					y1 = GameUtil.rnd(WALL_H-1)*2 + 2;
				}
			}while(maze[x1,y1] != WT_NONE || temp[x1,y1] != WT_NONE || (GameUtil.dist(sX,x1) + GameUtil.dist(sY,y1)) < 2);
		  //侵入不可の壁にする
			maze[x1,y1] = t;//壁
		  lstSwt.Add(new Swt(swtTyp, x, y, t, x1, y1, color));

		}
		setTim();
		Cat.isMove = false;
		DrawWall();
	}

	/// <summary>
	/// Builds one wall sprite at grid cell (wX, wY); pillars use the joint image at half size and
	/// depth -1 so they draw over the walls they join.
	/// </summary>
	private static GameSprite createWall(int wTyp, int wX, int wY, int color, bool isSHutter = false){//点、線などの部品の取得
		float sclX = WALL_SZ;
		float sclY = WALL_SZ;
		float z = 0;
		float x = 0;
		float y = 0;
		if(wTyp == WT_PILLER){//線を半分に
    	sclX *= 0.5f;
    	sclY *= 0.5f;
		  z   = -1;
  		x = WALL_DRAW_X + WALL_SZ * wX;
  		y = WALL_DRAW_Y + WALL_SZ * wY;
  		return new GameSprite("d0_joint", "Char", new Vector3(x, y, z), null);
  	}else if(wTyp == WT_DU){//線を細く
			sclX /= 4; 
			sclX -= 2;
			sclY *= 2;
		}else if(wTyp == WT_LR){
			sclX *= 2;
			sclY /= 4;
			sclY -= 2;
		}

		x = WALL_DRAW_X + WALL_SZ * wX;
		y = WALL_DRAW_Y + WALL_SZ * wY;
    GameSprite  spr;
    // Gates use dedicated shutter images; other walls scale the fill image, and sizes are divided
    // by 4 for the fill sprite's scale.
    if(isSHutter){
    	string s = wTyp == WT_DU ? "i_shutter_du" : "i_shutter_lr";
 		  spr = new GameSprite(s, "Char", new Vector3(x, y, z), null);
    }else{
 		  spr = new GameSprite("fill", "Char", new Vector3(x, y, z), null);
      spr.setScale(sclX / 4 , sclY/ 4);
    }
		spr.setColor(color);
    return spr;
	}
	
	/*
	 * 残り時間表示用のゲージを表示する
	 */
	private void setTim(){ //タイマー周り
        // Creates the gauge sprites on first call and redraws the bar each frame from moveTime.
        int cntX = 140;
        int posY = LV_Y;
		float tw = 272;
        if(sprTime == null){//時間関連
			sprTime = new GameSprite[4];
			sprTime[0] = new GameSprite("sgn_guege", "UI", new Vector3(cntX, posY, 0), null);
			string sgn = GameUtil.getRecord(10) < 2?  "sgn_guegebase_lv1" : "sgn_guegebase";
			sprTime[1] = new GameSprite(sgn, "UI", new Vector3(cntX, posY, 1), null);
			sprTime[2] = new GameSprite("d0_sgn_motivation", "UI", new Vector3(cntX - 345, posY, -1), null);
			sprTime[3] = new GameSprite("j_sgn_motivation", "UI", new Vector3(cntX - 240, posY, -1), null);
        }
        // In the last 10.5 s the bar's alpha follows 1.5 + sin(10t), pulsing between 0.5 and 2.5.
        float alp = isHurry() ? 1.5f + Mathf.Sin(Time.time * 10.0f) : 1;
        float sclX = moveTime / DIST_PCH;
		sprTime[0].setScale(sclX, 1);
		// Shifts the scaled bar so its left edge stays put: at 25 of 30 s the scale is 0.833 and
		// the bar moves (272*0.833 - 272)/2, about -23 px.
		sprTime[0].setPosXY(cntX + (tw * sclX - tw) / 2, posY);
		sprTime[0].setAlpha(alp);
	}
	private static void DrawWall(){
	}
	/*
	 * 座標から迷路上の位置を取得する
	 */
	private static int getMazeX(float x){
	    // Adding 20 (half a 40 px cell) turns truncation into rounding to the nearest cell, e.g.
	    // with origin -200, x = -125 gives 95/40 = 2; results are clamped to the grid.
	    int g = (int)( x - WALL_DRAW_X + 20 ) / WALL_SZ;
	    if(g < 0){
	        g = 0;
	    }else if(g > WARY_W-1){
	        g = WARY_W -1;
	    }
        return g;
	}
	private static int getMazeY(float y){
	    int g = (int)( y - WALL_DRAW_Y + 20 ) / WALL_SZ;
	    if(g < 0){
	        g = 0;
	    }else if(g > WARY_H-1){
	        g = WARY_H -1;
	    }
        return g;
	}
	/*
	 * 指定座標が適合ゴール以外のゴールかどうか判定する
	 */
	private static bool isOntherGoal(int catType, float catX, float catY){
		// True only when the cat rests on a goal of another colour; Cat then switches to its
		// excited animation.
		int catMX = getMazeX(catX);
		int catMY = getMazeY(catY);
		int goalType = temp[catMX, catMY];
		// A cat's own goal code is its code minus one, e.g. cat 301 owns goal 300.
		if(goalType == catType - 1)  return false;//自分のゴールはＯＫ
		for(int i = 0; i < 7; ++i){
			if(goalType == GOL_A + GOL_A * i)  return true;//他のゴール
		}
		return false;
	}

	/*
	 * ネコの動きをまとめて管理
	 */
	private void updateCatAll(){
		// Counts cats resting on their own goals, and each switch is held open while some cat's
		// position equals its own.
		if(gameScene != GS_PLAY)  return;
		
		int cnt = 0;
		for(int i = 0; i < lstCat.Count; ++i){
			Cat  cat = lstCat[i];
			cat.update();
			if(cat.isOnGoal())  ++cnt;
		}
		for(int i = 0; i < lstSwt.Count; ++i){
			bool b = false;
			Swt  swt = lstSwt[i];
			for(int j = 0; j < lstCat.Count; ++j){
				if(swt.m_pos == lstCat[j].m_pos)  b = true;
			}
			if(b){
				swt.open();
			}else{
				swt.close();
			}
		}
		
		// All cats on their goals clears the stage; a stage at or past the saved progress for the
		// level (record 12 + level) moves that progress to the next stage.
		if(gameScene == GS_PLAY && lstCat.Count == cnt){
			gameScene = GS_CLEAR;
    		c_updateCnt = 0;
			GameUtil.stopBGM();
			GameUtil.playJGL("jgl_start");
			setFill(0, "Dlg", 1);
			string sgn = GameUtil.getRecord(2) == 0 ? "j_sgn_clear" : "e_sgn_clear"; 
			Effect.addEffect("anm_clear", 0, 0, -1, sgn);
			
			int lv = GameUtil.getRecord(10);
			int ln = GameUtil.getRecord(11);
			if(GameUtil.getRecord(12+lv) <= ln ){
				GameUtil.setRecord(12+lv, ln+1);
			}

		}
	}
	/********************************
	 * 迷路の生成
	 ********************************/
	private void moveWall(int px, int py){
		// Grows walls along the pillar lattice: from even point (px,py), in shuffled directions,
		// it claims the wall slot and the pillar two cells away whenever that pillar is not yet
		// wall and recurses from it, so walls never close a loop and every room stays reachable.
		int[,] dirs = { {-1,0}, {+1,0}, {0,-1}, {0,+1} };
		int[]  aryDir = { 0, 1, 2, 3};
		for(int i = 0; i < aryDir.Length; ++i){
			int j = GameUtil.rnd(aryDir.Length);
			int temp =aryDir[i];
			aryDir[i] = aryDir[j];
			aryDir[j] = temp;
		}
		for(int i = 0; i < aryDir.Length; ++i){
			int dx = dirs[aryDir[i], 0];
			int dy = dirs[aryDir[i], 1];
			// The bounds check on the one-step cell is enough for the two-step index too, because
			// px and py are always even.
			if(px + dx < 0 || WARY_W <= px + dx)  continue;
			if(py + dy < 0 || WARY_H <= py + dy)  continue;
			if(maze[px + dx*2, py + dy*2] == WT_EDGE)  continue;
			maze[px + dx, py + dy]  = WT_EDGE;
			maze[px + dx*2, py + dy*2] = WT_EDGE;
			moveWall(px + dx*2, py + dy*2);
		}
		// When a branch can grow no further, growth restarts from the next shuffled border point
		// until none are left.
		if(lstPoint.Count == 0)  return;
		Vector2 fVec = lstPoint[0];
		lstPoint.RemoveAt(0);
		moveWall((int)fVec.x, (int)fVec.y);
	}
	/// <summary>
	/// Moves a dragged cat toward the finger along the longer axis first, then the other, each step
	/// capped at MOVE_SPEED (one cell) per call.
	/// </summary>
	public static Vector2 chkCatMove(int typ, Vector2 pos, Vector2 go2){
		float  dx = GameUtil.dist(pos.x, go2.x);
		float  dy = GameUtil.dist(pos.y, go2.y);
		if(dx > dy){
			pos = chkCatMoveLR(typ, pos, go2);
			pos = chkCatMoveDU(typ, pos, go2);
		}else{
			pos = chkCatMoveDU(typ, pos, go2);
			pos = chkCatMoveLR(typ, pos, go2);
		}
		return pos;
	}
	public static Vector2 chkCatMoveDU(int typ, Vector2 pos, Vector2 go2){
		// Keeps x fixed so this step is purely vertical; a blocked step leaves pos unchanged and
		// only the other axis can move.
		go2.x = pos.x;
		if(go2.y < pos.y){
			if(go2.y < pos.y - MOVE_SPEED)  go2.y = pos.y - MOVE_SPEED;
		}else if(go2.y > pos.y){
			if(go2.y > pos.y + MOVE_SPEED)  go2.y = pos.y + MOVE_SPEED;
		}
		// The step is allowed into an empty cell or a room already marked with this cat's code;
		// walls, pillars, closed gates and other cats block it.
		if(maze[getMazeX(go2.x),getMazeY(go2.y)] == WT_NONE || maze[getMazeX(go2.x),getMazeY(go2.y)] == typ){
			// Only room centres (odd/odd cells) record occupancy; passing through a wall slot
			// marks nothing.
			if(getMazeX(go2.x) % 2 == 1 && getMazeY(go2.y) % 2 == 1){//中央成分のみ判定する処理とか
				moveCapPos(typ, getMazeX(go2.x), getMazeY(go2.y));
			}
			pos = go2;
		}
		return pos;
	}
	public static Vector2 chkCatMoveLR(int typ, Vector2 pos, Vector2 go2){
		go2.y = pos.y;
		if(go2.x < pos.x){
			if(go2.x < pos.x - MOVE_SPEED)  go2.x = pos.x - MOVE_SPEED;
		}else if(go2.x > pos.x){
			if(go2.x > pos.x + MOVE_SPEED)  go2.x = pos.x + MOVE_SPEED;
		}
		if(maze[getMazeX(go2.x),getMazeY(go2.y)] == WT_NONE || maze[getMazeX(go2.x),getMazeY(go2.y)] == typ){
			if(getMazeX(go2.x) % 2 == 1 && getMazeY(go2.y) % 2 == 1){//中央成分のみ判定する処理とか
				moveCapPos(typ, getMazeX(go2.x), getMazeY(go2.y));
			}
			pos = go2;
		}
		return pos;
	}
	/// <summary>
	/// Clears the cell marked with typ and writes typ at (x,y), so the cat's code follows the room
	/// it last entered.
	/// </summary>
	private static void moveCapPos(int typ, int x, int y){//次の移動の座標へ
		for(int i = 1; i < WARY_W-1; i++){//左下から順に
			for(int j = 1; j < WARY_H-1; j++){
				if(maze[i,j] != typ)  continue;
				maze[i,j] = WT_NONE;
				break;
			}
		}
		maze[x,y]  = typ;//現在位置を入れる
	}
	/// <summary>
	/// Converts the room marked with typ back to screen coordinates; Cat glides there when
	/// released, and (0,0) comes back if no cell holds typ.
	/// </summary>
	private static Vector2 getCatGo2(int typ){//移動先の座標
		float  px = 0;
		float  py = 0;
		for(int i = 1; i < WARY_W-1; i++){//左下から順に
			for(int j = 1; j < WARY_H-1; j++){
				if(maze[i,j] != typ)  continue;
				px = WALL_DRAW_X + WALL_SZ * i;
				py = WALL_DRAW_Y + WALL_SZ * j;
				break;
			}
		}
		return new Vector2(px, py);
	}

	/********************************
	 * 毎フレームの制御
	 ********************************/
	private void Update(){
		// An open question takes all input; no scene updates that frame.
		if(update_ask())  return;

		switch(gameScene){
			case GS_TITLE :	update_title();	break;
			case GS_PLAY  :	update_play();	break;
			case GS_SLCT  :	update_slct();	break;
			case GS_CLEAR :case GS_GAMEOVER:	update_clear();	break;
			case GS_DLG_HELP:	update_dlgHelp(); break;
		}
	    c_updateCnt += Time.deltaTime;//更新時間
    }

	/********************************
	 * ボタンの更新
	 ********************************/
	private bool updateBtn(){
    if(btn == null){
        btn = new GameSprite[BTN_NUM];
        for(int i = 0; i < BTN_NUM; ++i){
            btn[i] = new GameSprite(TBL_BTNNAME[i], "UI", new Vector3(TBL_BTNPOS[i, 0], TBL_BTNPOS[i, 1], 0), null);
        }
    }
		// Buttons only work in title, play and select; in clear and game-over they show grey and
		// cannot be pressed.
		bool b = (gameScene == GS_TITLE || gameScene == GS_PLAY || gameScene == GS_SLCT);
		int color = b ? 0xffffff : 0x808080;
		// The action waits 0.2 s after the press so its sound and scale show; useBtn then returns
		// to -1.
		if(useBtn != -1 && c_updateCnt >= 0.2f){//ダウンしてから移行
			switch(useBtn){
				case BTN_MORE :
					Application.OpenURL("https://play.google.com/store/apps/developer?id=Sysavo+Inc.");
			//go URL
          break;
				case BTN_BACK :init_title();
			//go タイトル
          break;
				case BTN_QUIT :init_slct();
          break;
				case BTN_HELP :  backScene = gameScene;
                  init_dlgHelp(0);
            break;
				case BTN_LANG :
				  GameUtil.swichFlgRecord(2);
          for(int i = 0; i < BTN_NUM; ++i){
              btn[i].setSprite(TBL_BTNNAME[i]);
          }
          for (int i = 0; i < LV_NUM; ++i){
                title[i].setSprite("j_btn_level" + (i + 1));
          }
    		  title[3].setSprite("j_title");
  	      title[4].setSprite("j_sgn_taptostart");
          break;
				case BTN_DSIN :
				  GameUtil.swichFlgRecord(3);
				  btn[BTN_DSIN].setSprite(TBL_BTNNAME[BTN_DSIN]);
				  sprBg.setSprite("d0_bg_title");
					break;
				case BTN_PLAY :init_slct();
				  break;
			}
			useBtn = -1;
			return true;
		}
		// Per scene: the title shows all but back and quit, select shows only back, every other
		// scene only quit.
		for(int i = 0; i < BTN_NUM; ++i){
			bool @is;
			if(gameScene == GS_TITLE){
				@is = (i != BTN_BACK && i != BTN_QUIT);
			}else if(gameScene == GS_SLCT){
				@is = (i == BTN_BACK);
			}else{
				@is = (i == BTN_QUIT);
			}
			btn[i].setActive(@is);
			btn[i].setColor(color);
			if(b == false || @is == false)  continue;
			int x = (int)btn[i].getPosX();
			int y = (int)btn[i].getPosY();
			// A release within 50 px of an active button starts the delayed action and plays its
			// sound.
			if(useBtn == -1 && GameUtil.isTouchEventDist(3,x,y,BTN_DIST)){
				switch(i){
					case BTN_MORE :
						GameUtil.playSE("se_hmmark");
						break;
					case BTN_BACK :
					case BTN_QUIT :
						GameUtil.playSE("se_cancel");
						break;
					case BTN_HELP :
					case BTN_LANG :
					case BTN_DSIN :
						GameUtil.playSE("se_ok");
						break;
				}
	      		c_updateCnt = 0;
				useBtn = i;
				return true;
			}
			if(GameUtil.isTouchEventDist(2, x,y,BTN_DIST)){//ロウじゃないので
				btn[i].setScale(1.20f);
			}else{
				btn[i].setScaleGo2One(Time.deltaTime);
			}
		}
		return false;
	}
	
 	private void update_title(){                    
  		GameUtil.playBGM("bgm_title");
		// Level buttons are checked only when no top button was pressed.
		if(updateBtn() == false){//ボタンが選択されていなかったら
			float  c = 1 + Mathf.Sin(Time.time * 2) * 1;
			title[4].setAlpha(c);
			for(int i = 0; i < LV_NUM; ++i){
				int x = (int)title[i].getPosX();
				int y = (int)title[i].getPosY();
				int w = 130; 
				int h = 170;
				if(GameUtil.isTouchEventCenter(2, x,y,w,h)){//ロウじゃないので
					title[i].setScale(1.20f);
				}else{
					title[i].setScaleGo2One(Time.deltaTime);
					// A release over a level button stores the level in record 10 and queues
					// BTN_PLAY, so updateBtn opens stage select after 0.2 s.
					if(useBtn == -1 && GameUtil.isTouchEventCenter(3, x,y,w,h)){
						title[4].setAlpha(0);
						GameUtil.playSE("se_ok");
						GameUtil.setRecord(10, i);
						useBtn = BTN_PLAY;
			      		c_updateCnt = 0;
						return;
					}
				}
			}
		}
	}

	private bool isHurry(){
		return moveTime < 10.5f;
	}
 	private void update_play(){                    
	  	// The hurry BGM starts when under 10.5 s remain.
	  	if(isHurry()){
    		GameUtil.playBGM("bgm_hurry");
	  	}else{
    		GameUtil.playBGM("bgm_main");
      	}
	    if(updateBtn()){//ボタンが選択されていたら
			return;
		}
		// Both the gauge and the cats are updated before the timeout check, so the drag that used
		// up the last second is processed first.
		setTim();
		updateCatAll();
		if(moveTime <= 0){//時間終了
		    moveTime = 0;
			gameScene = GS_GAMEOVER;
    		c_updateCnt = 0;
			GameUtil.stopBGM();
			GameUtil.playJGL("jgl_gameover");
			setFill(0, "Dlg", 1);
			string sgn = GameUtil.getRecord(2) == 0 ? "j_sgn_gameover" : "e_sgn_gameover"; 
			Effect.addEffect("anm_gameover", 0, 0, -1,  sgn);
		}
		Effect.updateEftAll();
	}
	/*
	 * クリア、ゲームオーバー用
	 */
	private void setFill(float alp, string layer = "Dlg", float z = 1){
		// Uses a fixed layer and depth; the fill is scaled to 480x160 to cover the screen.
		sprFill = new GameSprite("fill", layer, new Vector3(0, 0, 1), null);
		sprFill.setScale(480, 160);
		int col = GameUtil.getRecord(3) == 0 ? 0x386026 : 0x761A76;
		sprFill.setColor(col);
		sprFill.setAlpha(alp);
	}

 	private void update_clear(){                    
	    if(updateBtn()){//ボタンが選択されていたら
			return;
		}
		
		setTim();
			
		// The dim overlay fades in to 0.7 over the first second; after 2 s a pulsing prompt
		// appears and any tap returns to stage select.
		float alpha = c_updateCnt;
		if(alpha > 1) alpha = 1;
		sprFill.setAlpha(0.7f * alpha);

		if(c_updateCnt > 2){
  			if(sprTap == null){
  		          	sprTap = new GameSprite("j_sgn_toselect", "Dlg", new  Vector3(0, -180, 0), null);
  			}
			alpha = 1 + Mathf.Sin(Time.time * 2) * 1;
  			sprTap.setAlpha(alpha);
      	}
      	
		if(c_updateCnt > 2 && GameUtil.isTouchEventCenter(3,0,0,1920,640)){//選択画面へ
		 	Effect.DestroyEftAll();
   	    	GameUtil.playSE("se_ok");
           	init_slct();
        }
	}

	private void destroy_dlg(){
		if(dlgImg != null){
			for(int i = 0; i < dlgImg.Length; ++i){
				if(dlgImg[i] == null)  continue;
				dlgImg[i].DestroySprite();
				dlgImg[i] = null;
			}
			dlgImg = null;
		}
		if(dlgBtn != null){
			for(int i = 0; i < dlgBtn.Length; ++i){
				if(dlgBtn[i] == null)  continue;
				dlgBtn[i].DestroySprite();
				dlgBtn[i] = null;
			}
			dlgBtn = null;
		}
	}
	
	private static string[,] TBL_ASK_BTN_NAME = {{"btn_yes", "btn_yes_b"}, {"btn_no", "btn_no_b"}};
	private static string[]  TBL_ASK_MSG = {"j_ask_pzlstart", "j_ask_endplay"};
	private static float[,]  TBL_HELP_BTN_POS = {{btnX, btnY}, {btnX, 165}};
	private static string[]  TBL_HELP_BTN_NAME = {"j_btn_back", "j_btn_next"};
	/// <summary>
	/// Builds a modal yes/no question; askTyp marks it open until destroy_ask sets it back to -1.
	/// </summary>
	private void init_ask(int typ){
		askTyp = typ;
		const int X = 120;
		const int Y = 100;
		askBtn = new GameSprite[2];
		askBtn[0] = new GameSprite(TBL_ASK_BTN_NAME[0,0], "Ask", new Vector3(-X, -Y, -1), null);
		askBtn[1] = new GameSprite(TBL_ASK_BTN_NAME[1,0], "Ask", new Vector3( X, -Y, -1), null);
		
		askImg = new GameSprite[3];
		askImg[0] = new GameSprite("fill", "Ask", new Vector3(0, 0, 1), null);
		askImg[0].setAlpha(0.7f);
		askImg[0].setColor(0);
		askImg[0].setScale(480, 160);
		askImg[1] = new GameSprite("wnd_main", "Ask", new Vector3(0, 0, 0), null);
		askImg[2] = new GameSprite(TBL_ASK_MSG[typ], "Ask", new Vector3(0, 90, -1), null);
	}
	private bool update_ask(){
		// Returns true for every frame the question is open, which is what stops Update from
		// running the scenes.
		if(askTyp == -1)  return false;
		for(int i = 0, n = askBtn.Length; i < n; ++i){
			if(askBtn[i] == null)  continue;
			int x = (int)askBtn[i].getPosX();
			int y = (int)askBtn[i].getPosY();
			int w = 130; 
			int h =  70;
			// Yes starts play or returns to select depending on askTyp; both answers close the
			// question.
			if(GameUtil.isTouchEventCenter(3, x,y,w,h)){
				switch(i){
					case 0:
						GameUtil.playSE("se_ok");
 					    if(askTyp == ASK_PLAYSTART){
 					    	init_play();
 					    }else if(askTyp == ASK_BACK2TITLE){
 					    	init_slct();
 					    }
						break;
					case 1:
						GameUtil.playSE("se_ok");
						break;
				}
				destroy_ask ();
				return true;
			}else if(GameUtil.isTouchEventCenter(2, x,y,w,h)){//ロウじゃないので
				askBtn[i].setSprite(TBL_ASK_BTN_NAME[i, 1]);
			}else{
				askBtn[i].setSprite(TBL_ASK_BTN_NAME[i, 0]);
			}
		}
		return true;
	}
	private void destroy_ask(){
		askTyp = -1;
		if(askImg != null){
			for(int i = 0; i < askImg.Length; ++i){
				if(askImg[i] == null)  continue;
				askImg[i].DestroySprite();
				askImg[i] = null;
			}
			askImg = null;
		}
		if(askBtn != null){
			for(int i = 0; i < askBtn.Length; ++i){
				if(askBtn[i] == null)  continue;
				askBtn[i].DestroySprite();
				askBtn[i] = null;
			}
			askBtn = null;
		}
		askTyp = -1;
	}

 	/// <summary>
 	/// Shows help page 'page' over the current scene without clearing it; gameScene becomes the
 	/// help dialog, so the scene underneath is not updated.
 	/// </summary>
 	private void init_dlgHelp(int page){
		helpPage = page;
		gameScene = GS_DLG_HELP;
		dlgImg = new GameSprite[2]; 
    	dlgImg[0] = new GameSprite("d0_help" + page, "Dlg", new  Vector3(0, 0, 0), null);
	    dlgImg[1] = new GameSprite("fill", "Dlg", new Vector3(0, 0, 1), null);
		dlgImg[1].setScale(480, 160);
		dlgImg[1].setColor(0);
		dlgImg[1].setAlpha(0.7f);
		
		dlgBtn = new GameSprite[2];
		for(int i = 0; i < dlgBtn.Length; ++i){
			float x = TBL_HELP_BTN_POS[i, 0];
			float y = TBL_HELP_BTN_POS[i, 1];
			dlgBtn[i] = new GameSprite(TBL_HELP_BTN_NAME[i], "Dlg", new  Vector3(x, y, -2), null);
		}
		useDlgBtn = -1;
	}
 	private void update_dlgHelp(){
    	GameUtil.playBGM("bgm_help");
		// After the 0.2 s delay, back restores backScene with its sprites intact, and next flips
		// between pages 0 and 1.
		if(useDlgBtn != -1 && c_updateCnt >= 0.2f){//ダウンしてから移行
			switch(useDlgBtn){
				case 0 :
					gameScene = backScene;
					destroy_dlg ();
			      return;
				case 1 :
					helpPage = (helpPage + 1) % 2;
					dlgImg[0].DestroySprite();
					dlgImg[0] = new GameSprite("d0_help" + helpPage, "Dlg", new  Vector3(0, 0, 0), null);
			      break;
			}
			useDlgBtn = -1;
		}
		for(int i = 0, n = dlgBtn.Length; i < n; ++i){
			if(dlgBtn[i] == null)  continue;
			int x = (int)dlgBtn[i].getPosX();
			int y = (int)dlgBtn[i].getPosY();
			// A release within 50 px of a dialog button starts its delayed action.
			if(useDlgBtn == -1 && GameUtil.isTouchEventDist(3,x,y,BTN_DIST)){
				switch(i){
					case 0 :
						GameUtil.playSE("se_cancel");
						break;
					case 1 :
						GameUtil.playSE("se_ok");
						break;
				}
				useDlgBtn = i;
	      		c_updateCnt = 0;
				return;
			}
			if(GameUtil.isTouchEventDist(2, x,y,BTN_DIST)){//ロウじゃないので
				dlgBtn[i].setScale(1.20f);
			}else{
				dlgBtn[i].setScaleGo2One(Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// One stage plate on the select screen: a plate sprite and three digit sprites, locked,
	/// current or free depending on saved progress.
	/// </summary>
	private class Pch{
		public  int 	 m_stg;
		private int 	 m_state;
		public  float m_scale;
		private Vector2 m_pos;
		private GameSprite[] m_spr;
		/// <summary>
		/// Shared across plates: the stage picked by the last release, or -1; update_slct waits for
		/// it.
		/// </summary>
		public static int useBtn = -1;
		
	    public Pch(int stg, float posX, float posY){
	         int lv = GameUtil.getRecord(10);   
             // Record 12 + level is the first unsolved stage of that level.
             if(GameUtil.getRecord(12+lv) < stg){
	             m_state = ( PS_LOCK ); 
	         }else if(GameUtil.getRecord(12+lv) == stg){
	             m_state = ( PS_CRNT );          
	         }else{
	             m_state = ( PS_FREE );          
	         }
	        m_stg  = stg;
	         m_pos = new Vector2(posX, posY);          
	        m_scale = 1;
	        setSprite();
	    } 
	    private void setSprite(){
	        if(m_spr == null){
				m_spr= new GameSprite[1+3];
				// The plate image number is state + 1, so free, current and locked plates use
				// images 1, 2 and 3.
				int gr = m_state + 1;
				m_spr[0] = new GameSprite("d0_sgn_selplate" + gr, "Char", new  Vector3(m_pos.x, m_pos.y, 0), null);
				int num = m_stg;
				for(int i = 0; i < 3; i++){//桁数分回す
					m_spr[1+i] = new GameSprite("i_num_" + num%10, "Char", new  Vector3(m_pos.x , m_pos.y, 0-1), null);
					num /= 10;//次の桁に移動
				}
	        }
			int col = m_state == PS_LOCK ? 0x808080 : 0xffffff;
	        m_spr[0].setPosXY(m_pos.x, m_pos.y);
	        m_spr[0].setScale(m_scale);
	        m_spr[0].setColor(col);
	        // Digits sit one 28 px step apart, scaled with the plate, with units at the right.
	        for(int i = 0; i < 3; i++){//桁数分回す
	            float ofs = 28 * m_scale;
	             m_spr[1+i].setPosXY(m_pos.x + ofs - ofs * i, m_pos.y);
	             m_spr[1+i].setScale(m_scale);
	            m_spr[1+i].setColor(col);
	        }
	    }
	    public void update(){
	        // Recomputed each frame from the scroll offset, so plates follow dragging and flings.
	        m_pos.x = p_main.pchX(m_stg);//座標の更新
	    	setSprite();

	        // Locked plates are drawn greyed but skip the touch handling below, so they cannot be
	        // picked.
	        if(m_state == PS_LOCK)  return;
	        if(m_scale > 1){
	            m_scale -= Time.deltaTime;
	            if(m_scale < 1)  m_scale = 1;
	        }
	        // Pressing within 30 px enlarges the plate; a release there while still enlarged picks
	        // it.
	        if(useBtn == -1 && GameUtil.isTouchEventDist(2, (int)m_pos.x, (int)m_pos.y, DIST_PCH)){
	            m_scale = 1.2f;
	        }else if(GameUtil.isTouchEventDist(3, (int)m_pos.x, (int)m_pos.y, DIST_PCH) && m_scale > 1){
	            GameUtil.playSE("se_ok");
	            useBtn = m_stg;
	        }
	    }
		public void setColor(int color){
			for(int i = 0; i < m_spr.Length; ++i)  m_spr[i].setColor(color);
		}
	    public void DestroyPch(){
	        m_spr = GameSprite.DestroyAry(m_spr);
	    }
	}

	/// <summary>
	/// One draggable cat: face and body sprites plus its goal sprite in slot 2, with a free/held
	/// state, a target room to glide to, and an idle animation state machine.
	/// </summary>
	public class Cat{//ネコ
		private const int CP_FACE = 0;
		private const int CP_BODY = 1;
		private const int CP_SET  = 2;
		private const float TIME_NML = 3;//通常:3秒
		private const float TIME_ANM = 1;//操作:1秒
		public GameSprite[] m_spr;
		private  int 	 m_typ;
		private  int 	 m_anm;
		private  int 	 m_color;
		private  int 	 m_state;
		private bool m_chkGoal;
		public  Vector2 m_pos;
		private Vector2 m_go2;
		private float m_scale;
		private float m_goalScale;
		private float m_updateCnt;
		private float m_moveRot;
		
		private string getSprName(int cTyp, int parts){
			// Cat code to colour letter: (301 - 101) / 100 = 2 picks "c".
			cTyp = (cTyp - CAT_A) / GOL_A;
			string[] s = {"a", "b", "c", "d", "e", "f", "g"};
			int num = 1;
			if(parts == CP_FACE){
                num = 2;               
				return "d0_cat_face_hang_" + s[cTyp] + num;
			}else if(parts == CP_BODY){
				return "d0_cat_body_"+ s[cTyp];
			}
			// While resting, the animation picks a random pose after 3 s and goes back to idle
			// after 5 s, except pose 4 (resting on another cat's goal), which persists; any change
			// of pose restarts m_updateCnt.
			int bAnm = m_anm;
			float rtMax = 5.0f;
			if(m_updateCnt >= rtMax && m_anm != 4){
				m_anm = 0;
				m_updateCnt = 0;
			}
			switch(m_anm){
				case 0:
					if(m_updateCnt > TIME_NML){
						m_anm = GameUtil.rnd(1, 3);
					}
					break;
				case 1://じーーー
					num = m_updateCnt % 2 < 1 ? 5 : 4;
					break;
				case 2://しっぽうごうごう
					// Tail pose 2 steps every 0.5 s: frame 1 for the first half second, 2 until 4
					// s, 3 at 4 s and 4 from 4.5 s.
					int cnt = (int)(m_updateCnt / 0.5f);
					if(cnt == 0){
						num = 1;
					}else if(cnt == 8){
						num = 3;
					}else if(cnt >= 9){
						num = 4;
					}else{
						num = 2;
					}
					break;
				case 3://ハッ
					num = m_updateCnt % 2 < 1 ? 1 : 7;
					break;
				case 4://わくわくわく
					num = m_updateCnt % 1.0f < 0.5f ? 1 : 6;
					break;
			}
			if(bAnm != m_anm)  m_updateCnt = 0;
			return "d0_cat_set_"+ s[cTyp] + num;
		}
		
		public void setSprite(){//スプライトの作成と変更
			float x = m_pos.x;
			float y = m_pos.y;
			float z = -2;
			if(m_spr == null){
				m_spr = new GameSprite[3];
				m_spr[0] = new GameSprite(getSprName(m_typ, CP_FACE), "Char", new Vector3(x, y, z - 1), null);//顔
				m_spr[1] = new GameSprite(getSprName(m_typ, CP_BODY), "Char", new Vector3(x, y, z), null);//体
		    }
			// A cat resting at its target shows the sitting image and checks its goal once after
			// each release, as m_chkGoal is cleared on the first match.
			if(m_state == CS_FREE && m_pos == m_go2){
				m_spr[0].setSprite(getSprName(m_typ, CP_SET));
				m_spr[0].setPosXY(m_pos.x, m_pos.y+8);
				m_spr[1].setActive(false);
				if(m_chkGoal && isOntherGoal(m_typ, m_pos.x, m_pos.y)){
					m_chkGoal = false;
					m_anm = 4;
				}else if(m_chkGoal && isOnGoal()){
					m_chkGoal = false;
					GameUtil.playSE("se_correct");
				}
			}else{
				m_spr[0].setSprite(getSprName(m_typ, CP_FACE));
				m_spr[1].setSprite(getSprName(m_typ, CP_BODY));
				m_spr[0].setPosXY(m_pos.x, m_pos.y);
				m_spr[1].setPosXY(m_pos.x, m_pos.y - 10 * m_scale);
				m_spr[1].setActive(true);
				m_spr[1].setRotition(m_moveRot*2.5f);
			}
			m_spr[0].setScale(m_scale);
			m_spr[1].setScale(m_scale);
			if(m_spr[2] != null)  m_spr[2].setScale(m_goalScale);
		}
		/// <summary>
		/// Compares exact positions, which works because a released cat glides to exactly the room
		/// centre where its goal sprite was placed.
		/// </summary>
		public  bool isOnGoal(){
			return (m_spr[2] != null && m_pos.x == m_spr[2].getPosX() && m_pos.y == m_spr[2].getPosY());
		}
	    public void DestroyCat(){
	        m_spr = GameSprite.DestroyAry(m_spr);
	    }
	    public Cat(int typ, float x, float y, int color){
	    	m_typ = typ;
	    	m_anm = 0;
			m_pos.x = x;
			m_pos.y = y;
			m_color = color;
			m_go2  = m_pos;
			m_state = CS_FREE;
			m_updateCnt = 0;
			m_chkGoal = false;
			m_scale = 1;
			m_goalScale = 1;
			setSprite();
	    }
	    
		/// <summary>
		/// Shared by all cats so only one can be held at a time.
		/// </summary>
		public static bool isMove = false;
	    public void update(){
	    	if(m_state == CS_FREE){
				if(m_scale > 1){
					m_scale -= Time.deltaTime;
					if(m_scale <= 1)  m_scale = 1;
				}
				// A released cat glides to its marked room at 200 px/s before it can be grabbed
				// again.
				if(m_pos != m_go2){
					m_pos = Vector2.MoveTowards(m_pos, m_go2, 200f * Time.deltaTime);
				}else if(isMove == false &&  GameUtil.isTouchEventDist(1, m_pos, DIST_CAT)){
	  	  	      isMove = true;
	    	      GameUtil.playSE("se_catch");
	    	      m_state = CS_MOVE;
  	  	  	      m_updateCnt = 0;
					m_scale = 1.2f;
					m_anm = 0;
				}
			}
			if(m_state == CS_MOVE){
				// The time limit runs only while a cat is held.
				moveTime -= Time.deltaTime;
				float tx = m_pos.x;
				// The cat follows while the finger stays within 110 px of it; moving farther away
				// counts as letting go.
				if(GameUtil.isTouchEventDist(2, m_pos, 110)){
					m_pos = chkCatMove(m_typ, m_pos, GameUtil.touchPos);
					if(m_updateCnt > 1){//猫がしゃべる
						GameUtil.playSE("vo_cat1");
  	  	  	      	    m_updateCnt = 0;
					}
					// Body tilt is a running average of the horizontal step, so it eases back when
					// movement stops.
					m_moveRot = (m_moveRot + (tx - m_pos.x)) / 2;
					m_goalScale = 1 + Mathf.Sin(Time.time * 4) * 0.1f;
				}else{
					m_goalScale = 1;
					isMove = false;
					m_state = CS_FREE;
					// On release the cat glides to the room centre it last entered, as marked in
					// maze, rather than stopping between cells.
					m_go2 = getCatGo2(m_typ);
					GameUtil.playSE("vo_cat2");
					DrawWall();
					m_moveRot = 0;
					m_anm = 0;
  	  	  	      m_updateCnt = 0;
					m_chkGoal = true;
				}
			}
			setSprite();
  	  	    m_updateCnt += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// A floor switch tied to one gate slot: while a cat stands on it the gate cell is emptied and
	/// its shutter hidden, otherwise the switch code closes the gate again.
	/// </summary>
	public class Swt{//スイッチ
	    private int 	m_typ;
		public  Vector2 m_pos;
		private bool m_isOpen;
		private int m_gateTyp;
		private int m_gateX;//通路
		private int m_gateY;//通路
		private GameSprite[] m_spr;
		
		public Swt(int typ, float posX, float posY, int gateTyp, int gateX, int gateY, int color){
			m_typ = typ;
			m_pos = new Vector2(posX, posY);
			m_gateX = gateX;
			m_gateY = gateY;
			m_spr = new GameSprite[2];
			m_spr[0] = new GameSprite("i_swtich", "Char", new Vector3(posX, posY, 0), null);
			m_spr[0].setColor(color);
			m_isOpen = false;//閉じてるよ
			m_spr[1] = createWall(gateTyp, gateX, gateY, color, true);
		}
		
		public void DestroySwt(){
			m_spr = GameSprite.DestroyAry(m_spr);
		}
    /// <summary>
    /// The open/closed flag keeps the sound and grid write to once per change even though
    /// updateCatAll calls this every frame.
    /// </summary>
    public void open(){
		if(m_isOpen){
			return;
		}
		GameUtil.playSE("se_switch_on");
        m_isOpen = true;
        maze[m_gateX, m_gateY] = WT_NONE;
        m_spr[1].setAlpha(0);
    }
    public void close(){
		if(m_isOpen == false){
			return;
		}
		GameUtil.playSE("se_switch_off");
        m_isOpen = false;
        // Writing the switch's own code blocks every cat, since no cat code can equal a switch
        // code.
        maze[m_gateX, m_gateY] = m_typ;
        m_spr[1].setAlpha(1);
    }
	}
}
