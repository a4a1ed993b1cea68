//******************************
//定数
//******************************
public class def{
	//p_main が鳴らす音のすべて
	public static string[] SNDLIST_ALL = {
		"bgm_title", "bgm_result", "bgm_main", "bgm_hurry", "bgm_help",
		"jgl_start", "jgl_gameover",
		"se_ok", "se_cancel", "se_hmmark", "se_catch", "se_correct", "se_switch_on", "se_switch_off",
		"vo_cat1", "vo_cat2",
	};
}
