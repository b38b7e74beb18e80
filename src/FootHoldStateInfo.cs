////// 아이템마다 갖고있는 GetComponent<Script>를 대채하는 클래스
public class FootHoldStateInfo
{
    #region constructer

    /// <summary>
    /// Identifies the item this state belongs to; the flags below record which variant it is and
    /// whether that variant is active.
    /// </summary>
    public int itemUniqueIndex;
    public bool isSecondItem;
    public bool isSecondItem_Active;

    public bool isThirdItem;
    public bool isThirdItem_Active;

    public bool isGroundedCharacter;
    public bool isMoving;

    #endregion

    #region visible in editor methods

    #endregion

    #region init

    #endregion

    #region Editor UI callback

    /// <summary>
    /// Resets only the grounded and moving flags; the index and variant flags keep their values.
    /// </summary>
    public void Init()
    {
        isGroundedCharacter = false;
        isMoving = false;
    }

    #endregion

    #region public methods

    #endregion

    #region private methods

    #endregion
}
