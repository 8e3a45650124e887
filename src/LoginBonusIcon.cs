/*
 * Holds inspector references to the state objects, coin container, count text and gift image of
 * one login bonus icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusIcon : MonoBehaviour
{
	public GameObject objectNext;
	public GameObject objectToday;
	public GameObject objectReceived;
	public GameObject coinParent;

	public Text numText;
	public Image giftImage;
}
