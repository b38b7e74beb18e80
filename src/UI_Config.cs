/*
 * Settings panel. Each time it is enabled it fills its captions and sets the music and sound icons
 * from AudioManager. Its buttons toggle audio, restore purchases depending on platform, open
 * external pages, and request the odds, credits or close panels through game events.
 */
using UnityEngine;
using System;

public class UI_Config : UIMaster {

    public UILabel titleLabel;
    public UILabel termsButtonLabel;
    public UILabel gachaButtonLabel;
    public UILabel creditButtonLabel;

    public UISprite bgmSprite;
    public UISprite sfxSprite;

	static Action<bool> callbackT;

    public override void Awake() {
        base.Awake();

        NJUtil.Resize3vs4(transform);
    }

    void OnEnable() {
        SetUI();
    }
    void OnDisable() {
        // Game events are unregistered on every disable, even though this handler ignores all
        // events.
        UnregisterGameEvent();
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge) {
    }


    private void SetUI() {
        titleLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0004");
        termsButtonLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0020");
        gachaButtonLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0012");
        creditButtonLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0010");

        #region Sound & BGM UI
        bool exist = EventSingleton<AudioManager>.Instance.IsPlayingBGM;
        if(exist) {
            bgmSprite.spriteName = "BGM_ON";
        }
        else {
            bgmSprite.spriteName = "BGM_OFF";
        }

        exist = EventSingleton<AudioManager>.Instance.IsPlayingSFX;
        if (exist) {
            sfxSprite.spriteName = "SFX_ON";
        }
        else {
            sfxSprite.spriteName = "SFX_OFF";
        }
        #endregion
    }


    public void OnClickButton_RestoreInapp() {
        // In the editor, the restore button only shows an alert and returns before any platform
        // check.
        if (Application.isEditor)
        {
            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0011"));
            return;
        }

        // On Android the button shows a message only; only iPhone calls RestorePurchase, and the
        // callback picks the success or failure caption.
        if (Application.platform == RuntimePlatform.Android) {
            NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0009"));
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            MonoSingleton<PaymentManager>.Instance.RestorePurchase(isSuccess => {
				if(isSuccess) {
					NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0010"));
				}
				else {
					NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, null, MonoSingleton<TableManager>.Instance.GetCaption("warning_0011"));
				}
            });
        }
    }


    public void OnClickButton_Community() {
		Application.OpenURL("https://www.facebook.com/examplegamepage/");
    }



    /// <summary>
    /// The icon is updated before the flag is flipped, so both show the new state.
    /// </summary>
    public void OnClickButton_BGM() {
        bool exist = EventSingleton<AudioManager>.Instance.IsPlayingBGM;
        if(exist) {
            bgmSprite.spriteName = "BGM_OFF";
        }
        else {
            bgmSprite.spriteName = "BGM_ON";
        }

        EventSingleton<AudioManager>.Instance.IsPlayingBGM = !exist;
    }

    public void OnClickButton_SFX() {
        bool exist = EventSingleton<AudioManager>.Instance.IsPlayingSFX;
        if (exist) {
            sfxSprite.spriteName = "SFX_OFF";
        }
        else {
            sfxSprite.spriteName = "SFX_ON";
        }

        EventSingleton<AudioManager>.Instance.IsPlayingSFX = !exist;
    }


    public void OnClickButton_Terms() {
        Application.OpenURL("http://studio.example/privacy-policy/");
    }

    /// <summary>
    /// Opening the odds and credits panels goes through View_UI events instead of direct
    /// references.
    /// </summary>
    public void OnClickButton_GachaOdds() {
        NJUtil.SendGameEvent(GameEventType.View_UI, null, PrefabName.UI_ChestOdds);
    }

    public void OnClickButton_Credits() {
        NJUtil.SendGameEvent(GameEventType.View_UI, null, PrefabName.UI_Credit);
    }




    public void OnClickButton_Close() {
        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_Config);
    }
}
