/*
 * Plays the match's on-screen announcement effects, each an Animator object that is switched on
 * and then hidden again when its animation finishes. Every public method follows the same pattern:
 * it stops any pending end-wait for that effect, shows the object, and starts EffectEnd, keeping
 * the returned enumerator in a per-effect field. EffectEnd's callback clears that field, so a
 * non-null field means the effect is still playing. The racket-hit effect has two animators, one
 * per player, which share one field. Some effects fill in Text fields before they are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayEffect : MonoBehaviour
{
	// ユーザポイント
	[SerializeField]
	Animator userPoint = null;

	// チェンジエンド
	[SerializeField]
	Animator changeEnd = null;

	// デュース
	[SerializeField]
	Animator deuce = null;

	// ゲームポイント
	[SerializeField]
	Animator gamePoint = null;

	// マッチポイント
	[SerializeField]
	Animator matchPoint = null;

	// ゲームウォンバイ
	[SerializeField]
	Animator gameWonBy = null;

	/// <summary>
	/// Receives the winner's name in GameWonByEffe before the game-won-by effect is shown.
	/// </summary>
	[SerializeField]
	Text winPlayerText = null;

	// マッチウォンバイ
	[SerializeField]
	Animator matchWonBy = null;

	/// <summary>
	/// Receives the winner's name in MatchWonByEffe before the match-won-by effect is shown.
	/// </summary>
	[SerializeField]
	Text winWatchPlayerText = null;

	// サーブチェンジ
	[SerializeField]
	Animator serveChange = null;

	// ゲームスタート
	[SerializeField]
	Animator gameStart = null;

	/// <summary>
	/// Filled with the cpuLevel argument of GameStartEffe.
	/// </summary>
	[SerializeField]
	Text cpuLevelText = null;

	/// <summary>
	/// Filled with the gameTime argument of GameStartEffe.
	/// </summary>
	[SerializeField]
	Text gameTimeText = null;

	// ラケットヒット演出
	[SerializeField]
	Animator racketHit = null;

	// ラケットヒット演出(2P用)
	[SerializeField]
	Animator racketHit2 = null;

	// ユーザポイントエフェクトエンドのコルーチン取得
	IEnumerator userPointEffeEnd = null;

	// チェンジエンドエフェクトエンドのコルーチン取得
	IEnumerator changeEndEffeEnd = null;

	// デュースエフェクトエンドのコルーチン取得
	IEnumerator deuceEffeEnd = null;

	// ゲームポイントエフェクトエンドのコルーチン取得
	IEnumerator gamePointEffeEnd = null;

	// マッチポイントエフェクトエンドのコルーチン取得
	IEnumerator matchPointEffeEnd = null;

	// ゲームウォンバイエフェクトエンドのコルーチン取得
	IEnumerator gameWonByEffeEnd = null;

	// マッチウォンバイエフェクトエンドのコルーチン取得
	IEnumerator matchWonByEffeEnd = null;

	// サーブチェンジエフェクトエンドのコルーチン取得
	IEnumerator serveChangeEffeEnd = null;

	// ゲームスタートエフェクトエンドのコルーチン取得
	IEnumerator gameStartEffeEnd = null;

	// ラケットヒットエフェクトエンドのコルーチン取得
	IEnumerator racketHitEffeEnd = null;

	// マッチウォンバイエフェクト取得
	public Animator GetMatchWonBy { get { return matchWonBy; } }

	// ユーザポイント演出
	public void UserPointEffe()
	{
		// A non-null field means an earlier call is still waiting, so it is stopped and the object
		// hidden first, letting the effect be shown again from an inactive state; each effect
		// method below repeats this restart step.
		if (userPointEffeEnd != null)
		{
			// Stopping the stored enumerator ends that run before it reaches its own hide step and
			// callback, which is why the object is hidden here by hand.
			StopCoroutine (userPointEffeEnd);
			userPoint.gameObject.SetActive (false);
		}

		// 演出表示
		userPoint.gameObject.SetActive (true);

		// 演出終了後処理
		userPointEffeEnd = EffectEnd (userPoint, () =>
		{
			// Clearing the field marks the effect as finished, so the next call skips the stop
			// step.
			userPointEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (userPointEffeEnd);
	}

	// チェンジエンド演出
	public void ChangeEndEffe()
	{
		if (changeEndEffeEnd != null)
		{
			StopCoroutine (changeEndEffeEnd);
			changeEnd.gameObject.SetActive (false);
		}

		// 演出表示
		changeEnd.gameObject.SetActive (true);

		// 演出終了後処理
		changeEndEffeEnd = EffectEnd (changeEnd, () =>
		{
			changeEndEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (changeEndEffeEnd);
	}

	// デュース演出
	public void DeuceEffe()
	{
		if (deuceEffeEnd != null)
		{
			StopCoroutine (deuceEffeEnd);
			deuce.gameObject.SetActive (false);
		}

		// 演出表示
		deuce.gameObject.SetActive (true);

		// 演出終了後処理
		deuceEffeEnd = EffectEnd (deuce, () =>
		{
			deuceEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (deuceEffeEnd);
	}

	// ゲームポイント演出
	public void GamePointEffe()
	{
		if (gamePointEffeEnd != null)
		{
			StopCoroutine (gamePointEffeEnd);
			gamePoint.gameObject.SetActive (false);
		}

		// 演出表示
		gamePoint.gameObject.SetActive (true);

		// 演出終了後処理
		gamePointEffeEnd = EffectEnd (gamePoint, () =>
		{
			gamePointEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (gamePointEffeEnd);
	}

	// マッチポイント演出
	public void MatchPointEffe()
	{
		if (matchPointEffeEnd != null)
		{
			StopCoroutine (matchPointEffeEnd);
			matchPoint.gameObject.SetActive (false);
		}

		// 演出表示
		matchPoint.gameObject.SetActive (true);

		// 演出終了後処理
		matchPointEffeEnd = EffectEnd (matchPoint, () =>
		{
			matchPointEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (matchPointEffeEnd);
	}

	// ゲームウォンバイ演出
	public void GameWonByEffe(string winPlayerName)
	{
		if (gameWonByEffeEnd != null)
		{
			StopCoroutine (gameWonByEffeEnd);
			gameWonBy.gameObject.SetActive (false);
		}

		// Written before activation so the new name is already in place when the effect appears.
		winPlayerText.text = winPlayerName;

		// 演出表示
		gameWonBy.gameObject.SetActive (true);

		// 演出終了後処理
		gameWonByEffeEnd = EffectEnd (gameWonBy, () =>
		{
			gameWonByEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (gameWonByEffeEnd);
	}

	// マッチウォンバイ演出
	public void MatchWonByEffe(string winPlayerName)
	{
		if (matchWonByEffeEnd != null)
		{
			StopCoroutine (matchWonByEffeEnd);
			matchWonBy.gameObject.SetActive (false);
		}

		winWatchPlayerText.text = winPlayerName;

		// 演出表示
		matchWonBy.gameObject.SetActive (true);

		// 演出終了後処理
		matchWonByEffeEnd = EffectEnd (matchWonBy, () =>
		{
			matchWonByEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (matchWonByEffeEnd);
	}

	// サーブチェンジ演出
	public void ServeChangeEffe()
	{
		if (serveChangeEffeEnd != null)
		{
			StopCoroutine (serveChangeEffeEnd);
			serveChange.gameObject.SetActive (false);
		}

		// 演出表示
		serveChange.gameObject.SetActive (true);

		// 演出終了後処理
		serveChangeEffeEnd = EffectEnd (serveChange, () =>
		{
			serveChangeEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (serveChangeEffeEnd);
	}

	// ゲームスタート演出
	public void GameStartEffe(string cpuLevel, string gameTime)
	{
		if (gameStartEffeEnd != null)
		{
			StopCoroutine (gameStartEffeEnd);
			gameStart.gameObject.SetActive (false);
		}

		cpuLevelText.text = cpuLevel;
		gameTimeText.text = gameTime;

		// 演出表示
		gameStart.gameObject.SetActive (true);

		// 演出終了後処理
		gameStartEffeEnd = EffectEnd (gameStart, () =>
		{
			gameStartEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine (gameStartEffeEnd);
	}

	// ラケットヒット演出
	public void RacketHitEffe(bool hitIsPlayer1)
	{
		// A player 1 hit uses racketHit, and any other hit uses racketHit2.
		Animator racketHitEffe = racketHit;
		if (hitIsPlayer1 == false)
		{
			racketHitEffe = racketHit2;
		}

		// If the animator for that side is unassigned, the call does nothing and leaves any
		// running hit effect untouched.
		if (racketHitEffe == null)
		{
			return;
		}

		// Both sides share this one field, so the pending run may belong to either animator; both
		// are hidden, each only if assigned.
		if (racketHitEffeEnd != null)
		{
			StopCoroutine(racketHitEffeEnd);
			if (racketHit != null)
			{
				racketHit.gameObject.SetActive(false);
			}
			if (racketHit2 != null)
			{
				racketHit2.gameObject.SetActive(false);
			}
		}

		// 演出表示
		racketHitEffe.gameObject.SetActive(true);

		// 演出終了後処理
		racketHitEffeEnd = EffectEnd(racketHitEffe, () =>
		{
			racketHitEffeEnd = null;
		});

		// エフェクト終了待ち
		StartCoroutine(racketHitEffeEnd);
	}

	// エフェクトエンド処理
	IEnumerator EffectEnd(Animator effect, System.Action endAction)
	{
		// アニメーション終了待ち
		yield return new WaitForAnimation(effect, 0);

		// 演出非表示
		effect.gameObject.SetActive (false);

		// アクション実行
		endAction ();
	}
}
