/*
 * Keeps one persistent holder of racket textures, sprites and icons, and maps a racket id to an
 * array slot through MstData.RacketMstNumberFromId, falling back to slot 0 when the slot is out of
 * range.
 */
using UnityEngine;

public class ModelInfomation : MonoBehaviour
{ 
	public static ModelInfomation Instance = null;

	// ラケット用テクスチャ
	[SerializeField] private Texture[] racketTextures;

	[SerializeField] private Sprite[] racketImages;

	[SerializeField] private Sprite[] racketIcons;

	public void OnEnable()
	{
		// The search includes this object, so two or more matches means another copy already
		// exists and this one is removed; otherwise it survives scene loads and becomes Instance.
		GameObject[] objs = GameObject.FindGameObjectsWithTag(this.gameObject.tag);
		if (objs.Length >= 2)
		{
			Destroy(this.gameObject);
			
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
			Instance = this;
		}
	}
	
	// ラケットモデル
	public void RacketTextureSet(Transform racketModel , int racketId)
	{
		int racketMstIndex = MstData.RacketMstNumberFromId(racketId);
		
		if (racketModel.childCount == 0)
		{
			return;
		}
		
		if (racketMstIndex < 0 || racketTextures.Length <= racketMstIndex)
		{
			racketMstIndex = 0;
		}

		// Only direct children are visited, and each one that has a Renderer gets the texture.
		foreach (Transform child in racketModel)  
		{
			if (child.GetComponent<Renderer>() != null)
			{
				child.GetComponent<Renderer>().material.SetTexture("_MainTex" , racketTextures[racketMstIndex]);
			}
		}
	}

	// ラケットスプライト
	public Sprite GetRacketSprite(int racketId)
	{
		int racketMstIndex = MstData.RacketMstNumberFromId(racketId);
    
		if (racketMstIndex < 0 || racketImages.Length <= racketMstIndex)
		{
			racketMstIndex = 0;
		}
		
		return racketImages[racketMstIndex];
	}

	public Sprite GetRacketIcon(int racketId)
	{
		int racketMstIndex = MstData.RacketMstNumberFromId(racketId);
    
		if (racketMstIndex < 0 || racketIcons.Length <= racketMstIndex)
		{
			racketMstIndex = 0;
		}

		return racketIcons[racketMstIndex];
	}
}
