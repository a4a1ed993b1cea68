/*
 * Keeps a list of sign sprites on the "Dlg" layer, pulses their scale as time passes and destroys
 * them together; updateEftAll has to run each frame for the pulse to move.
 */
using System.Collections.Generic;
using UnityEngine;

//******************************
//エフェクト (クリア、ゲームオーバーの看板)
//******************************
public static class Effect{
	private class Eft{
		public GameSprite spr;
		public float time;
	}
	private static List<Eft> lstEft = new List<Eft>();

	public static void addEffect(string anm, float x, float y, float z, string sgn){
		lstEft.Add(new Eft{ spr = new GameSprite(sgn, "Dlg", new Vector3(x, y, z), null) });
	}
	/*
	 * 経過時間で看板をふわふわさせる
	 */
	public static void updateEftAll(){
		foreach(Eft e in lstEft){
			e.time += Time.deltaTime;
			// Scale swings between 0.9 and 1.1, one cycle about every 1.57 s.
			e.spr.setScale(1 + Mathf.Sin(e.time * 4) * 0.1f);
		}
	}
	public static void DestroyEftAll(){
		foreach(Eft e in lstEft)  e.spr.DestroySprite();
		lstEft.Clear();
	}
}
