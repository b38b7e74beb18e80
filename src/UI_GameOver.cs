/*
 * Drives the game-over result panel. On each enable it reads the last run's score and coins from
 * DataManager, applies a boost bonus, and counts the score label up from zero in a coroutine. It
 * also reports achievements and the leaderboard, then offers a gacha draw paid with coins or a
 * rewarded video. Static flags carry state across enables: isFirstOpen separates the first showing
 * after a run from later reopenings, so rewards and counters apply once. isMainAnimationPlaying
 * and isEnableClose gate the buttons, and each is cleared by the end of an animation or the
 * count-up.
 */
using System.Collections;
using UnityEngine;

public class UI_GameOver : UIMaster {

    /// <summary>
    /// Set true on a first showing in SetUI and cleared only by the end callback of the appear
    /// animation started in the GameOver_MainAnimation_Start handler; every button handler returns
    /// early while it is true.
    /// </summary>
    public static bool isMainAnimationPlaying;
    /// <summary>
    /// False while the score counts up or a gacha draw animates; Play, Shop, Close and Escape do
    /// nothing until it turns true.
    /// </summary>
    public static bool isEnableClose;
    /// <summary>
    /// Static, so it survives disabling; MainAnimation sets it false after the count-up, and
    /// nothing in this class sets it back to true.
    /// </summary>
    public static bool isFirstOpen = true;

    /// <summary>
    /// Counts first showings across all instances; the interstitial and the video-paid gacha are
    /// each chosen when it is a multiple of their interval.
    /// </summary>
    private static int viewCount;

    public UILabel titleLabel;
    public UILabel coinLabel;

    public UILabel rHishScoreLabel;
    public UILabel rScoreLabel;
    public UILabel rRewardLabel;
    public UILabel rCoinLabel;

    public UILabel playAgainLabel;

    public UILabel rewardCoinValueLabel;
    public UILabel getCoinLabel;

    public GameObject gachaButtonObj;
    public GameObject rewardCoin;
    public GameObject rewardItem;
    public GameObject rewardCharacter;
    public UISprite itemSprite;
    public UISprite face1Sprite;
    public UISprite face2Sprite;
    public UISprite footSprite;
    public UILabel gachaPriceLabel;
    public UILabel gachaAdsLabel;
    public Animation mainAnim;
    public Animation gachaAnim;

    public GameObject newHighScoreFXObj;

    private int gachaPrice;
    private int adviewValue;
    /// <summary>
    /// Fixed on each first showing; it picks which price label shows and which path
    /// OnClickButton_Gacha takes.
    /// </summary>
    private bool isAdView;
    private int interstitialValue;

    private int rewardCoinValue;
    private int rewardScoreValue;

    /// <summary>
    /// Set after a draw so that a later reopening hides the gacha button; cleared on the next first
    /// showing.
    /// </summary>
    private bool isRewardGacha;

    public override void Awake() {
        base.Awake();
        // Constraints are read by reference into the fields, with 100, 4 and 2 passed as the
        // defaults.
        MonoSingleton<TableManager>.Instance.GetConstraints("gacha_price", ref gachaPrice, 100);
        MonoSingleton<TableManager>.Instance.GetConstraints("gameover_ad_view", ref adviewValue, 4);
        MonoSingleton<TableManager>.Instance.GetConstraints("gameover_interstital_view", ref interstitialValue, 2);
        NJUtil.Resize3vs4(transform);
    }

    void OnEnable() {
        RegisterGameEvent(GameEventType.ChangeState);
        RegisterGameEvent(GameEventType.Update_Coin);
        RegisterGameEvent(GameEventType.GameOver_MainAnimation_Start);
        SetUI();
    }

    void OnDisable() {
        NJUtil.SendGameEvent(GameEventType.Close_GameOverUI);
        // Stopping the count-up here before it finishes leaves isFirstOpen true, so the next
        // enable takes the first-showing path again.
        StopAllCoroutines();
        UnregisterGameEvent();

        MonoSingleton<ADManager>.Instance.CloseBanner();
    }

