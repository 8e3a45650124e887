/*
 * Asset listing the BGM and SE clips that SoundManager loads from Resources and searches by clip
 * name.
 */
using UnityEngine;

public class SoundPool : ScriptableObject
{
	[SerializeField]
	AudioClip[] _bgm;
	public AudioClip[] Bgm { get { return _bgm; } }

	[SerializeField]
	AudioClip[] _se;
	public AudioClip[] Se { get { return _se; } }
}
