// The start program's scene list (Scenes.cs): what the Shop and RacketSelect scene file would hold that its jobs need.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Shop: one gacha card (gacha id 1) in GachaManager's list; the result cards sit in the
    /// result dialog; a shop slot's bonus text sits on its own panel (hidden when a pack has no
    /// bonus); the daily sale's currency icons (Diamond 0, Coin 1) and sold-out mark; one racket details dialog for
    /// the scene, which the single draw's card, the daily-sale row and each of the eleven draw's eleven cards open
    /// through a status check of their own; the coin and diamond labels; dialogs and templates start hidden.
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

        var card = (GachaPlayAnimation)Get(gacha, "gachaPlayAnimation");
        var sharedCheck = (RacketStatusCheck)Get(card, "racketStatusCheck");
        var details = SharedDetails(shop, sharedCheck);
        Object.DestroyImmediate(sharedCheck.gameObject);
        Set(card, "racketStatusCheck", StatusCheck(Child<Transform>(card, "racketStatusCheck"), details));
        Set(daily, "racketStatusCheck", StatusCheck(Child<Transform>(daily, "racketStatusCheck"), details));
        ElevenCards((ElevenGachaPlayAnimation)Get(gacha, "elevenGachaPlayAnimation"), details);
        Balances(shop);
    }

    /// <summary>
    /// The eleven draw's result: eleven cards, each a racket icon with its status check, and one effect set with a
    /// rarity effect (three particles, rarity 0 to 2) per card.
    /// </summary>
    static void ElevenCards(ElevenGachaPlayAnimation eleven, RacketDetails details)
    {
        var icons = new Image[11];
        var checks = new RacketStatusCheck[icons.Length];
        var effects = new EffeSet[icons.Length];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = Child<Image>(eleven, "Card" + (i + 1));
            checks[i] = StatusCheck(icons[i], details);
            effects[i] = new EffeSet
            {
                rarityParticle0 = Child<Transform>(icons[i], "rarity0").gameObject,
                rarityParticle1 = Child<Transform>(icons[i], "rarity1").gameObject,
                rarityParticle2 = Child<Transform>(icons[i], "rarity2").gameObject,
            };
        }
        var effectSet = Child<ElevenRacketEffectSet>(eleven, "effects");
        Set(effectSet, "rarityEffects", effects);
        Set(eleven, "resultRacketIcons", icons);
        Set(eleven, "racketStatusCheck", checks);
        Set(eleven, "elevenRacketEffectSets", new[] { effectSet });
    }

    /// <summary>A status check on the holder's object that opens the scene's racket details.</summary>
    static RacketStatusCheck StatusCheck(Component holder, RacketDetails details)
    {
        var check = holder.gameObject.AddComponent<RacketStatusCheck>();
        Set(check, "racketDetailsDialog", details);
        return check;
    }

    /// <summary>The coin and diamond labels (DiamondTextSet on a Text) under the scene's root.</summary>
    static void Balances(Component root)
    {
        foreach (var type in new[] { DiamondTextSet.ItemType.Coin, DiamondTextSet.ItemType.Diamond })
        {
            var label = Child<Text>(root, type + "Label");
            label.gameObject.AddComponent<DiamondTextSet>().itemType = type;
        }
    }

    /// <summary>
    /// RacketSelect: the level-up dialog, its particle template and the video confirmation start
    /// hidden; one racket details dialog for the scene, which every node's status check opens; the
    /// coin and diamond labels.
    /// </summary>
    static void RacketSelectSetup(GameObject[] roots)
    {
        var manager = roots[0].GetComponent<RacketSelectManager>();
        var strengthen = (StrengthenDialog)Get(manager, "strengthenDialog");
        Hide(strengthen, "statusUpParticle");
        Hide(manager, "strengthenDialog", "racketLevelUpVideoConfirm");
        SharedDetails(manager, (RacketStatusCheck)Get(Get(manager, "selectNodeOriginal"), "racketStatusCheck"));
        Balances(manager);
    }

    /// <summary>
    /// The status check's details dialog becomes the scene's only one (under the root, hidden).
    /// </summary>
    static RacketDetails SharedDetails(Component root, RacketStatusCheck first)
    {
        var details = (RacketDetails)Get(first, "racketDetailsDialog");
        details.transform.SetParent(root.transform, false);
        details.gameObject.SetActive(false);
        return details;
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
