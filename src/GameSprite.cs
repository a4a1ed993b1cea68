/*
 * Wraps one GameObject holding a SpriteRenderer, naming the object after the sprite path it was
 * created with. The setters change the transform's position, scale and rotation, or the renderer's
 * image, colour and alpha. setSprite swaps the language and design prefixes according to saved
 * records 2 and 3 before loading from Resources.
 */
using UnityEngine;

//******************************
//スプライト
//******************************
public class GameSprite{
	private GameObject m_obj;
	private SpriteRenderer m_rnd;

	public GameSprite(string name, string layer, Vector3 pos, GameObject parent){
		m_obj = new GameObject(name);
		if(parent != null)  m_obj.transform.parent = parent.transform;
		// Set after the parent, so pos is the world position.
		m_obj.transform.position = pos;
		m_rnd = m_obj.AddComponent<SpriteRenderer>();
		m_rnd.sortingLayerName = layer;
		// The object keeps the name as passed, while the sprite gets the swapped name; tests match
		// on sprite.name, e.g. "e_title".
		setSprite(name);
	}
	/*
	 * 画像の変更: j_ は英語なら e_、d0_ はデザイン2なら d1_
	 */
	public void setSprite(string name){
		if(name.StartsWith("j_") && GameUtil.getRecord(2) == 1)  name = "e_" + name.Substring(2);
		if(name.StartsWith("d0_") && GameUtil.getRecord(3) == 1)  name = "d1_" + name.Substring(3);
		m_rnd.sprite = Resources.Load<Sprite>(name);
	}
	public float getPosX(){
		return m_obj.transform.position.x;
	}
	public float getPosY(){
		return m_obj.transform.position.y;
	}
	public void setPosXY(float x, float y){
		m_obj.transform.position = new Vector3(x, y, m_obj.transform.position.z);
	}
	public void setScale(float s){
		setScale(s, s);
	}
	public void setScale(float sx, float sy){
		m_obj.transform.localScale = new Vector3(sx, sy, 1);
	}
	public void setScaleGo2One(float step){
		Vector3 s = m_obj.transform.localScale;
		// Each axis steps toward 1 by at most step, e.g. 1.3 with step 0.1 gives 1.2.
		setScale(Mathf.MoveTowards(s.x, 1, step), Mathf.MoveTowards(s.y, 1, step));
	}
	public void setColor(int col){
		// col is 0xRRGGBB, e.g. 0x761A76 gives red 0x76/255; the current alpha is kept.
		m_rnd.color = new Color((col >> 16 & 0xFF) / 255f, (col >> 8 & 0xFF) / 255f, (col & 0xFF) / 255f, m_rnd.color.a);
	}
	public void setAlpha(float a){
		Color c = m_rnd.color;
		c.a = a;
		m_rnd.color = c;
	}
	public void setActive(bool b){
		m_obj.SetActive(b);
	}
	public void setRotition(float deg){
		m_obj.transform.localEulerAngles = new Vector3(0, 0, deg);
	}
	public void DestroySprite(){
		Object.Destroy(m_obj);
	}
	/// <summary>
	/// Returns null so a caller can write ary = DestroyAry(ary) and drop the array; null entries
	/// are skipped.
	/// </summary>
	public static GameSprite[] DestroyAry(GameSprite[] ary){
		if(ary == null)  return null;
		for(int i = 0; i < ary.Length; ++i){
			if(ary[i] != null)  ary[i].DestroySprite();
		}
		return null;
	}
}
