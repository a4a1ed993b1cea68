/*
 * Reads text commands from standard input and turns each one into frames of 1/60 s, each passed to
 * MonoBehaviour.StepFrame with a pressed flag and a pointer position. Main fixes the culture,
 * calls start to set up a 960 x 640 screen and the p_main object, then hands each line to run. The
 * static pos keeps the last pointer position, so releases and waits happen where the finger last
 * was. show prints the visible sprites in layer order, then any looping audio.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start of the game: does Unity's part, a 960 x 640 screen and a GameObject with p_main, then
// plays the commands from standard input, one a line, in frames of 1/60 s (see README.md).
public static class Host{
	private static Vector2 pos;//最後のタッチ位置

	public static void Main(){
		// The interpolated numbers in show format with the current culture, so this keeps their
		// decimal point a dot on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		start();
		string line;
		while((line = Console.ReadLine()) != null)  run(line);
	}
	public static void start(){
		Screen.width = 960;
		Screen.height = 640;
		new GameObject("main").AddComponent<p_main>();
	}
	public static void run(string line){
		// A blank or all-space line leaves no words and is ignored.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0)  return;
		// Every word after the command is parsed as a float, so a non-numeric word throws; tap and
		// drag read n[0] and n[1], so they need two numbers.
		float[] n = w.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		switch(w[0]){
			// A pressed frame and then a released frame at the same point, so the game sees a
			// button-down and then a button-up.
			case "tap":
				frame(true, new Vector2(n[0], n[1]));
				frame(false, pos);
				break;
			case "drag":
				frame(true, new Vector2(n[0], n[1]));
				// Points after the first are taken in pairs, and a trailing odd number is ignored;
				// each leg moves at most 10 units per pressed frame, e.g. "drag 300 -260 0 -260"
				// takes 30 frames after the first.
				for(int i = 2; i + 1 < n.Length; i += 2){
					Vector2 go2 = new Vector2(n[i], n[i + 1]);
					while(pos != go2)  frame(true, Vector2.MoveTowards(pos, go2, 10));
				}
				frame(false, pos);
				break;
			case "wait":
				// Seconds are rounded to whole frames: "wait 0.5" is 30 released frames, "wait
				// 0.1" is 6.
				for(int i = 0; i < Math.Round(n[0] * 60); ++i)  frame(false, pos);
				break;
			case "show":
				show();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}
	// 仮想座標は画面の中心が原点、960 x 640 の画面ではピクセルと同じ大きさ
	private static void frame(bool pressed, Vector2 p){
		pos = p;
		// Shifts by half the screen into bottom-left pixels, e.g. "tap 0 0" reaches the engine as
		// (480, 320).
		MonoBehaviour.StepFrame(1 / 60f, pressed, new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, 0));
	}
	private static void show(){
		string[] layers = { "Back", "Char", "UI", "Dlg", "Ask" };
		// Orders by position in layers; a layer not in the list has index -1 and comes first.
		foreach(SpriteRenderer r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().OrderBy(r => Array.IndexOf(layers, r.sortingLayerName))){
			Vector3 p = r.transform.position, s = r.transform.localScale;
			Color c = r.color;
			if(c.a <= 0 || Math.Abs(p.x) > Screen.width / 2 || Math.Abs(p.y) > Screen.height / 2)  continue;//見えない
			// Colour channels are truncated to bytes and printed as RRGGBB, e.g. 0.5 gives 7F.
			Console.WriteLine($"{r.sprite.name} {r.sortingLayerName} {p.x:0.#} {p.y:0.#} scale {s.x:0.##} {s.y:0.##} color {(int)(c.r * 255):X2}{(int)(c.g * 255):X2}{(int)(c.b * 255):X2} alpha {c.a:0.##}");
		}
		foreach(AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>()){
			// Only looping sources count as music, so clips started by GameUtil.playJGL (loop
			// false) and by playSE are not printed.
			if(a.isPlaying && a.loop)  Console.WriteLine("music " + a.clip.name);
		}
	}
}
