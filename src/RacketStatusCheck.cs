/*
 * Remembers the racket id from Initialize and, when the action fires, looks up that racket's
 * master record and passes it to the details dialog.
 */
using UnityEngine;

using UnityEngine.UI;

public class RacketStatusCheck : MonoBehaviour
{
    [SerializeField]
    private RacketDetails racketDetailsDialog;

    private int racketId;

    public void Initialize(int racketId)
    {
        this.racketId = racketId;
    }

    public void RacketStatusCheckAction()
    {
        racketDetailsDialog.RacketDataSet(MstData.RacketMsts[MstData.RacketMstNumberFromId(racketId)]);
    }
}
