/*
 * Plays the chosen SE when the object is clicked or tapped through the EventSystem; with _once
 * set, only the first click plays. Ticking _reset in the Inspector clears the choice and the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Reflection.ObfuscationAttribute (Feature = "renaming" , ApplyToMembers = false )]
public class TapSeCall : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private SoundName.Se _se;

	[SerializeField]
	private bool _reset;

	[SerializeField]
	private bool _once;

	bool called;

	private void OnValidate()
	{
		if( _reset )
		{
			_reset = false;
			_once = false;
			// This value lies outside the enum, so its ToString is a number that matches no clip
			// and taps then play nothing.
			_se = (SoundName.Se)int.MinValue;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if( _once && called )
			return;

		SoundManager.PlaySe(_se.ToString());
		called = true;
	}
}
