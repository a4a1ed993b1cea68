/*
 * Tests drive p_main through Host.run commands in virtual coordinates, then check the scene, the
 * saved records, the names of visible sprites and the looping clip. The constructor clears saved
 * records, rebuilds the game and zeroes the stage-select scroll, so each test starts at the title
 * in English. play unlocks and opens a stage, cell finds a value in the maze, and hold keeps a cat
 * grabbed by dragging it back and forth.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// p_main keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the game as the start does: a p_main on a 960 x 640 screen, then the start's
// commands. Level 0 stage 0: one cat at (-120,20), its goal below at (-120,-60), the way right open.
// Level 1 stage 0: cats a (120,-100), b (120,-20) and c (40,-20) with walls above and left of c, a switch at
// (40,-100) whose gate (maze cell 7,4) closes the way up from b. Level 2 stage 0: cat a (40,-20) beside b's goal
// (120,-20), cat b (-120,-20) below a's goal (-120,60).
public class GameTests{
	public GameTests(){
		// English UI culture makes a fresh start choose English, record 2 = 1.
		CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
		// Cleared before restart so no record from an earlier test or run reaches this one.
		PlayerPrefs.DeleteAll();
		restart();
		p_main.btnOffX = 0;
	}
	private static void restart(){
		// Every GameObject gets a Transform in its constructor, so this removes every active
		// object, including the old p_main, which then gets no more Update calls.
		foreach(Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())  UnityEngine.Object.Destroy(t.gameObject);
		Host.start();
		// Six frames for p_main to set up the title before any assertion.
		run("wait 0.1");
	}
	private static void run(params string[] lines){
		foreach(string l in lines)  Host.run(l);
	}
	private static SpriteRenderer[] shown(string name){
		// Matches the loaded sprite name, prefix swaps included.
		return UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite.name == name).ToArray();
	}
	private static string music(){
		return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.loop).Select(a => a.clip.name).FirstOrDefault();
	}
	// 面を解放して、レベルボタンとプレートをタップする
	private static void play(int lv, int stg = 0){
		// Raises the level's record to stg if it is lower and never lowers it.
		if(GameUtil.getRecord(12 + lv) < stg)  GameUtil.setRecord(12 + lv, stg);
		// Level buttons sit at x = (lv - 1) * 180, y = -25; plates go five to a column, e.g. stage
		// 7 is at (-250, -30).
		run($"tap {(lv - 1) * 180} -25", "wait 0.5", $"tap {-390 + 140 * (stg / 5)} {150 - 90 * (stg % 5)}", "wait 0.5");
	}
	private static (int, int) cell(int typ){
		// First match scanning the first index, then the second; (-1, -1) if absent.
		for(int i = 0; i < p_main.maze.GetLength(0); ++i){
			for(int j = 0; j < p_main.maze.GetLength(1); ++j){
				if(p_main.maze[i, j] == typ)  return (i, j);
			}
		}
		return (-1, -1);
	}
	// 指を (x, y) の近くで動かし続けて、ネコをつかんだままにする
	private static void hold(float x, float y, float sec){
		// Each repeat is two 10-unit legs, i.e. two frames, so sec * 30 repeats last about sec
		// seconds, e.g. 11 s gives 330 repeats and 660 frames.
		run($"drag {x} {y} " + string.Concat(Enumerable.Repeat($"{x + 10} {y} {x} {y} ", (int)(sec * 30))));
	}

	[Theory]
	[InlineData("en-US", 1, "e_")]
	[InlineData("ja-JP", 0, "j_")]
	public void Start_ShowsTitleAndSetsUpRecords(string lang, int rec, string art){
		CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(lang);
		PlayerPrefs.DeleteAll();
		restart();
		Assert.Equal(p_main.GS_TITLE, p_main.gameScene);
		Assert.Equal(1, GameUtil.getRecord(0));
		Assert.Equal(rec, GameUtil.getRecord(2));
		// Language-dependent art carries the e_ or j_ prefix; d0_ and i_ art shows the same in
		// both.
		foreach(string s in new[]{ "btn_level1", "btn_level2", "btn_level3", "sgn_taptostart", "btn_help", "btn_lang" })  Assert.Single(shown(art + s));
		Assert.Single(shown("d0_btn_cat"));
		Assert.Single(shown("i_btn_hm"));
		Assert.Empty(shown(art + "btn_back"));
		Assert.Equal("bgm_title", music());
	}

	[Fact]
	public void LevelChoice_SavesLevelAndOpensStageSelect(){
		// The third level button stores index 2 in record 10.
		run("tap 180 -25", "wait 0.5");
		Assert.Equal(p_main.GS_SLCT, p_main.gameScene);
		Assert.Equal(2, GameUtil.getRecord(10));
		Assert.Single(shown("e_sgn_sel_lv3"));
	}

	[Fact]
	public void TapOutsideEveryButton_DoesNothing(){
		// Taps away from every button leave the language and design records unchanged.
		run("tap -300 -200", "tap 0 200", "wait 0.5");
		Assert.Equal(p_main.GS_TITLE, p_main.gameScene);
		Assert.Equal(1, GameUtil.getRecord(2));
		Assert.Equal(0, GameUtil.getRecord(3));
	}

	[Fact]
	public void StageSelect_ShowsPlatesScrollsAndGoesBack(){
		GameUtil.setRecord(12, 2);
		run("tap -180 -25", "wait 0.5");
		// With record 12 = 2: two plate1, one plate2 and 97 plate3, 100 plates in all.
		Assert.Equal(2, shown("d0_sgn_selplate1").Length);
		Assert.Single(shown("d0_sgn_selplate2"));
		Assert.Equal(97, shown("d0_sgn_selplate3").Length);
		// A 300-unit leftward drag on the plate row; only a range is checked for the resulting
		// offset.
		run("drag 300 -260 0 -260", "wait 1");
		Assert.InRange(p_main.btnOffX, -600, -300);
		run("tap 420 265", "wait 0.5");
		Assert.Equal(p_main.GS_TITLE, p_main.gameScene);
	}

	[Fact]
	public void StageSelectScroll_IsHeldInsideTheEnds(){
		// A rightward drag at the start leaves the offset at 0; six 800-unit left drags then
		// settle at -1880.
		run("tap -180 -25", "wait 0.5", "drag -300 -260 200 -260", "wait 1");
		Assert.Equal(0, p_main.btnOffX);
		for(int i = 0; i < 6; ++i)  run("drag 400 -260 -400 -260");
		run("wait 2");
		Assert.Equal(-1880, p_main.btnOffX);
	}

	[Fact]
	public void StageStart_PlaysTheTappedStage(){
		play(0);
		Assert.Equal(p_main.GS_PLAY, p_main.gameScene);
		Assert.Equal(0, GameUtil.getRecord(11));
		Assert.Equal((1, 5), cell(101));
		Assert.Equal(100, p_main.temp[1, 3]);
		Assert.Equal("bgm_main", music());
	}

	[Fact]
	public void SameSeed_GivesTheSameStage(){
		play(0, 1);
		// Cloned so later changes to p_main.maze do not touch the copy; reopening stage 1 must
		// rebuild it equally, stage 0 differently.
		int[,] maze = (int[,])p_main.maze.Clone();
		run("tap 420 265", "wait 0.5", "tap -390 60", "wait 0.5");
		Assert.Equal(maze, p_main.maze);
		run("tap 420 265", "wait 0.5", "tap -390 150", "wait 0.5");
		Assert.NotEqual(maze, p_main.maze);
	}

	[Fact]
	public void DragCat_MovesItAndRunsTheTimerOnlyWhileDragging(){
		play(0);
		// After the drag the cat sits at cell (3, 5), and moveTime must not change while no finger
		// is down.
		run("drag -120 20 -40 20", "wait 1");
		Assert.Equal((3, 5), cell(101));
		Assert.Single(shown("d0_cat_set_a1"), r => r.transform.position.x == -40 && r.transform.position.y == 28);
		float t = p_main.moveTime;
		Assert.InRange(t, 24.5f, 24.9f);
		run("wait 1");
		Assert.Equal(t, p_main.moveTime);
	}

	[Fact]
	public void Cat_IsStoppedByWallClosedGateAndOtherCat(){
		play(1);
		// Tries c up, c left, b up through the closed gate, then a up into b; every cat stays put.
		run("drag 40 -20 40 60", "wait 0.5", "drag 40 -20 -40 -20", "wait 0.5", "drag 120 -20 120 60", "wait 0.5", "drag 120 -100 120 -20", "wait 0.5");
		Assert.Equal((5, 3), cell(301));
		Assert.Equal((7, 3), cell(201));
		Assert.Equal((7, 1), cell(101));
		Assert.Equal(p_main.GS_PLAY, p_main.gameScene);
	}

	[Fact]
	public void Switch_OpensItsGateWhileACatStandsOnIt(){
		play(1);
		// While cat a stands on the switch the gate cell is 0 and the shutter invisible, so b can
		// go up; moving a off closes it again.
		run("drag 120 -100 40 -100", "wait 1");
		Assert.Equal(0, p_main.maze[7, 4]);
		Assert.Equal(0, shown("i_shutter_lr")[0].color.a);
		run("drag 120 -20 120 60", "wait 1");
		Assert.Equal((7, 5), cell(201));
		run("drag 40 -100 120 -100", "wait 1");
		Assert.NotEqual(0, p_main.maze[7, 4]);
		Assert.Equal(1, shown("i_shutter_lr")[0].color.a);
	}

	[Fact]
	public void Clear_UnlocksTheNextStageAndReturnsAfterATap(){
		play(0);
		// No wait: the clear happens within the drag's own frames.
		run("drag -120 20 -120 -60");
		Assert.Equal(p_main.GS_CLEAR, p_main.gameScene);
		Assert.Equal(1, GameUtil.getRecord(12));
		Assert.Single(shown("e_sgn_clear"));
		// A tap after 1 s is ignored; one after 2.5 s returns to the stage select.
		run("wait 1", "tap 0 0");
		Assert.Equal(p_main.GS_CLEAR, p_main.gameScene);
		run("wait 1.5", "tap 0 0", "wait 0.1");
		Assert.Equal(p_main.GS_SLCT, p_main.gameScene);
		Assert.Empty(shown("e_sgn_clear"));
		Assert.Single(shown("d0_sgn_selplate2"));
	}

	[Fact]
	public void ClearingAnOlderStage_KeepsTheProgress(){
		GameUtil.setRecord(12, 5);
		play(0);
		run("drag -120 20 -120 -60");
		Assert.Equal(p_main.GS_CLEAR, p_main.gameScene);
		// Clearing stage 0 must not lower a record of 5.
		Assert.Equal(5, GameUtil.getRecord(12));
	}

	[Fact]
	public void CatsOnEachOthersGoals_DoNotClear(){
		play(2);
		// Each cat ends on the other's goal, which must not count as a clear.
		run("drag 40 -20 120 -20", "drag -120 -20 -120 60", "wait 1");
		Assert.Equal((7, 3), cell(101));
		Assert.Equal((1, 5), cell(201));
		Assert.Equal(p_main.GS_PLAY, p_main.gameScene);
	}

	[Fact]
	public void TimeRunningOut_PlaysHurryMusicThenEndsTheGame(){
		play(0);
		// Keeping the cat held keeps the timer running: hurry music after 14.7 s, game over after
		// 11 s more, with no stage unlocked.
		hold(-120, 20, 14.7f);
		Assert.Equal("bgm_hurry", music());
		hold(-120, 20, 11);
		Assert.Equal(p_main.GS_GAMEOVER, p_main.gameScene);
		Assert.Single(shown("e_sgn_gameover"));
		run("wait 2.1", "tap 0 0", "wait 0.1");
		Assert.Equal(p_main.GS_SLCT, p_main.gameScene);
		Assert.Equal(0, GameUtil.getRecord(12));
	}

	[Fact]
	public void Quit_ReturnsToTheStageSelect(){
		play(0);
		// The quit button shares the top-right spot with the title's help button.
		run("tap 420 265", "wait 0.5");
		Assert.Equal(p_main.GS_SLCT, p_main.gameScene);
	}

	[Fact]
	public void Help_TogglesTwoPagesAndGoesBack(){
		run("tap 420 265", "wait 0.5");
		Assert.Equal(p_main.GS_DLG_HELP, p_main.gameScene);
		Assert.Single(shown("d0_help0"));
		// The button at (420, 165) flips between the two help pages.
		run("tap 420 165", "wait 0.5");
		Assert.Single(shown("d0_help1"));
		Assert.Empty(shown("d0_help0"));
		run("tap 420 165", "wait 0.5");
		Assert.Single(shown("d0_help0"));
		run("tap 420 265", "wait 0.5");
		Assert.Equal(p_main.GS_TITLE, p_main.gameScene);
		Assert.Empty(shown("d0_help0"));
		Assert.Equal("bgm_title", music());
	}

	[Fact]
	public void Language_TogglesTheArtAndIsKept(){
		// The language button sets record 2 to 0; restart reads it back from the saved file.
		run("tap 300 265", "wait 0.5");
		Assert.Equal(0, GameUtil.getRecord(2));
		Assert.Single(shown("j_title"));
		Assert.Single(shown("j_btn_level1"));
		Assert.Single(shown("j_btn_help"));
		Assert.Empty(shown("e_title"));
		restart();
		Assert.Single(shown("j_sgn_taptostart"));
	}

	[Fact]
	public void Design_TogglesTheArtAndIsKept(){
		// The design button sets record 3 to 1, which also changes the play screen's background
		// and the fill colour.
		run("tap 180 265", "wait 0.5");
		Assert.Equal(1, GameUtil.getRecord(3));
		Assert.Single(shown("d1_bg_title"));
		Assert.Single(shown("d1_btn_cat"));
		restart();
		Assert.Single(shown("d1_bg_title"));
		play(0);
		Assert.Single(shown("d1_bg_main"));
		Assert.Equal(new Color(0x76 / 255f, 0x1A / 255f, 0x76 / 255f, 1), shown("fill")[0].color);
	}

	[Fact]
	public void More_OpensTheStorePage(){
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		// Console.Out is redirected to catch the OpenURL line, and restored in finally even if run
		// throws.
		Console.SetOut(sw);
		try{
			run("tap -420 265", "wait 0.5");
		}finally{
			Console.SetOut(old);
		}
		Assert.StartsWith("OpenURL https://", sw.ToString());
	}

	[Fact]
	public void Progress_IsKeptAcrossStarts(){
		play(0);
		run("drag -120 20 -120 -60");
		// After restart, record 12 = 1 is read back from the file, so stage 1's plate shows as
		// plate2.
		restart();
		run("tap -180 -25", "wait 0.5");
		Assert.Equal(1, GameUtil.getRecord(12));
		Assert.Single(shown("d0_sgn_selplate1"));
		Assert.Single(shown("d0_sgn_selplate2"));
	}
}
