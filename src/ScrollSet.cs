/*
 * Moves a ScrollRect so that a given item lines up with half the viewport's width or height,
 * either in one jump (Warp) or stepped frame by frame (Scroll). Each public method starts a
 * coroutine that waits one frame, switches the rect to Clamped movement and sets
 * content.anchoredPosition. The coroutine then pulls the normalized position back into 0 to 1,
 * waits another frame and restores the caller's movement type. That type is restored only if the
 * coroutine runs to its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollSet : MonoBehaviour
{
    #region スクロールを指定した位置に移動
    
    //横のScroll位置指定
    //行数制限がないものに使用
    public void AdjusHorizontalWarp(ScrollRect scrollRect, GameObject item)
    {
        //アドレス固定エラー対策
        StartCoroutine(AdjusHorizontalWarpMove(scrollRect, item));
    }
    /// <summary>
    /// The target x is half the viewport width minus the item's local x, while y keeps its current
    /// value. With an 800 wide viewport and an item at x 1000, the content goes to 400 - 1000 =
    /// -600.
    /// </summary>
    private IEnumerator AdjusHorizontalWarpMove(ScrollRect scrollRect, GameObject item)
    {
        yield return null;

        // 一旦、移動タイプを変更　慣性を停止
        ScrollRect.MovementType movementType = scrollRect.movementType;
        // Clamped stays in force for the move frame and the frame after it, and then the saved
        // type is put back.
        scrollRect.movementType = ScrollRect.MovementType.Clamped;

        // アイテムの座標からコンテンツ上の座標を出す。
        Vector2 pos = scrollRect.content.anchoredPosition;
        pos.x = scrollRect.viewport.rect.width / 2 - item.transform.localPosition.x;

        // その位置まで移動する。
        scrollRect.content.anchoredPosition = pos;

        // 補正分移動する。
        if (scrollRect.horizontalNormalizedPosition < 0)
        {
            // Writing the normalized position moves the content back to the nearest end when the
            // computed target overshot the scrollable range.
            scrollRect.horizontalNormalizedPosition = 0.0f;
        }
        else if (scrollRect.horizontalNormalizedPosition > 1)
        {
            scrollRect.horizontalNormalizedPosition = 1;
        }

        // ドラッグの状態を無くす。
        yield return null;

        // 移動タイプを戻す。
        scrollRect.movementType = movementType;
    }

    //横のScroll位置指定
    //行数制限があるものに使用
    public void AdjusHorizontalScroll(ScrollRect scrollRect, GameObject item, float scrollSpeed)
    {
        //アドレス固定エラー対策
        StartCoroutine(AdjusHorizontalScrollMove(scrollRect, item, scrollSpeed));
    }
    /// <summary>
    /// The direction is fixed once, by comparing the target with the start. Each frame moves
    /// deltaTime × scrollSpeed, so a speed of 600 at 60 frames per second steps 10 per frame. When
    /// a step reaches or passes the target, the content snaps exactly onto it. If the target equals
    /// the start, the first step already meets it and the snap happens without waiting a frame.
    /// </summary>
    private IEnumerator AdjusHorizontalScrollMove(ScrollRect scrollRect, GameObject item, float scrollSpeed)
    {
        yield return null;

        // 一旦、移動タイプを変更　慣性を停止
        ScrollRect.MovementType movementType = scrollRect.movementType;
        scrollRect.movementType = ScrollRect.MovementType.Clamped;

        // アイテムの座標からコンテンツ上の座標を出す。
        //移動先
        Vector2 pos = scrollRect.content.anchoredPosition;
        pos.x = scrollRect.viewport.rect.width / 2 - item.transform.localPosition.x;

        //移動前
        Vector2 startPos = scrollRect.content.anchoredPosition;
        Vector2 nowPos = startPos;

        //移動
        bool scrollMove = false;
        while (!scrollMove)
        {
            //移動終了フラグ
            bool moveEnd = false;
            //移動数の増減
            if (pos.x <= startPos.x)
            {
                nowPos.x -= Time.deltaTime * 1f * scrollSpeed;
                if (nowPos.x <= pos.x)
                {
                    moveEnd = true;
                }
            }
            else
            {
                nowPos.x += Time.deltaTime * 1f * scrollSpeed;
                if (nowPos.x >= pos.x)
                {
                    moveEnd = true;
                }
            }

            //最終位置の調整と終了処理
            if (moveEnd)
            {
                scrollMove = true;
                scrollRect.content.anchoredPosition = pos;

                // Leaves the loop before the per-frame write and yield, so the snapped position is
                // not overwritten by nowPos.
                break;
            }

            // その位置まで移動する。
            scrollRect.content.anchoredPosition = nowPos;

            yield return null;
        }

        // 補正分移動する。
        if (scrollRect.horizontalNormalizedPosition < 0)
        {
            scrollRect.horizontalNormalizedPosition = 0.0f;
        }
        else if (scrollRect.horizontalNormalizedPosition > 1)
        {
            scrollRect.horizontalNormalizedPosition = 1;
        }

        // ドラッグの状態を無くす。
        yield return null;

        // 移動タイプを戻す。
        scrollRect.movementType = movementType;
    }

    //縦のScroll位置指定
    //行数制限がないものに使用
    public void AdjusVerticalWarp(ScrollRect scrollRect, GameObject item)
    {
        //アドレス固定エラー対策
        StartCoroutine(AdjusVerticalWarpMove(scrollRect, item));
    }
    /// <summary>
    /// Does the same as the horizontal jump on the y axis: half the viewport height minus the
    /// item's local y. For example, 600 / 2 - (-900) = 1200.
    /// </summary>
    private IEnumerator AdjusVerticalWarpMove(ScrollRect scrollRect, GameObject item)
    {
        yield return null;

        // 一旦、移動タイプを変更　慣性を停止
        ScrollRect.MovementType movementType = scrollRect.movementType;
        scrollRect.movementType = ScrollRect.MovementType.Clamped;

        // アイテムの座標からコンテンツ上の座標を出す。
        Vector2 pos = scrollRect.content.anchoredPosition;
        pos.y = scrollRect.viewport.rect.height / 2 - item.transform.localPosition.y;

        // その位置まで移動する。
        scrollRect.content.anchoredPosition = pos;

        // 補正分移動する。
        if (scrollRect.verticalNormalizedPosition < 0)
        {
            scrollRect.verticalNormalizedPosition = 0.0f;
        }
        else if (scrollRect.verticalNormalizedPosition > 1)
        {
            scrollRect.verticalNormalizedPosition = 1;
        }

        // ドラッグの状態を無くす。
        yield return null;

        // 移動タイプを戻す。
        scrollRect.movementType = movementType;
    }

    //縦のScroll位置指定
    //行数制限があるものに使用
    public void AdjusVerticalScroll(ScrollRect scrollRect, GameObject item, float scrollSpeed)
    {
        //アドレス固定エラー対策
        StartCoroutine(AdjusVerticalScrollMove(scrollRect, item, scrollSpeed));
    }
    /// <summary>
    /// Vertical steps are scaled by 100 rather than the horizontal factor of 1, so a scrollSpeed of
    /// 10 at 60 frames per second moves about 16.7 per frame.
    /// </summary>
    private IEnumerator AdjusVerticalScrollMove(ScrollRect scrollRect, GameObject item, float scrollSpeed)
    {
        yield return null;

        // 一旦、移動タイプを変更　慣性を停止
        ScrollRect.MovementType movementType = scrollRect.movementType;
        scrollRect.movementType = ScrollRect.MovementType.Clamped;

        // アイテムの座標からコンテンツ上の座標を出す。
        //移動先
        Vector2 pos = scrollRect.content.anchoredPosition;
        pos.y = scrollRect.viewport.rect.height / 2 - item.transform.localPosition.y;

        //移動前
        Vector2 startPos = scrollRect.content.anchoredPosition;
        Vector2 nowPos = startPos;

        //移動
        bool scrollMove = false;
        while (!scrollMove)
        {
            //移動終了フラグ
            bool moveEnd = false;
            //移動数の増減
            if (pos.y <= startPos.y)
            {
                nowPos.y -= Time.deltaTime * 100f * scrollSpeed;
                if (nowPos.y <= pos.y)
                {
                    moveEnd = true;
                }
            }
            else
            {
                nowPos.y += Time.deltaTime * 100f * scrollSpeed;
                if (nowPos.y >= pos.y)
                {
                    moveEnd = true;
                }
            }

            //最終位置の調整と終了処理
            if (moveEnd)
            {
                scrollMove = true;
                scrollRect.content.anchoredPosition = pos;

                break;
            }

            // その位置まで移動する。
            scrollRect.content.anchoredPosition = nowPos;

            yield return null;
        }

        // 補正分移動する。
        if (scrollRect.verticalNormalizedPosition < 0)
        {
            scrollRect.verticalNormalizedPosition = 0.0f;
        }
        else if (scrollRect.verticalNormalizedPosition > 1)
        {
            scrollRect.verticalNormalizedPosition = 1;
        }

        // ドラッグの状態を無くす。
        yield return null;

        // 移動タイプを戻す。
        scrollRect.movementType = movementType;
    }

    #endregion
}
