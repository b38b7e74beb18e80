/*
 * Returns an inner foothold number for each group index: 1 when the group changes or on first use,
 * and nexInnerFootgoldNumber when the same group repeats.
 */
using UnityEngine;

////// 디딤대에 들어가는 이미지에 따라 간격이 달라지는데, 2개 이상 떨어진다면 1개는 겹치게
public class NextCreateFoothold_GorupInfo
{
    #region constructer

    public int beforeGroupIndex;
    public int nexInnerFootgoldNumber = 1;

    #endregion

    #region visible in editor methods

    #endregion

    #region init

    public void Init()
    {
        beforeGroupIndex = 0;
    }

    #endregion

    #region Editor UI callback

    #endregion

    #region public methods

    public int GetInnerFootHoldNumber(int currentGroupIndex)
    {
        int returnValue = 1;
        // Zero means no group has been seen, so group 0 never counts as a repeat; calls with 3 and
        // then 3 give 1, then nexInnerFootgoldNumber.
        if (beforeGroupIndex == 0 || beforeGroupIndex != currentGroupIndex) {
            beforeGroupIndex = currentGroupIndex;
        }
        else {
            returnValue = nexInnerFootgoldNumber;
        }
        return returnValue;
    }

    #endregion

    #region private methods

    #endregion
}
