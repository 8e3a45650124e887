/*
 * Supplies the texts and settings that a ContactManagerBase subclass overrides for a contact form.
 * Every text getter checks Language.NowLanguage and returns Japanese text only when it is
 * Japanese, falling back to English for every other language. Category builds a new array on each
 * read.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNEDOR.Ad;
using UnityEngine.SceneManagement;
using CF.Url;
using UnityEngine.UI;
using JALNEDOR;

/// <summary>
/// お問い合わせ
/// </summary>
public class ContactManager : ContactManagerBase
{
    /// <summary>
    /// 項目
    /// </summary>
    protected override KeyValuePair<string, string>[] Category
    {
        // Both languages list three pairs in the same order, so an index picks the matching
        // category in either language. Each key is a short label, and each value is a multi-line
        // prompt with bullet lines for the user to fill in.
        get
        {
            if (Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                return new KeyValuePair<string, string>[] {
                    new KeyValuePair<string, string>("バグ報告", "どのようなバグですか？\n・\n\nどのタイミングで発生しましたか？\n・\n\nその他ご自由に入力してください。\n・"),
                    new KeyValuePair<string, string>("課金未反映", "未反映の商品名・個数を入力してください。\n・"),
                    new KeyValuePair<string, string>("その他" ,"ご自由に入力してください。\n・") };
            }
            return new KeyValuePair<string, string>[] {
                new KeyValuePair<string, string>("Bug report", "How is this bug?\n･\n\nWhen it happened?\n･\n\nPlease input anything you want to tell us.\n･"),
                new KeyValuePair<string, string>("Item not received", "Please input the item and its qty which didn't receive.\n･"),
                new KeyValuePair<string, string>("Other" ,"Please type anything you want to .\n・") };
        }
    }
    /// <summary>
    /// IDの生成
    /// </summary>
    protected override string GenerateId
    {
        // Both IDs are fixed strings that do not depend on the language.
        get { return "GenerateId"; }
    }

    /// <summary>
    /// IDの取得
    /// </summary>
    protected override string PublicId
    {
        get { return "PublicId"; }
    }

    /// <summary>
    /// 案内文１
    /// </summary>
    protected override string TitleText
    {
        get
        {
            if (Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                return "お問い合わせ";
            }
            return "Contact Us";
        }
    }

    /// <summary>
    /// 案内文2
    /// </summary>
    protected override string DescriptionText
    {
        get
        {
            if (Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                return "※未反映商品のお客様は\n購入した商品の再タップをお試しください。";
            }
            return "* Customers of unreflected products, please try re-tapping the items you bought.";
        }
    }

    /// <summary>
    /// エラーメッセージ
    /// </summary>
    protected override string ErrorText
    {
        get
        {
            if (Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                // The shown error asks for a Gmail address in both languages.
                return "Gmailアドレスを入力してください！";
            }
            return "Please enter the Gmail.";
        }
    }

    /// <summary>
    ///  入力場所案内
    /// </summary>
    protected override string ExampleMailAddress
    {
        get
        {
            if (Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                // Only the label prefix differs between the two languages; the example address is
                // the same.
                return "例:etc@gmail.com";
            }
            return "e.g.:etc@gmail.com";
        }
    }

    /// <summary>
    /// 警告文
    /// </summary>
    protected override string Caution
    {
        get
        {
            if (Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                // Returns the divider line in the selected language.
                return "--------- 以下の内容はそのままで ---------";
            }
            return "--------- The followings are as it below ---------";
        }
    }
}
