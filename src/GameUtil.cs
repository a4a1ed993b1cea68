/*
 * Shared helpers: a virtual screen 640 units high whose width follows the aspect ratio, integer
 * records saved under "rec" plus the index, touch checks that turn mouse pixels into centred
 * virtual coordinates, a seedable random source, lines from text resources, and two audio sources
 * for looping music and one-shot effects. initSND must run before any play or stop call, since it
 * creates bgm and se and fills sndList. Touch checks store touchPos and touchBgn as a side effect
 * for callers to read afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

//******************************
//共通処理
//******************************
public static class GameUtil{
	private const int SCREEN_H = 640;	//仮想画面の高さ
	private const int SCREEN_W = 960;	//仮想画面の基本の幅

	public static Vector2 touchPos;	//タッチ位置
	public static Vector2 touchBgn;	//タッチ開始位置

	private static System.Random rand = new System.Random();
	private static Dictionary<string, AudioClip> sndList = new Dictionary<string, AudioClip>();
	private static AudioSource bgm;
	private static AudioSource se;

	/*
	 * 画面の幅と、右寄せボタンのずらし量
	 */
	public static int fitW(){
		// Integer division: on 2048 x 1536 this gives 853, and fitX then gives (853 - 960) / 2 =
		// -53.
		return SCREEN_H * Screen.width / Screen.height;
	}
	public static int fitX(){
		return (fitW() - SCREEN_W) / 2;
	}

	/********************************
	 * レコード
	 ********************************/
	public static int getRecord(int i){
		return PlayerPrefs.GetInt("rec" + i, 0);
	}
	public static void setRecord(int i, int v){
		PlayerPrefs.SetInt("rec" + i, v);
		PlayerPrefs.Save();//すぐに保存
	}
	public static void swichFlgRecord(int i){
		// Any nonzero value becomes 0.
		setRecord(i, getRecord(i) == 0 ? 1 : 0);
	}

	/********************************
	 * タッチ 1:押した 2:押している 3:離した
	 ********************************/
	public static bool isTouchEvent(int e){
		Vector3 m = Input.mousePosition;
		// Recomputed on every call: on 960 x 640, pixel (480, 320) becomes (0, 0); other heights
		// scale by 640 / height.
		touchPos = new Vector2(m.x * SCREEN_H / Screen.height - fitW() / 2f, m.y * SCREEN_H / Screen.height - SCREEN_H / 2f);
		// touchBgn is recorded on the press frame, whichever event e asks about.
		if(Input.GetMouseButtonDown(0))  touchBgn = touchPos;
		switch(e){
			case 1: return Input.GetMouseButtonDown(0);
			case 2: return Input.GetMouseButton(0);
			case 3: return Input.GetMouseButtonUp(0);
		}
		// Any other e is false.
		return false;
	}
	public static bool isTouchEventCenter(int e, float x, float y, float w, float h){
		// Box around centre (x, y) of full width w and height h, edges included.
		return isTouchEvent(e) && dist(touchPos.x, x) <= w / 2 && dist(touchPos.y, y) <= h / 2;
	}
	public static bool isTouchEventDist(int e, float x, float y, float d){
		return isTouchEventDist(e, new Vector2(x, y), d);
	}
	public static bool isTouchEventDist(int e, Vector2 pos, float d){
		return isTouchEvent(e) && Vector2.Distance(touchPos, pos) <= d;
	}

	public static float go2zero(float v, float step){
		return Mathf.MoveTowards(v, 0, step);
	}
	public static float dist(float a, float b){
		return Mathf.Abs(a - b);
	}

	/********************************
	 * 乱数 (シードが同じなら同じ並び)
	 ********************************/
	public static void setRndSeed(int seed){
		// The same seed repeats the same sequence of rnd results.
		rand = new System.Random(seed);
	}
	public static int rnd(int n){
		return rand.Next(n);
	}
	public static int rnd(int a, int b){
		// b is inclusive: rnd(1, 3) gives 1, 2 or 3.
		return rand.Next(a, b + 1);
	}

	public static string getTextResouce(string name, int line){
		TextAsset txt = Resources.Load<TextAsset>(name);
		// Line index is zero-based and Trim drops a trailing '\r'; a missing resource or line
		// throws.
		return txt.text.Split('\n')[line].Trim();
	}

	/********************************
	 * サウンド
	 ********************************/
	public static void initSND(string[] names){
		GameObject obj = new GameObject("snd");
		bgm = obj.AddComponent<AudioSource>();
		se = obj.AddComponent<AudioSource>();
		// A repeated name overwrites; playing a name not given here throws KeyNotFoundException.
		foreach(string s in names)  sndList[s] = Resources.Load<AudioClip>(s);
	}
	public static void playBGM(string name){
		// Only the same clip already playing is skipped; any other clip restarts from the
		// beginning.
		if(bgm.isPlaying && bgm.clip == sndList[name])  return;//再生中
		bgm.clip = sndList[name];
		bgm.loop = true;
		bgm.Play();
	}
	public static void stopBGM(){
		bgm.Stop();
	}
	public static void playSE(string name){
		se.PlayOneShot(sndList[name]);
	}
	public static void playJGL(string name){
		// The jingle takes over the music source, and with loop false it does not count as music
		// in Host.show.
		bgm.clip = sndList[name];
		bgm.loop = false;
		bgm.Play();
	}
}
