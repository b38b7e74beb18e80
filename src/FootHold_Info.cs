/*
 * Describes one foothold by linking it to the table row that defines it, whether first, second or
 * third kind, along with its spawn position and line layout. GetProperty and GetSoundID check the
 * three rows in that fixed order and answer from the first non-null one. When no row is set, they
 * fall back to Invalid or an empty string.
 */
using UnityEngine;

////// 1개의 디딤대 정보를 갖고있는 클래스
public class FootHold_Info
{
    #region constructer

    public LineInfo lineInfoList = new LineInfo();

    public int number;
    public bool isSecondFoothold;
    public bool isThirdFoothold;
    public TableContext_Data.SpawnPosition mySpwanPosition;

    public TableContext_Data.FootHold_Node firstTableInfo;
    public TableContext_Data.SecondFootHold_Node secondTableInfo;
    public TableContext_Data.ThirdFootHold_Node thirdTableInfo;

    #endregion

    #region visible in editor methods

    #endregion

    #region init

    #endregion

    #region Editor UI callback

    #endregion

    #region public methods

    /// <summary>
    /// If several rows are set, the first-kind row wins; for example, with first and second both
    /// set, this returns the first row's property.
    /// </summary>
    public TableContext_Data.Property GetProperty()
    {
        if (firstTableInfo != null) {
            return firstTableInfo.fh_property;
        }
        else if (secondTableInfo != null) {
            return secondTableInfo.fh_property;
        }
        else if (thirdTableInfo != null) {
            return thirdTableInfo.fh_property;
        }
        else {
            return TableContext_Data.Property.Invalid;
        }
    }

    public string GetSoundID()
    {
        if (firstTableInfo != null) {
            return firstTableInfo.sound_id;
        }
        else if (secondTableInfo != null) {
            return secondTableInfo.sound_id;
        }
        else if (thirdTableInfo != null) {
            return thirdTableInfo.sound_id;
        }
        else {
            return string.Empty;
        }
    }

    #endregion

    #region private methods

    #endregion
}
