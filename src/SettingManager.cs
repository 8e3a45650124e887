/*
 * Drives the settings screen: on Start it lays out the SE, BGM and notification switches from the
 * values in SaveData, and the language row from Language.NowLanguage. Each switch value is 0 or 1.
 * A value of 1 puts the knob at the positive x offset and 0 at the negative one, and the value
 * also indexes switchChangeColor for the switch color. The public change methods flip the stored
 * value first and then redraw the switch from it. The tutorial dialog's open state is kept in a
 * static field, which outlives this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour {

    //SE切り替え時のスイッチ色
    [SerializeField]
    Color[] switchChangeColor;

    //SEスイッチの球
    [SerializeField]
    Image seSwitchCircle;

    //BGMスイッチの球
    [SerializeField]
    Image bgmSwitchCircle;

    //SEスイッチの色
    [SerializeField]
    Image seSwitchChange;

    //BGMスイッチの色
    [SerializeField]
    Image bgmSwitchChange;

    //通知のスイッチ
    [SerializeField]
    Image notificationSwitchCircle;
    [SerializeField]
    Image notificationSwitchChange;

    //言語アイコン
    [SerializeField]
    Image languageIcon;
    [SerializeField]
    Sprite[] languageSprites;

    //言語テキスト
    [SerializeField]
    Text languageText;

    //スイッチのx位置
    float switchCirclePosX = 14;

    //チュートリアルダイアログ
    [SerializeField]
    DialogOpenClose tutorialDialog;

    //チュートリアルダイアログが開かれているか
    static bool tutorialSet = false;

    // Use this for initialization
    void Start () {
        Initialize();
	}

    void Initialize() {
        // The offset comes from the knob as placed in the editor, with the sign dropped: a knob at
        // x -14 gives 14, and this replaces the default.
        switchCirclePosX = Mathf.Abs(seSwitchCircle.rectTransform.localPosition.x);

        SEUiSet(SaveData.ConfigSE);
        BGMUiSet(SaveData.ConfigBGM);
        NotificationUiSet(SaveData.ConfigNotificatioin);

        LanguageUiSet(Language.NowLanguage);

        // tutorialSet starts false, so the dialog is hidden until TutorialDialogActive(true) has
        // been called once.
        tutorialDialog.gameObject.SetActive(tutorialSet);
    }

    void SEUiSet(int configSE) {
        var x = (configSE == 1) ? switchCirclePosX : -switchCirclePosX;
        seSwitchCircle.rectTransform.localPosition = new Vector3(x, 0, 0);
        // The value indexes the color array, so it must be 0 or 1 and the array needs two entries.
        seSwitchChange.color = switchChangeColor[configSE];
    }

    void BGMUiSet(int configBGM) {
        var x = (configBGM == 1) ? switchCirclePosX : -switchCirclePosX;
        bgmSwitchCircle.rectTransform.localPosition = new Vector3(x, 0, 0);
        bgmSwitchChange.color = switchChangeColor[configBGM];
    }

    public void SEChange() {
        // Any value other than 1, not only 0, becomes 1.
        int se = (SaveData.ConfigSE == 1) ? 0 : 1;
        SaveData.ConfigSE = se;
        SEUiSet(se);
        SoundManager.ConfigSet();
    }

    public void BGMChange() {
        int bgm = (SaveData.ConfigBGM == 1) ? 0 : 1;
        SaveData.ConfigBGM = bgm;
        BGMUiSet(bgm);
        SoundManager.ConfigSet();
    }

    void NotificationUiSet(int configNotification) {
        var x = (configNotification == 1) ? switchCirclePosX : -switchCirclePosX;
        notificationSwitchCircle.rectTransform.localPosition = new Vector3(x, 0, 0);
        notificationSwitchChange.color = switchChangeColor[configNotification];
    }

    public void NotificationChange() {
        int notice = (SaveData.ConfigNotificatioin == 1) ? 0 : 1;
        SaveData.ConfigNotificatioin = notice;
        NotificationUiSet(notice);
    }

    void LanguageUiSet(Language.LANGUAGE nowLanguage) {

        if(nowLanguage == Language.LANGUAGE.Japanese) {
            languageText.text = "日本語";
        }else {
            languageText.text = "English";
        }
        // The enum value indexes the sprites, so their order must follow LANGUAGE.
        languageIcon.sprite = languageSprites[(int)nowLanguage];
    }

    public void LanguageChange() {
        var language = Language.NowLanguage;
        switch (language){
            case Language.LANGUAGE.Japanese:
                language = Language.LANGUAGE.English;
                break;
            case Language.LANGUAGE.English:
                language = Language.LANGUAGE.Japanese;
                break;
            // Any other language stays as it is and is saved back unchanged.
            default:
                break;
        }

        // The key is stored before SetLanguage runs, and the row is then drawn from the local
        // value.
        SaveData.LanguageKey = (int)language;
        Language.SetLanguage();
        LanguageUiSet(language);
    }

    public void TutorialDialogActive(bool active) {
        tutorialDialog.gameObject.SetActive(active);
        // Kept static so the next Initialize reopens the dialog.
        tutorialSet = active;
    }

    public void TutorialSelect(int tutorialType) {
        // The tutorial and battle settings are written before the fade starts.
        TutorialManager.OnlyTutorial = true;
        TutorialManager.StartTutorialType = (TutorialManager.TutorialType)tutorialType;
        GameController.BattleTypeSet = GameController.BattleType.Tutorial;
        SceneChange.FadeInOut(SceneName.Game);
    }
}
