/*
 * Holds a FollowTarget and a point Animator set in the Inspector, and exposes both through
 * read-only properties.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

public class PointEffect : MonoBehaviour
{
	// フォローターゲット
	[SerializeField]
	FollowTarget followTarget = null;

	// ポイントアニメーター
	[SerializeField]
	Animator pointAnimator = null;

	// フォローターゲット取得
	public FollowTarget GetFollowTarget { get { return followTarget; } }

	// ポイントアニメーター取得
	public Animator GetPointAnimator { get { return pointAnimator; } }
}
