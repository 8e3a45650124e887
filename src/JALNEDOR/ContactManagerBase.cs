/*
 * Base component for a contact form that ends in a mailto link opened through Application.OpenURL.
 * Subclasses supply the texts and the Category pairs; OnEnable runs Initialize, which fills the
 * labels, hides the error and rebuilds the dropdown from Category. OpenMailer checks the entered
 * account, builds a subject and body from the selected category and device details,
 * percent-encodes both and opens the mail client. The chosen dropdown index is kept in a field so
 * the selection survives re-enabling.
 */
namespace JALNEDOR
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class ContactManagerBase : MonoBehaviour
    {
        #region プロパティ

        /// <summary>SharedPreferenceに保存するためのキーと振り分け時に保存するためのキーを振り分け時キー＋Gmailで返す</summary>
        protected virtual string MailAddressKey { get { return GetType().Name + ".MailAddressKey"; } }

        /// <summary>記録クラスでレポート時に使うメールアドレスを返す</summary>
        public virtual string MailAddress
        {
            // The PlayerPrefs key is the concrete class name plus a suffix, so each subclass
            // stores its own address; the serialized default is used until one is saved.
            get { return PlayerPrefs.GetString(MailAddressKey, _mailAddressDfault); }
            set { PlayerPrefs.SetString(MailAddressKey, value); }
        }

        /// <summary>連絡タイトルの初期値テキストを返す</summary>
        protected abstract string TitleText { get; }

        /// <summary>連絡説明文章の初期値テキストを返す</summary>
        protected abstract string DescriptionText { get; }

        /// <summary>エラー文章の初期値テキストを返す</summary>
        protected abstract string ErrorText { get; }

        /// <summary>ExampleのMailアドレスの初期地テキストを返す</summary>
        protected abstract string ExampleMailAddress { get; }

        /// <summary>開始時のGenerateIdを返す</summary>
        protected abstract string GenerateId { get; }

        /// <summary>開始時の公開IDを返す</summary>
        protected abstract string PublicId { get; }

        /// <summary>最初に入力する必要がある文章（レポートを作成する処理を起点に）を返す</summary>
        protected abstract string Caution { get; }

        /// <summary>ドロップダウンに表示する項目名の配列を返す、Keyは項目名、Valueは最初に表示する文章用の配列</summary>
        protected abstract KeyValuePair<string, string>[] Category { get; }

        #endregion

        #region editorパラメーター

        /// <summary>拡張前のメールアドレス指定用</summary>
        [SerializeField] protected string _mailAddressDfault = "support@studio.example";

        [SerializeField] protected Dropdown _dropdown;
        [SerializeField] protected InputField _gmailInputField;
        [SerializeField] protected Text _titleText;
        [SerializeField] protected Text _descriptionText;
        [SerializeField] protected Text _exampleMailAddressText;
        [SerializeField] protected Text _errorText;

        #endregion

        #region 変数

        protected int _nowSelectToggleIndex;
        /// <summary>
        /// Remembered dropdown selection, written by ChangeDropDown and restored each time
        /// SetDropDown rebuilds the options.
        /// </summary>
        protected int _dropDownIndex;

        #endregion

        #region メソッド

        /// <summary>初期化時と撤去時に通る初期化処理</summary>
        public virtual void Initialize()
        {
            if (_titleText != null) _titleText.text = TitleText;

            if (_descriptionText != null) _descriptionText.text = DescriptionText;

            if (_exampleMailAddressText != null) _exampleMailAddressText.text = ExampleMailAddress;

            // The error text is loaded here but kept hidden until ErrorGmail shows it.
            if (_errorText != null) { _errorText.text = ErrorText; _errorText.gameObject.SetActive(false); }
            SetDropDown(Category);
        }

        /// <summary>メインメニューの共通表示に遷移した時の処理</summary>
        protected virtual void OnEnable()
        {
            Initialize();
        }

        protected virtual void ErrorGmail()
        {
            if (_errorText == null) return;
            // Returning while the message is visible keeps repeated taps from starting extra hide
            // timers. After two seconds the message is hidden again; if the object is disabled
            // first the coroutine stops, and the next Initialize hides the message instead.
            if (_errorText.gameObject.activeSelf) return;
            _errorText.gameObject.SetActive(true);
            DelayProcess(2f, () => { _errorText.gameObject.SetActive(false); });
        }

        /// <summary>指定秒数の後に指定したアクションを呼び出す処理</summary>
        protected virtual void DelayProcess(float seconds, Action action)
        {
            StartCoroutine(DelayProcessThread(seconds, action));
        }

        protected virtual IEnumerator DelayProcessThread(float seconds, Action action)
        {
            // A null action ends the coroutine without waiting.
            if (action == null) yield break;
            yield return new WaitForSeconds(seconds);
            action();
        }

        /// <summary>記録クラスを呼び出す処理</summary>
        public virtual void OpenMailer()
        {
            // An empty field, or one still holding the example address text, counts as no input.
            if (_gmailInputField == null || _exampleMailAddressText == null || _gmailInputField.text == _exampleMailAddressText.text || string.IsNullOrEmpty(_gmailInputField.text))
            {
                ErrorGmail();
                return;
            }
            var atIndex = _gmailInputField.text.IndexOf("@");
            // Whatever precedes the first '@' is kept as the account name and the '@gmail.com'
            // suffix replaces the rest, so 'abc@x' becomes 'abc' plus that suffix; a leading '@'
            // is an error, and input without '@' just gets the suffix.
            if (atIndex > 0)
            {//gmailアカウントに"@gmail.com"が含まれてないなら足しちゃいます
                _gmailInputField.text = _gmailInputField.text.Substring(0, atIndex);
                _gmailInputField.text += "@gmail.com";
            }
            else if (atIndex == 0)
            {
                ErrorGmail();
                return;
            }
            else
            {
                _gmailInputField.text += "@gmail.com";
            }
            //文字列指定
            string subject = Application.productName;
            if (_dropdown != null) subject += " 【" + _dropdown.captionText.text + "】";
            string model = SystemInfo.deviceModel;
            string contact = string.Empty;
            // The body's opening text is the Value whose Key matches the shown caption, and it stays
            // empty if none matches or there is no dropdown.
            for (int i = 0; i < Category.Length; i++) if (_dropdown != null && Category[i].Key == _dropdown.captionText.text) { contact = Category[i].Value; break; }
            // The body holds the category text and the Caution text, then one labelled line each
            // for the account, user id, app version, OS, device model and system language.
            string body = contact + Environment.NewLine + Environment.NewLine + Caution + Environment.NewLine + Environment.NewLine;
            if (_gmailInputField != null) body += "Gmail    : " + _gmailInputField.text + Environment.NewLine;
            body += "UserID   : " + SaveData.GenerateId + Environment.NewLine;
            body += "Ver      : " + Application.version + Environment.NewLine;
            body += "OS       : " + SystemInfo.operatingSystem + Environment.NewLine;
            body += "Device   : " + model + Environment.NewLine;
            body += "Language : " + Application.systemLanguage.ToString() + Environment.NewLine;
            // Percent-encoding both parts keeps spaces, line breaks and the brackets from breaking
            // the mailto URL's query.
            body = Uri.EscapeDataString(body);
            subject = Uri.EscapeDataString(subject);
            // With no recipient address nothing is opened.
            if (string.IsNullOrEmpty(MailAddress)) return;
            Application.OpenURL("mailto:" + MailAddress + "?subject=" + (string.IsNullOrEmpty(subject) ? string.Empty : subject) + "&body=" + (string.IsNullOrEmpty(body) ? string.Empty : body));
        }

        /// <summary>Dropdown用記録クラスを呼び出す処理</summary>
        public virtual void OnValueChangedDropDown(int result)
        {
        }

        /// <summary>InputField用記録クラスを呼び出す処理</summary>
        public virtual void OnValueChangedInputField(string result)
        {
        }

        /// <summary>ToggleのOnValueChenge用記録クラスを呼び出す処理</summary>
        public void OnValueChengeToggle(int index)
        {
            _nowSelectToggleIndex = index;
        }

        public virtual void SetDropDown()
        {
            SetDropDown(Category);
        }

        /// <summary>ドロップダウンメニュー構築処理</summary>
        protected virtual void SetDropDown(params KeyValuePair<string, string>[] category)
        {
            if (_dropdown == null) return;
            _dropdown.options.Clear();
            for (int i = 0; i < category.Length; i++) _dropdown.options.Add(new Dropdown.OptionData(category[i].Key));
            // Restores the remembered index after the rebuild; the caption is then read from
            // category at the dropdown's value, so Category needs at least one entry.
            _dropdown.value = _dropDownIndex;
            _dropdown.captionText.text = category[_dropdown.value].Key;
        }

        public virtual void ChangeDropDown()
        {
            if (_dropdown == null) return;
            _dropDownIndex = _dropdown.value;
        }

        #endregion
    }
}
