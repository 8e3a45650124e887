/*
 * Flips the assigned object between active and inactive on each call.
 */
using UnityEngine;

public class AcriveChange : MonoBehaviour
{
    [SerializeField]
    private GameObject activeChangeObje;
    public void Change()
    {
        activeChangeObje.gameObject.SetActive(!activeChangeObje.gameObject.activeSelf);
    }
}
