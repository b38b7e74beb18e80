/*
 * Holds the spawn positions and movement directions gathered when items are placed, as two lists
 * that grow independently.
 */
using System.Collections.Generic;
using UnityEngine;

////// 아이템 배치 정보를 갖는 클래스
////// 생성시 스폰위치를 리스트에 저장해서 가져옴
public class LineInfo {
    #region constructer

    /// <summary>
    /// Nothing ties the two lists' lengths together, so code that indexes both must check each
    /// count.
    /// </summary>
    public List<TableContext_Data.SpawnPosition> spawnList = new List<TableContext_Data.SpawnPosition>();
    public List<TableContext_Data.Direction> directionList = new List<TableContext_Data.Direction>();

    #endregion

    #region visible in editor methods

    #endregion

    #region init

    #endregion

    #region Editor UI callback

    #endregion

    #region public methods

    #endregion

    #region private methods

    #endregion
}
