/*
 * Serializable sound table: each row names a sound and gives its files and path, a size, a loop
 * flag and a range from ran_min to ran_max. Callers search sound_list themselves.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TableContext_Sound
{
    #region constructer

    public List<Node> sound_list = new List<Node>();

    #endregion

    #region public methods

    #endregion

    #region 참조형 객체

    public class Node
    {
        public int idx;
        public string sound_type;
        public string sound_name;
        public string file_name;
        public string additional_file_name1;
        public string additional_file_name2;
        public string file_path;
        public float sound_size;
        public bool loop;
        public float ran_min;
        public float ran_max;
    }

    #endregion
}
