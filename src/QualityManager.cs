/*
 * Applies the saved quality level to screen resolution and anti-aliasing. QualityChange first
 * records the starting screen size once, then in the Game scene scales the resolution down for
 * Normal or Low, and elsewhere restores the recorded size.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour {

	public static int DefaultScreenWidth = 0;
	public static int DefaultScreenHeight = 0;

	public static Quality NowQuality
	{
		get
		{
			return (Quality)SaveData.ConfigQuality;
		}
		set
		{
			SaveData.ConfigQuality = (int)value;
		}
	}

	/// <summary>
	/// Set on the first Init call, so later calls keep the first recorded size even after the
	/// resolution has been lowered.
	/// </summary>
	private static bool init = false;

	private static void Init()
	{
		//初回更新

		if (!init)
		{
			init = true;

			DefaultScreenWidth  = Screen.width;
			DefaultScreenHeight = Screen.height;
		}
	}
	
	private static void ResolutionSet()
	{
		bool resolutionChangeFlg = false;
		int  targetHeight        = 1024;  
		
		
		if (NowQuality == Quality.High)
		{
		
			ResolutionReset();
			
			//アンチエイリアスを通常より強めに設定する
			QualitySettings.antiAliasing = 8;
		}
		else if (NowQuality == Quality.Normal)
		{
			resolutionChangeFlg = true;
			targetHeight        = 1024;
			
			//アンチエイリアスを無効化
			QualitySettings.antiAliasing = 0;
			
		}
		else if (NowQuality == Quality.Low)
		{
			resolutionChangeFlg = true;
			targetHeight        = 768;
			
			//アンチエイリアスを無効化
			QualitySettings.antiAliasing = 0;
		}

		if (resolutionChangeFlg)
		{
			//設定した解像度の比率を決める 
			float rate    = (float)targetHeight / DefaultScreenHeight;
			
			// Capping the rate at 1 means the screen is only ever shrunk; for example, a 1920x1080
			// start at Normal gives 1024/1080 ≈ 0.948 and 1820x1024, and at Low gives 1365x768.
			if (rate > 1.0f)
			{
				rate = 1.0f;
			}

			int changeX   = (int)(DefaultScreenWidth  * rate);
			int changeY   = (int)(DefaultScreenHeight * rate);

			Screen.SetResolution(changeX , changeY , true , 60);
		}
	}

	private static void ResolutionReset()
	{
		Screen.SetResolution(DefaultScreenWidth , DefaultScreenHeight , true , 60);
		
		//品質に合わせてアンチエイリアスを設定する
		if (NowQuality == Quality.High)
		{
			QualitySettings.antiAliasing = 8;
		}
		else if (NowQuality == Quality.Normal)
		{
			QualitySettings.antiAliasing = 0;
		}
		else if (NowQuality == Quality.Low)
		{
			QualitySettings.antiAliasing = 0;
		}
	}
	
	public static void QualityChange()
	{
		Init();
		

		if (Application.loadedLevelName == SceneName.Game.ToString())
		{
			ResolutionSet();
		}
		else
		{
			ResolutionReset();
		}
	}
}
