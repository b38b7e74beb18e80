/*
 * Rate-the-app prompt. It either opens the store page for the running platform or simply closes.
 * Both paths store 1 under PlayerPrefsKey.AppRate before sending Close_UI. The Escape key acts as
 * the close button. isClose makes it fire once per showing and is reset each time the panel is
 * enabled.
 */
using UnityEngine;

public class UI_RateAPP : UIMaster
{
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel rateLabel;
    public UILabel backLabel;

    /// <summary>
    /// This flag is set by either button or by Escape, and it keeps Update from sending a second
    /// close while the first is pending.
    /// </summary>
    private bool isClose = false;

    string url_link = string.Empty; // app 링크 주소

    public override void Awake()
    {
        base.Awake();

        NJUtil.Resize3vs4(transform);

        // The "app_link" constraint is read into url_link, which defaults to empty when the
        // constraint is missing.
        TableManager.Instance.GetConstraints("app_link", ref url_link, string.Empty);
    }

    private void Update()
    {
        // On Android the hardware back button arrives as KeyCode.Escape.
        if(Input.GetKeyDown(KeyCode.Escape)) // back button clicked
        {
            if(!isClose)
            {
                isClose = true;
                OnClickButton_Close();
            }            
        }
    }

    private void OnEnable()
    {        
        SetUI();

        // The flag is reset on each enable, so Escape works again when the prompt reopens.
        this.isClose = false;
    }

    private void OnDisable()
    {
        UnregisterGameEvent(null);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge)
    {

    }

    private void SetUI()
    {
        titleLabel.text = TableManager.Instance.GetCaption("lobby_0006");//별레이팅 창
        contentLabel.text = TableManager.Instance.GetCaption("warning_0006");//평가 요청 문구

        rateLabel.text = TableManager.Instance.GetCaption("btn_0013");
        backLabel.text = TableManager.Instance.GetCaption("btn_0014");
    }
    public void OnClickButton_Link()
    {
        isClose = true;

        // The flag is written before the link opens, so the prompt counts as answered whether or
        // not the store page opens.
        NJUtil.PlayerPrefs_Set(PlayerPrefsKey.AppRate, 1);

        // 0 : android, 1 : ios
        string[] linkAddress = new string[] { "https://play.google.com/store/apps/details?id=com.example.app", "https://itunes.apple.com/app/example-app/id0000000000?mt=8" };        

        // Index 0 is chosen on Android and index 1 on iOS. Every other platform, including the
        // editor, falls back to index 0.
        if (!string.IsNullOrEmpty(linkAddress[0]) && Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(linkAddress[0]);
        }
        else if (!string.IsNullOrEmpty(linkAddress[1]) && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(linkAddress[1]);
        }
        else
        {
            Application.OpenURL(linkAddress[0]);
        }

        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_RateAPP);
    }
    public void OnClickButton_Close()
    {
        isClose = true;

        NJUtil.PlayerPrefs_Set(PlayerPrefsKey.AppRate, 1);

        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_RateAPP);
    }
}
