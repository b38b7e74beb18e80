/*
 * The game's enums: event types, states and the names that the scripts look things up by.
 */

public enum GameEventType
{
    /// <summary>
    /// Each member is its own key in GameEventHandler's receiver table, so a receiver hears only
    /// the types it registered for.
    /// </summary>
    ChangeState,
    Touched,
    JumpStart,
    Auto_Jump,
    Sticky_Jumped,
    OnGroundedCharacter,
    Dead_Character,
    Choose_Revive,
    Resurrection_Character,
    Revive_Character_SetComplete,
    Reset_Character,
    Create_CharacterItem,
    Set_FootHold_InitComplete,
    Complete_CheckedReviveFoothold,
    CheckNextItem,
    InRangedItemCheck_Complete,
    IntoDeadZone_Foothold,
    GetItem_Foothold,
    Enable_JetPack,
    Enable_Magnetic,
    Start_HomingCoin,
    HittheHomingCoin,
    EndofZoomout,
    Next_Stage,
    ChangeBackGround,
    CloseNextRound,
    Complete_Tutorial,
    Update_InGame_Score,
    Update_Coin,
    Update_Item,
    Update_CharacterIndex,
    Update_Character_Move_Url,
    Centered_CharacterList,
    Purchased_Character,
    Watch_Ads_Character_Complete,
    Watch_Ads_Currency_Complete,
    Quest_RewarComplete,
    Quest_SkipComplete,
    InGame_Pause,
    Request_GameOver,
    DeathScene_Start,
    DeathScene_End,
    GameOver_MainAnimation_Start,
    Close_GameOverUI,
    OnClickButton_GameStart,
    OnView_Main,
    Intro_Escape,
    View_UI,
    Close_UI,
    UI_View_Complete,
    UI_Hide,
    ShowAlertMessage,
    InAppPurchased_Start,
    InAppPurchased_Success,
    InAppPurchased_Fail,
    PlaySound,
    StopSound,
    StopSound_BGM,
    StopSound_SFX,
    StopSound_ALL,
    OnChangeBGM,
    OnChangeSFX,
}

/// <summary>
/// Sent with ChangeState. BackGroundManager and UIController register for it before
/// TouchController.
/// </summary>
public enum GameState
{
    Init,
    Ready,
    InPlay_Idle,
    InPlay_Jumping,
    GameOver,
}

public enum DeadType
{
    Fall,
    HittheThorn,
    HittheFire,
    ThrowtheBrokenWood,
    ThrowtheSign,
}

public enum TouchPosition
{
    Left,
    Center,
    Right,
}

public enum ProjectType
{
    Dev,
    Real,
}

/// <summary>
/// Only resolution_3v4 is checked in NJUtil.Resize3vs4. The 9:19.5 case has its own offsets in the
/// Main scene's fitters.
/// </summary>
public enum ResolutionType
{
    resolution_9v16,
    resolution_10v16,
    resolution_3v4,
    resolution_9v18,
    resolution_9v18_5,
    resolution_9v19_5,
}

public enum UserActionType
{
    PLAY,
    GSCORE,
    ASCORE,
    GCOIN,
    ACOIN,
    STAGE,
    REVIVE,
    BOOST,
    CHAR,
    SNS,
}

/// <summary>
/// The member name is the PlayerPrefs key (key.ToString()). Renaming a member reads a different
/// key, so values saved under the old name are not found.
/// </summary>
public enum PlayerPrefsKey
{
    UserData,
    BGM_Status,
    SFX_Status,
    AppRate,
}

public enum DataTableList
{
    DT_NB_Sound_xlsx,
    DT_NB_Datas_xlsx,
    DT_NB_Caption_xlsx,
}

/// <summary>
/// Tags are the member names, both when Box sets them and when NJUtil.CompareTag checks them. A
/// renamed member no longer matches objects tagged with the old string.
/// </summary>
public enum TagNames
{
    Character,
    Foothold,
    DeadZone,
    Magnet_Collider,
}

/// <summary>
/// Sprite names are built as "{char_image_type}_{member}". For an image type "cat", Foot_Jump_L
/// gives "cat_Foot_Jump_L", so member names must match the atlas sprites exactly.
/// </summary>
public enum CharacterSpriteName
{
    Idle_1,
    Idle_2,
    Jump,
    Fall,
    Foot_Idle,
    Foot_Jump_C,
    Foot_Jump_L,
    Foot_Jump_R,
}

public enum CharacterActionType
{
    IDLE,
    JUMP_LEFT,
    JUMP_CENTER,
    JUMP_RIGHT,
    FALL,
}

public enum PrefabName
{
    /// <summary>
    /// Paths and window names use the member name, not the number. The gaps (1, 50, 100) only group
    /// the values, and the members after each one continue from it: Item_Character is 51 and
    /// UI_Main is 102.
    /// </summary>
    InGameUI_NextRound = 1,
    InGameUI_Main,
    InGameUI_Tutorial,
    InGameUI_ViewAds,
    InGameUI_Pause,
    InGameUI_DeathScene,
    Item_Foothold = 50,
    Item_Character,
    Item_CharacterList,
    InGameEffect_Homing_Coin,
    UI_Title = 100,
    UI_Intro,
    UI_Main,
    UI_Shop,
    UI_Currency,
    UI_Quest,
    UI_Config,
    UI_ChestOdds,
    UI_Credit,
    UI_RemoveAds,
    UI_GameOver,
    UI_RateAPP,
    UI_GameQuit,
    UI_AlertMessage,
}

/// <summary>
/// The names double as the atlas objects' names in the Main scene.
/// </summary>
public enum AtlasName
{
    Character_01,
    Character_02,
}
