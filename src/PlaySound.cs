/*
 * Plays or stops one sound chosen in the Inspector, either on enable or when Play and Stop are
 * called. The value int.MinValue cast to each enum marks no choice, and a chosen BGM takes
 * precedence over a chosen SE. Ticking _reset in the Inspector clears both choices and the
 * on-enable flag, then unticks itself.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute (Feature = "renaming" , ApplyToMembers = false )]
public class PlaySound : MonoBehaviour
{

	[SerializeField]
	private bool _onEnable;
	[SerializeField]
	private bool _reset;

	/// <summary>
	/// Starts at the no-choice marker, so a new component plays nothing.
	/// </summary>
	[SerializeField]
	private SoundName.Bgm _bgm = (SoundName.Bgm)int.MinValue;
	[SerializeField]
	private SoundName.Se _se = (SoundName.Se)int.MinValue;

	private void OnValidate()
	{
		if( _reset )
		{
			_reset = false;
			_bgm = (SoundName.Bgm)int.MinValue;
			_se = (SoundName.Se)int.MinValue;
			_onEnable = false;
		}
	}

	private void OnEnable()
	{
		if( _onEnable )
			Play();
	}

	public void Play()
	{
		if( _bgm != (SoundName.Bgm)int.MinValue )
		{
			SoundManager.PlayBgm(_bgm.ToString());
		}
		else if( _se != (SoundName.Se)int.MinValue )
		{
			SoundManager.PlaySe(_se.ToString());
		}
	}

	public void Stop()
	{
		if( _bgm != (SoundName.Bgm)int.MinValue )
		{
			SoundManager.StopBgm();
		}
		else if( _se != (SoundName.Se)int.MinValue )
		{
			SoundManager.StopSe(_se.ToString());
		}
	}
}
