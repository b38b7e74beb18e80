/*
 * Serializable caption table: a list of rows, each tying one caption ID to its text in five
 * language columns. No lookup exists here, so callers search the list themselves.
 */
using System.Collections.Generic;

[System.Serializable]
public class TableContext_Caption
{
    #region constructer

    public List<Caption_Node> caption_all = new List<Caption_Node>();

    #endregion

    #region public methods

    #endregion

    #region 참조형 객체

    public class Caption_Node
    {
        public string caption_id;
        public string caption_en;
        public string caption_kr;
        public string caption_pt;
        public string caption_sp;
        public string caption_fr;
    }

    #endregion
}
