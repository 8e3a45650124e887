// The start program's scene list (Scenes.cs): what the Shop and RacketSelect scene file would hold that its jobs need.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Shop: one gacha card (gacha id 1) in GachaManager's list; the result cards sit in the
    /// result dialog; a shop slot's bonus text sits on its own panel (hidden when a pack has no
    /// bonus); the daily sale's currency icons (Diamond 0, Coin 1) and sold-out mark; one racket details dialog for
    /// the scene; dialogs and templates start hidden.
    /// </summary>
    static void ShopSetup(GameObject[] roots)
    {
        var shop = roots[0].GetComponent<ShopManager>();
        var gacha = (GachaManager)Get(shop, "gachaManager");
        var node = Child<GachaNode>(gacha, "GachaNode");
        Set(node, "gachaManager", gacha);
        foreach (string f in new[] { "gachaGuide", "useDiamondText", "useDiamondText11" }) Set(node, f, Child<Text>(node, f));
        foreach (string f in new[] { "gachaButton", "gachaButton11", "helpButton" }) Set(node, f, Child<Button>(node, f));
        foreach (string f in new[] { "soldOut", "soldOut11" }) Set(node, f, Child<Image>(node, f));
        Set(gacha, "gachaNodes", new[] { node });

        var playDialog = (GameObject)Get(gacha, "gachaPlayDialog");
        ((Component)Get(gacha, "gachaPlayAnimation")).transform.SetParent(playDialog.transform, false);
        ((Component)Get(gacha, "elevenGachaPlayAnimation")).transform.SetParent(playDialog.transform, false);
        playDialog.SetActive(false);
        Hide(gacha, "percentNodeOriginal");

        BonusPanel((ItemShopBase)Get(Get(shop, "coinShopManager"), "coinShopOriginal"));
        BonusPanel((ItemShopBase)Get(Get(shop, "purchaseShopManager"), "purchaseShopOriginal"));
        Hide((Component)Get(shop, "purchaseShopManager"), "purchaseSuccessDialog");
        Hide((Component)Get(shop, "installSaleObje"), "communicationFailureObje");

        var daily = (DailySaleNode)Get(Get(shop, "dailySaleManager"), "dailySaleNodeOriginal");
        Set(daily, "currencySprite", new[] { new Sprite { name = "Diamond" }, new Sprite { name = "Coin" } });
        var soldOut = new GameObject("soldOut");
        soldOut.transform.SetParent(daily.transform, false);
        Set(daily, "soldOutObjes", new[] { soldOut });

        var resultCheck = (RacketStatusCheck)Get(Get(gacha, "gachaPlayAnimation"), "racketStatusCheck");
        SharedDetails(shop, resultCheck, (RacketStatusCheck)Get(daily, "racketStatusCheck"));
    }

    /// <summary>
    /// RacketSelect: the level-up dialog, its particle template and the video confirmation start
    /// hidden; one racket details dialog for the scene, which every node's status check opens.
    /// </summary>
    static void RacketSelectSetup(GameObject[] roots)
    {
        var manager = roots[0].GetComponent<RacketSelectManager>();
        var strengthen = (StrengthenDialog)Get(manager, "strengthenDialog");
        Hide(strengthen, "statusUpParticle");
        Hide(manager, "strengthenDialog", "racketLevelUpVideoConfirm");
        SharedDetails(manager, (RacketStatusCheck)Get(Get(manager, "selectNodeOriginal"), "racketStatusCheck"));
    }

    /// <summary>
    /// The first status check's details dialog becomes the scene's only one (under the root,
    /// hidden); the other checks open it too.
    /// </summary>
    static void SharedDetails(Component root, RacketStatusCheck first, params RacketStatusCheck[] others)
    {
        var details = (RacketDetails)Get(first, "racketDetailsDialog");
        details.transform.SetParent(root.transform, false);
        details.gameObject.SetActive(false);
        foreach (RacketStatusCheck check in others)
        {
            Object.Destroy(((Component)Get(check, "racketDetailsDialog")).gameObject);
            Set(check, "racketDetailsDialog", details);
        }
    }

    static void BonusPanel(ItemShopBase slot)
    {
        var panel = new GameObject("bonus");
        panel.transform.SetParent(slot.transform, false);
        ((Text)Get(slot, "bonusNumText")).transform.SetParent(panel.transform, false);
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}
