/*
 * Fills in and shows a purchase result dialog for one or two rewards. Both paths build the title
 * from the localized text under key 49, with the item name as its only format argument, and then
 * activate the dialog.
 */
using UnityEngine.UI;
using UnityEngine;

public class PurchaseSuccessDialog : MonoBehaviour {

    [SerializeField] private Image itemImage;
    [SerializeField] private Text numText;

    [SerializeField] private GameObject reward2Parent;
    [SerializeField] private Image itemImage2;
    [SerializeField] private Text numText2;
    [SerializeField] private Text nameText;

    public void Initialize(Sprite sprite, string itemName, int getNum) {
        itemImage.sprite = sprite;
        numText.text = getNum.ToString();

        nameText.text = string.Format(Localization.GetText("49"), itemName);

        // The second reward slot is optional; when present, it is hidden for a single reward.
        if( reward2Parent != null) {
            reward2Parent.gameObject.SetActive(false);
        }
        this.gameObject.SetActive(true);
    }

    public void InitializeRewardDouble(Sprite sprite, int getNum, Sprite sprite2, int getNum2, string itemName) {
        // Without the second slot nothing is filled in, and the dialog stays as it was.
        if (this.reward2Parent == null) {
            return;
        }
        itemImage.sprite = sprite;
        numText.text = getNum.ToString();
        itemImage2.sprite = sprite2;
        numText2.text = getNum2.ToString();

        nameText.text = string.Format(Localization.GetText("49"), itemName);
       
        reward2Parent.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
    }
}