    void Update() {
        // Escape goes through the close handler, so it obeys the same animation and close gates.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnClickButton_Close();
        }
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }


    public override void HandleGameEvent(GameEvent ge) {
        switch (ge.event_type) {
            case GameEventType.ChangeState: {
                    GameStateInfo info = ge.ReadClass() as GameStateInfo;
                    if (info.currentState == GameState.Ready) {
                        gameObject.SetActive(false);
                    }
                }
                break;
            case GameEventType.Update_Coin: {
                    int coin = ge.ReadInt();
                    NJUtil.SetText(ref coinLabel, coin.ToString("n0"));
                }
                break;
            case GameEventType.GameOver_MainAnimation_Start: {
                    // Repeated subtraction leaves viewCount modulo interstitialValue: with the
                    // default 2, counts 2, 4 and 6 give 0 and show an interstitial, while odd
                    // counts do not.
                    int temp = viewCount;
                    while (temp >= interstitialValue) {
                        temp -= interstitialValue;
                    }

                    if (temp == 0) {
                        MonoSingleton<ADManager>.Instance.ViewInterstitail();
                    }
                    MonoSingleton<ADManager>.Instance.ViewBanner();
                    mainAnim.Play("resurlt_ui_appear");
                    // This end callback is the only place isMainAnimationPlaying turns false,
                    // unlocking the buttons.
                    mainAnim.GetComponent<AnimationEnd>().OnCompleteAnimation = () => {
                        isMainAnimationPlaying = false;
                    };
                }
                break;
        }
    }

    void SetUI() {
        isEnableClose = false;
        titleLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0007");
        NJUtil.SetText(ref coinLabel, DataManager.GetData.commonInfo.GetCoin().ToString("n0"));
        NJUtil.SetText(ref getCoinLabel, MonoSingleton<TableManager>.Instance.GetCaption("lobby_0011"));

        string bonusCoinText = string.Empty;

        // Boost id 3 adds a share of the last score and id 4 a share of the last coins; either is
        // granted only on a first showing, so reopening cannot add it twice.
        if (DataManager.GetData.commonInfo.GetUsedBoostItem() == 3) {
            float trophyValue = 0f;
            MonoSingleton<TableManager>.Instance.GetConstraints("trophy_percent", ref trophyValue, 0.5f);
            // With a last score of 1200 and the default 0.5 the bonus is 600; the cast truncates,
            // so 25 * 0.5 gives 12.
            int bonusTrophy = (int)(DataManager.GetData.commonInfo.GetLastScore() * trophyValue);
            if (isFirstOpen) {
                DataManager.GetData.commonInfo.InGameResultAddScore(bonusTrophy);
            }
        } else if (DataManager.GetData.commonInfo.GetUsedBoostItem() == 4) {
            float coinValue = 0f;
            MonoSingleton<TableManager>.Instance.GetConstraints("wallet_percent", ref coinValue, 0.5f);
            int bonusCoin = (int)(DataManager.GetData.commonInfo.GetLastCoin() * coinValue);
            if (isFirstOpen) {
                DataManager.GetData.commonInfo.UpdateCoin(bonusCoin);
            }
            // The bonus text is rebuilt on every showing even though the coins are added once, so
            // a reopened panel shows the same label, for example "35 +17".
            bonusCoinText = string.Format(" +{0}", bonusCoin);
        }

        // Captured for MainAnimation, which counts rScoreLabel up to this value.
        rewardScoreValue = DataManager.GetData.commonInfo.GetLastScore();
        rewardCoinValue = DataManager.GetData.commonInfo.GetLastCoin();

        string coinText = string.Empty;

        if (!string.IsNullOrEmpty(bonusCoinText)) {
            coinText = string.Format("{0}{1}", DataManager.GetData.commonInfo.GetLastCoin().ToString("n0"), bonusCoinText);
        } else {
            coinText = DataManager.GetData.commonInfo.GetLastCoin().ToString("n0");
        }
        NJUtil.SetText(ref rCoinLabel, coinText);
        NJUtil.SetText(ref rRewardLabel, MonoSingleton<TableManager>.Instance.GetCaption("lobby_0009"));

        // A new high score plays a sound, swaps the caption and shows the effect; otherwise the
        // effect object is hidden so it does not linger from an earlier showing.
        if (DataManager.GetData.commonInfo.isNewHighScore) {
            NJUtil.SendGameEvent(GameEventType.PlaySound, "SFX_27");
            NJUtil.SetText(ref rHishScoreLabel, MonoSingleton<TableManager>.Instance.GetCaption("lobby_0018"));
            newHighScoreFXObj.SetActive(true);
        } else {
            NJUtil.SetText(ref rHishScoreLabel, MonoSingleton<TableManager>.Instance.GetCaption("lobby_0008"));
            newHighScoreFXObj.SetActive(false);
        }

        playAgainLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("btn_0015");

        NJUtil.SetText(ref gachaPriceLabel, gachaPrice.ToString("n0"));
        NJUtil.SetText(ref gachaAdsLabel, MonoSingleton<TableManager>.Instance.GetCaption("btn_0004"));

        // First showing: the score label is reset to 0 for the count-up, the buttons are locked,
        // the reward slots are hidden and the gacha payment is chosen from the new viewCount.
        if (isFirstOpen) {
            NJUtil.SetText(ref rScoreLabel, "0");
            isMainAnimationPlaying = true;

            isRewardGacha = false;

            viewCount++;
            gachaButtonObj.SetActive(true);
            rewardCoin.SetActive(false);
            rewardItem.SetActive(false);
            rewardCharacter.SetActive(false);

            int temp = viewCount;
            // Same modulo as the interstitial check: with adviewValue 4, showings 4, 8 and 12 pay
            // by video and the rest by coins.
            while (temp >= adviewValue) {
                temp -= adviewValue;
            }
            isAdView = (temp == 0);

            if (isAdView) {
                gachaPriceLabel.gameObject.SetActive(false);
                gachaAdsLabel.gameObject.SetActive(true);
            } else {
                gachaPriceLabel.gameObject.SetActive(true);
                gachaAdsLabel.gameObject.SetActive(false);
            }

            gachaAnim.Play("gacha_idle");
            mainAnim.Play("resurlt_ui_default");
            StartCoroutine("MainAnimation");
        } else {
            // Reopening: nothing is recounted, closing is allowed at once, and the gacha button
            // stays hidden if a draw was already taken.
            isEnableClose = true;
            if (isRewardGacha) {
                gachaButtonObj.SetActive(false);
            } else {
                gachaButtonObj.SetActive(true);
            }
        }

        // Achievement progress and the leaderboard score are reported once per run, on the first
        // showing.
        if (isFirstOpen) {
            DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.GSCORE, DataManager.GetData.commonInfo.GetLastScore());
            DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.ASCORE, DataManager.GetData.commonInfo.GetLastScore());
            DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.GCOIN, DataManager.GetData.commonInfo.GetLastCoin());
            DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.ACOIN, DataManager.GetData.commonInfo.GetLastCoin());
            DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.CHAR, DataManager.GetData.characterInfo.currentCharacter);
            DataManager.GetData.achievementInfo.UpdateData(MonoSingleton<TableManager>.Instance.GetData().achievement_list, UserActionType.PLAY, 1);

            EventSingleton<GameServiceManager>.Instance.UpdateLeaderBoardScore(DataManager.GetData.commonInfo.GetLastScore());
        }
    }

    /// <summary>
    /// Counts rScoreLabel from 0 to rewardScoreValue over one second by linear interpolation, then
    /// marks the first showing done and unlocks closing.
    /// </summary>
    IEnumerator MainAnimation() {
        float stackValue = 0;
        float maxTime = 1f;
        float startValue = 0f;
        float endValue = rewardScoreValue;
        float changeValue = 0f;

        while (true) {

            // At 0.25 s with a score of 1000 the label shows 250, and the cast drops any fraction.
            changeValue = Mathf.Lerp(startValue, endValue, stackValue / maxTime);
            NJUtil.SetText(ref rScoreLabel, ((int)changeValue).ToString("n0"));

            // The clamp below makes stackValue land exactly on maxTime, so this equality ends the
            // loop only after the final value has been drawn.
            if (stackValue == maxTime) {
                break;
            }

            yield return null;

            stackValue += Time.deltaTime;
            if (stackValue > maxTime) {
                stackValue = maxTime;
            }
        }
        isFirstOpen = false;
        isEnableClose = true;
    }


    /// <summary>
    /// Runs one gacha draw: it charges coins when isCoinPrice is true, picks a weighted random
    /// reward, grants it and plays the opening animation, keeping closing locked until that
    /// animation ends.
    /// </summary>
    void RewardGacha(bool isCoinPrice) {
        isEnableClose = false;
        if (isCoinPrice) {
            DataManager.GetData.commonInfo.UpdateCoin(-gachaPrice);
        }

        var gachaData = MonoSingleton<TableManager>.Instance.GetData().gacha_list;
        var probabilityList = new System.Collections.Generic.List<int>();

        // Each entry's idx is added probability times, so weights are integer counts: weights 3
        // and 1 build [a, a, a, b], and a wins 3 times in 4.
        for (int i = 0; i < gachaData.Count; i++) {
            for (int j = 0; j < gachaData[i].probability; j++) {
                probabilityList.Add(gachaData[i].idx);
            }
        }

        int index = UnityEngine.Random.Range(0, probabilityList.Count);

        var selectedIndex = probabilityList[index];

        var selectedInfo = gachaData.Find(item => item.idx == selectedIndex);

        // A character the player already owns is redrawn from the same list until a non-owned or
        // non-character reward comes up.
        while (selectedInfo.reward_type == TableContext_Data.Gacha_Node.RewardType.CHAR && DataManager.GetData.characterInfo.HasCharacter(selectedInfo.reward_id)) {
            index = UnityEngine.Random.Range(0, probabilityList.Count);

            selectedIndex = probabilityList[index];
            selectedInfo = gachaData.Find(item => item.idx == selectedIndex);
        }

        switch (selectedInfo.reward_type) {
            // A coin reward is only displayed here; the coins are added in the animation end
            // callback below, while boost items and characters are granted at once.
            case TableContext_Data.Gacha_Node.RewardType.COIN: {
                    NJUtil.SetText(ref rewardCoinValueLabel, selectedInfo.reward_count.ToString("n0"));
                    rewardCoin.SetActive(true);
                }
                break;
            case TableContext_Data.Gacha_Node.RewardType.BOOST: {
                    var itemData = MonoSingleton<TableManager>.Instance.GetData().boost_list.Find(item => item.idx == selectedInfo.reward_id);
                    itemSprite.spriteName = itemData.boost_resource;
                    rewardItem.SetActive(true);
                    DataManager.GetData.commonInfo.UpdateItem(itemData.idx, 1);
                }
                break;
            case TableContext_Data.Gacha_Node.RewardType.CHAR: {
                    var charData = MonoSingleton<TableManager>.Instance.GetCharacterList(selectedInfo.reward_id);
                    NJUtil.ChangeSprite(face1Sprite, charData, CharacterSpriteName.Idle_1);
                    NJUtil.ChangeSprite(face2Sprite, charData, CharacterSpriteName.Idle_2);
                    NJUtil.ChangeSprite(footSprite, charData, CharacterSpriteName.Foot_Idle);
                    rewardCharacter.SetActive(true);
                    DataManager.GetData.characterInfo.PurchasedCharacter(charData);
                }
                break;
        }
        isRewardGacha = true;
        NJUtil.SendGameEvent(GameEventType.PlaySound, "SFX_6");
        AnimationEnd animEnd = gachaAnim.GetComponent<AnimationEnd>();
        // Assigning the callback replaces any earlier one on this AnimationEnd; it is what unlocks
        // closing after a draw.
        animEnd.OnCompleteAnimation = () => {
            switch (selectedInfo.reward_type) {
                case TableContext_Data.Gacha_Node.RewardType.COIN: {
                        DataManager.GetData.commonInfo.UpdateCoin(selectedInfo.reward_count);
                        break;
                    }
                case TableContext_Data.Gacha_Node.RewardType.BOOST: {
                        break;
                    }
                case TableContext_Data.Gacha_Node.RewardType.CHAR: {
                        break;
                    }
            }
            isEnableClose = true;
        };
        gachaAnim.Play("gacha_open");
    }

    public void OnClickButton_Gacha() {
        if (isMainAnimationPlaying) {
            return;
        }
        // A video-paid draw costs nothing and runs only if the video reports success, while a coin
        // draw needs at least gachaPrice coins, so exactly 100 coins pay for a 100-coin draw.
        if (isAdView) {
            MonoSingleton<ADManager>.Instance.ViewVideo((bool isSuccess) => {
                if (isSuccess) {
                    RewardGacha(false);
                } else {
                    NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, MonoSingleton<TableManager>.Instance.GetCaption("warning_0007"));
                }
            });
        } else {
            if (gachaPrice <= DataManager.GetData.commonInfo.GetCoin()) {
                RewardGacha(true);
            } else {
                NJUtil.SendGameEvent(GameEventType.ShowAlertMessage, MonoSingleton<TableManager>.Instance.GetCaption("warning_0005"));
            }
        }
    }

    public void OnClickButton_Play() {
        if (isMainAnimationPlaying) {
            return;
        }
        if (!isEnableClose) {
            return;
        }
        NJUtil.SendGameEvent(GameEventType.DeathScene_End);
        DataManager.GetData.commonInfo.InitStageInfo();
        NJUtil.SendGameEvent(GameEventType.OnClickButton_GameStart);
    }

    public void OnClickButton_Shop() {
        if (isMainAnimationPlaying) {
            return;
        }
        if (!isEnableClose) {
            return;
        }
        NJUtil.SendGameEvent(GameEventType.View_UI, PrefabName.UI_Currency);
    }

    public void OnClickButton_Close() {
        if (isMainAnimationPlaying) {
            return;
        }
        if (!isEnableClose) {
            return;
        }
        // DeathScene_End is sent before the close request, just as Play sends it before starting a
        // new run.
        NJUtil.SendGameEvent(GameEventType.DeathScene_End);
        NJUtil.SendGameEvent(GameEventType.Close_UI, PrefabName.UI_GameOver);
    }
}
