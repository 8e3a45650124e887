/*
 * Looks up display text by key in a table of rows, where each row holds one string per language in
 * the order of the language list, and writes it into UI Text components. One copy of the table is
 * loaded from Resources and cloned on first use, and it serves all callers through static members.
 * Each Text passed to SetLocalizationText is remembered with its key. Initialize with a new
 * language then rewrites every remembered Text and tells every registered LocalizationImage to
 * swap its sprite. An unknown language falls back to column 0, and a missing key or short row
 * gives an empty string.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
public class Localization : ScriptableObject
{
    /// <summary>
    /// Resources path of the asset that Instance loads and clones.
    /// </summary>
    private const string LocalizationPath = "Localization";

    /// <summary>
    /// One table row: a key and its strings, indexed by the language's position in _languages.
    /// </summary>
    [System.Serializable]
    public class KeyValue
    {
        [SerializeField]
        public string key;
        [SerializeField]
        public List<string> values;

        public KeyValue(string key, List<string> value)
        {
            this.key = key;
            values = value;
        }
    }

    /// <summary>
    /// Language names; a name's position is the column index into each row's values.
    /// </summary>
    [SerializeField]
    string[] _languages;

    [SerializeField]
    string[] _keys;

    [SerializeField]
    List<KeyValue> _data;

    [SerializeField]
    char _split = '\t';

    /// <summary>
    /// Language used when none is passed; _Initialize overwrites it.
    /// </summary>
    [SerializeField]
    string _mainLanguage = "Japanese";

    /// <summary>
    /// Pairs a Text component with the key it shows, so the Text can be refilled when the language
    /// changes.
    /// </summary>
    [Serializable]
    class KeyAndUGUIText
    {
        [SerializeField]
        public string key;
        [SerializeField]
        public Text text;

        public KeyAndUGUIText(string key, Text text)
        {
            this.key = key;
            this.text = text;
        }

        public void Set(List<KeyValue> data, int use, string[] language)
        {
            Set(data, use, key, language);
        }

        /// <summary>
        /// A null or empty language list leaves the text as it is.
        /// </summary>
        public void Set(List<KeyValue> data, int use, string key, string[] language)
        {
            if( language == null  || language.Length == 0 )
                return;
            Set(data, use, key);
        }

        public void Set(List<KeyValue> data, int language)
        {
            Set(data, language, key);
        }

        /// <summary>
        /// Also stores the key. A missing key, a row with no values, or a row without an entry at
        /// the index clears the text. For example, index 2 on a row of two values gives an empty
        /// string.
        /// </summary>
        public void Set(List<KeyValue> data, int language, string key)
        {
            if(data == null)
                return;

            this.key = key;
            KeyValue keyValue = GetKeyValue(this.key, data);
            if( keyValue == null || keyValue.values == null || keyValue.values.Count <= language)
            {
                Set(string.Empty);
            }
            else
            {
                Set(keyValue.values[language]);
            }
        }

        /// <summary>
        /// Returns false and writes nothing when the Text is null or destroyed.
        /// </summary>
        public bool Set(string text)
        {
            if( this.text == null )
                return false;
            
            this.text.text = text;
            return true;
        }
    }

    /// <summary>
    /// Texts registered through SetLocalizationText. Null entries are pruned in _Initialize, and
    /// entries whose Text is gone are pruned in SetKeyAndUGUIText.
    /// </summary>
    List<KeyAndUGUIText> _keyAndUGUITextList = new List<KeyAndUGUIText>();
    List<LocalizationImage> _localizationImageList = new List<LocalizationImage>();

    int GetLanguageIndex()
    {
        return GetLanguageIndex(_mainLanguage);
    }

    /// <summary>
    /// Linear search by exact name, and an unknown name returns 0, so the first language is the
    /// fallback. Example: with languages Japanese and English, the name English gives 1.
    /// </summary>
    static public int GetLanguageIndex( string mainLanguage )
    {
        for(int i = 0, iMax = Instance._languages.Length; i < iMax; ++i)
        {
            if( Instance._languages[i] == mainLanguage )
                return i;
        }

        return 0;
    }

    static Localization _instance = null;

    static public Localization Instance
    {
        get
        {
            // Loads the asset on first access and works on a clone, so run-time changes such as
            // the current language do not write back to the asset.
            if( _instance == null )
            {
                var src = Resources.Load<Localization>(LocalizationPath);
                _instance = Instantiate(src);
            }

            return _instance;
        }
    }

    static public List<KeyValue> Data
    {
        get{ return Instance._data; }
    }

    static public string CurrentLanguage
    {
        get{ return Instance._mainLanguage; }
    }

    static public string[] Languages
    {
        get{ return Instance._languages; }
    }

    static public string[] Keys
    {
        get{ return Instance._keys; }
    }

    static public bool Initialize(string language)
    {
        return Instance._Initialize(language);
    }

    public bool _Initialize()
    {
        return _Initialize(_mainLanguage);
    }

    /// <summary>
    /// Sets the current language first, because GetLanguageIndex below reads it, then reapplies
    /// text to every remembered Text and image.
    /// </summary>
    public bool _Initialize(string language)
    {
        _mainLanguage = language;

        if(_keyAndUGUITextList == null)
            _keyAndUGUITextList = new List<KeyAndUGUIText>();

        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for(int i = _keyAndUGUITextList.Count - 1; i >= 0; --i)
        {
            if(_keyAndUGUITextList[i] == null)
                _keyAndUGUITextList.RemoveAt(i);
        }

        for(int i = 0, iMax = _keyAndUGUITextList.Count; i < iMax; ++i)
        {
            _keyAndUGUITextList[i].Set(_data, GetLanguageIndex(), _languages);

            // Skipped outside play mode, so refreshes in the editor only set the string.
            if (Application.isPlaying && FontManager.Instance != null)
            {
                FontManager.Instance.ChinieseSet(ref _keyAndUGUITextList[i].text);
            }
        }

        // Each LocalizationImage looks up the current language itself.
        for(int i = 0, iMax = _localizationImageList.Count; i < iMax; ++i)
        {
            _localizationImageList[i].ChangeImage();
        }

        return true;
    }

    static public void SetLocalizationText( string key, ref Text text )
    {
        Instance._SetLocalizationText(key, ref text);
    }

    public void _SetLocalizationText( string key, ref Text text )
    {
        _SetLocalizationText( key, ref text, _mainLanguage );
    }


    static public void SetLocalizationText( string key, ref Text text, string language )
    {
        Instance._SetLocalizationText(key, ref text, language);
    }

    /// <summary>
    /// Does nothing for a null Text or an empty key. Otherwise it registers the Text, or updates
    /// the key of its existing entry, so later language changes refresh it too. The text is written
    /// in the given language, while _mainLanguage stays unchanged.
    /// </summary>
    public void _SetLocalizationText( string key, ref Text text, string language )
    {
        if( text == null || string.IsNullOrEmpty(key) || _keyAndUGUITextList == null )
            return;

        KeyAndUGUIText keyAndUGUIText = SetKeyAndUGUIText(key, ref text);
        keyAndUGUIText.Set(_data, GetLanguageIndex(language), _languages);
    }

    /// <summary>
    /// Adds each image only once, ignoring a repeat call with the same component; nothing here
    /// removes entries.
    /// </summary>
    static public void SetLocalizationImage( LocalizationImage localizationImage )
    {
        var scripts = Instance._localizationImageList;

        for(int i = 0; i < scripts.Count; ++i)
        {
            if(scripts[i] == localizationImage)
                return;
        }

        Instance._localizationImageList.Add(localizationImage);
    }

    /// <summary>
    /// Searches from the end, dropping entries whose Text was destroyed. It reuses the entry for
    /// the same Text with the new key, or else adds a new entry, so one Text has at most one entry.
    /// </summary>
    KeyAndUGUIText SetKeyAndUGUIText( string key, ref Text text )
    {
        KeyAndUGUIText keyAndUGUIText = null;
        for(int i = _keyAndUGUITextList.Count - 1; i >= 0; --i)
        {
            if(_keyAndUGUITextList[i].text== null)
            {
                _keyAndUGUITextList.RemoveAt(i);
                continue;
            }

            if( _keyAndUGUITextList[i].text == text )
            {
                _keyAndUGUITextList[i].key = key;
                return _keyAndUGUITextList[i];
            }
        }

        if(keyAndUGUIText == null)
        {
            keyAndUGUIText = new KeyAndUGUIText(key, text);
            _keyAndUGUITextList.Add( keyAndUGUIText );
        }

        return keyAndUGUIText;
    }


    static public string GetText( string key )
    {
        return Instance._GetText(key);
    }

    string _GetText( string key )
    {
        KeyValue keyValue = GetKeyValue(key, Instance._data);
        // A missing key, or a row shorter than the index, gives an empty string, as Set does.
        if( keyValue == null || keyValue.values == null || keyValue.values.Count <= GetLanguageIndex())
            return string.Empty;
        return keyValue.values[GetLanguageIndex()];
    }

    /// <summary>
    /// Returns the first row whose key matches exactly, or null for null data or no match; with
    /// duplicate keys, later rows are never reached.
    /// </summary>
    static public KeyValue GetKeyValue( string key, List<KeyValue> data )
    {
        if(data == null)
            return null;

        for(int i = 0, iMax = data.Count; i < iMax; ++i)
        {
            if(data[i].key == key)
                return data[i];
        }

        return null;
    }

}
