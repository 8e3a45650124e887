/*
 * Moves this object from a start local position to an end local position over a given time, then
 * destroys it, keeping it alive for at least one second in all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusUpParticle : MonoBehaviour
{
    public void MoveStart(Vector3 startPos, Vector3 endPos, float moveTime)
    {
        // Activated first because Unity cannot start a coroutine on an inactive object.
        this.gameObject.SetActive(true);
        StartCoroutine(Move(startPos, endPos, moveTime));
    }

    public IEnumerator Move(Vector3 startPos, Vector3 endPos, float moveTime)
    {
        float checkTime = 0f;

        int count = 0;                          //無限ループを防ぐため
        //開始地点に移動
        transform.localPosition = startPos;

        while (checkTime < moveTime)
        {
            checkTime += Time.deltaTime;

            count++;
            //経過時間に応じて、
            transform.localPosition = Vector3.Lerp(startPos, endPos, checkTime / moveTime);

            //無限ループを防止
            if (500 <= count) { break; }

            yield return null;
        }

        //最終地点に移動で止めを刺す
        transform.localPosition = endPos;

        if (moveTime < 1f)
        {
            // With a moveTime of 0.4 it waits 0.6 seconds more. A moveTime of 0 or less skips the
            // loop and still waits 1 − moveTime.
            yield return new WaitForSeconds(1f - moveTime);
        }

        Destroy(gameObject);
    }  
}
