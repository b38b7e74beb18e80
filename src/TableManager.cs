/*
 * Loads three JSON tables (sound, game data and captions) from asset-bundle text assets with
 * Newtonsoft.Json and builds lookups from them: constants keyed by name, and captions keyed by
 * language and then id. Awake loads them when the active scene is named Main and the data table is
 * still empty; Init loads them once the asset bundle reports ready. Other code then reads typed
 * constants with fallbacks, localized captions, character rows and weighted random foothold rows.
 * Most lookups dereference the tables directly, so loading must come first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TableManager : MonoSingleton<TableManager>
{
    #region member class
    /// <summary>
    /// Holds one language's captions, keyed by caption id.
    /// </summary>
    public class CaptionData
    {
        public Dictionary<string, string> dict = new Dictionary<string, string>();
    }
    #endregion

    
    #region member veriable
    public TableContext_Sound sound_table;
    public TableContext_Data data_table;
	public TableContext_Caption caption_table;

    /// <summary>
    /// Filled by SetConstraints. Names already present are skipped, so the first row with a name
    /// wins and a later reload does not replace its value.
    /// </summary>
    public Dictionary<string, TableContext_Data.Constraint_Node> constraintsDict = new Dictionary<string, TableContext_Data.Constraint_Node>();

    public Dictionary<SystemLanguage, CaptionData> captionDict = new Dictionary<SystemLanguage, CaptionData>();
    #endregion

    #region Main Method

    /// <summary>
    /// DontDestroyOnLoad keeps this manager and its loaded tables alive across scene changes; only
    /// a scene named Main triggers loading here.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);


		if (SceneManager.GetActiveScene().name == "Main")
        {
			SetLocalData();
		}
    }



    #endregion

    //AssetBundle로 데이터 설정
    public void Init()
    {
        // When the bundle is not ready, nothing is loaded and the tables keep their previous
        // values, which may be null.
        if (GameManager.Instance.IsAssetBundleInit)
        {
			//사운드
            var sound_asset = AssetBundleManager.Instance.GetTextAsset(DataTableList.DT_NB_Sound_xlsx);
            //파일은 TextAsset에 있다.
            string sound_table_text = sound_asset.text;
            sound_table = JsonConvert.DeserializeObject<TableContext_Sound>(sound_table_text);

			//데이터
            var data_asset = AssetBundleManager.Instance.GetTextAsset(DataTableList.DT_NB_Datas_xlsx);
            //파일은 TextAsset에 있다.
            string data_table_text = data_asset.text;
            data_table = JsonConvert.DeserializeObject<TableContext_Data>(data_table_text);

			//캡션
            var caption_asset = AssetBundleManager.Instance.GetTextAsset(DataTableList.DT_NB_Caption_xlsx);
            string caption_table_text = caption_asset.text;
            caption_table = JsonConvert.DeserializeObject<TableContext_Caption>(caption_table_text);

            // These must run after deserialization because both read the new tables. They skip
            // keys already present, so calling Init after SetLocalData keeps the first-loaded
            // constants and captions.
            SetConstraints();
            SetCaption();
        }
        else
        {
        }
    }

	private void SetConstraints()
	{
        // A missing or empty constraint list leaves the dictionary as it was.
        if (data_table.constraint_list == null || data_table.constraint_list.Count == 0)
        {
            return;
        }
        for (int i = 0; i < data_table.constraint_list.Count; i++)
        {
            if (!constraintsDict.ContainsKey(data_table.constraint_list[i].constraint_name))
            {
                constraintsDict.Add(data_table.constraint_list[i].constraint_name, data_table.constraint_list[i]);
            }
            else
            {
            }
        }

    }

	public List<TableContext_Sound.Node> GetAllSoundData()
	{
		if (sound_table != null)
		{
			// Returns null when no sound table has been loaded.
			return sound_table.sound_list;
		}
		else
        {
			return null;
        }
	}

	private void SetLocalData()
	{
		// The null check makes this load run at most once; a table already set by Init is not
		// reloaded.
		if (data_table == null)
        {
			//사운드
			var sound_asset = AssetBundleManager.Instance.GetTextAsset(DataTableList.DT_NB_Sound_xlsx);
															 //파일은 TextAsset에 있다.
			string sound_table_text = sound_asset.text;
			sound_table = JsonConvert.DeserializeObject<TableContext_Sound>(sound_table_text);

			//데이터
			var data_asset = AssetBundleManager.Instance.GetTextAsset(DataTableList.DT_NB_Datas_xlsx);
															 //파일은 TextAsset에 있다.
			string data_table_text = data_asset.text;
			data_table = JsonConvert.DeserializeObject<TableContext_Data>(data_table_text);

			//캡션
			var caption_asset = AssetBundleManager.Instance.GetTextAsset(DataTableList.DT_NB_Caption_xlsx);
			string caption_table_text = caption_asset.text;
			caption_table = JsonConvert.DeserializeObject<TableContext_Caption>(caption_table_text);

			SetConstraints();
			SetCaption();
		}
	}

    //상수값 가져오기
	public void GetConstraints(string _name, ref int result, int defaultValue = 0)
	{
		if (constraintsDict.ContainsKey(_name))
		{
			// A name stored with another value type falls back to the default rather than being
			// converted.
			if (constraintsDict[_name].value_type == TableContext_Data.Constraint_Node.ValueType.TYPE_INT)
			{
				// int.TryParse sets result to 0 on failure, so a malformed INT value such as "12a"
				// yields 0, not defaultValue; "12" yields 12.
				int.TryParse(constraintsDict[_name].const_value, out result);
			}
			else 
			{
				result = defaultValue;
			}
		}
		else
		{
			result = defaultValue;
		}
	}
	public void GetConstraints(string _name, ref float result, float defaultValue = 0)
	{
		if (constraintsDict.ContainsKey(_name))
		{
			if (constraintsDict[_name].value_type == TableContext_Data.Constraint_Node.ValueType.TYPE_FLOAT)
			{
				// As in the int overload, a failed float.TryParse leaves result at 0 rather than
				// defaultValue.
				float.TryParse(constraintsDict[_name].const_value, out result);
			}
			else 
			{
				result = defaultValue;
			}
		}
		else
		{
			result = defaultValue;
		}
	}
	public void GetConstraints(string _name, ref string result, string defaultValue = "")
	{
		if (constraintsDict.ContainsKey(_name))
		{
			if (constraintsDict[_name].value_type == TableContext_Data.Constraint_Node.ValueType.TYPE_STRING)
			{
				// The stored text is returned as it is, including an empty value.
				result = constraintsDict[_name].const_value;
			}
			else
			{
				result = defaultValue;
			}
		}
		else
		{
			result = defaultValue;
		}
	}

    private void SetCaption()
	{
        // For each caption row, adds its five translations to the English, Korean, Portuguese,
        // Spanish and French dictionaries, creating each language's dictionary the first time it
        // is needed. A repeated caption_id keeps its first text in every language.
        for (int i = 0; i< caption_table.caption_all.Count; i++)
		{
            //EN
            SystemLanguage language = SystemLanguage.English;
            if (!captionDict.ContainsKey(language))
			{
                CaptionData data = new CaptionData();
                captionDict.Add(language, data);
            }
            if (!captionDict[language].dict.ContainsKey(caption_table.caption_all[i].caption_id))
            {
                captionDict[language].dict.Add(caption_table.caption_all[i].caption_id, caption_table.caption_all[i].caption_en);
            }
            else
            {
            }

			//KR
			language = SystemLanguage.Korean;
            if (!captionDict.ContainsKey(language))
			{
                CaptionData data = new CaptionData();
                captionDict.Add(language, data);
            }
            if (!captionDict[language].dict.ContainsKey(caption_table.caption_all[i].caption_id))
			{
                captionDict[language].dict.Add(caption_table.caption_all[i].caption_id, caption_table.caption_all[i].caption_kr);
            }
            else
            {
            }

			//PT
			language = SystemLanguage.Portuguese;
			if (!captionDict.ContainsKey(language))
			{
				CaptionData data = new CaptionData();
				captionDict.Add(language, data);
			}
			if (!captionDict[language].dict.ContainsKey(caption_table.caption_all[i].caption_id))
			{
				captionDict[language].dict.Add(caption_table.caption_all[i].caption_id, caption_table.caption_all[i].caption_pt);
			}
            else
            {
            }

			//ES
			language = SystemLanguage.Spanish;
			if (!captionDict.ContainsKey(language))
			{
				CaptionData data = new CaptionData();
				captionDict.Add(language, data);
			}
			if (!captionDict[language].dict.ContainsKey(caption_table.caption_all[i].caption_id))
			{
				captionDict[language].dict.Add(caption_table.caption_all[i].caption_id, caption_table.caption_all[i].caption_sp);
			}
            else
            {
            }

			//FR
			language = SystemLanguage.French;
			if (!captionDict.ContainsKey(language))
			{
				CaptionData data = new CaptionData();
				captionDict.Add(language, data);
			}
			if (!captionDict[language].dict.ContainsKey(caption_table.caption_all[i].caption_id))
			{
				captionDict[language].dict.Add(caption_table.caption_all[i].caption_id, caption_table.caption_all[i].caption_fr);
			}
            else
            {
            }
		}
	}

    public string GetCaption(string id)
	{
        // The language from NJUtil.GetCaptionLanguage must be one of the five keys SetCaption
        // adds, because the indexer throws KeyNotFoundException for any other key. A missing id is
        // returned as its own caption, so an id with no row shows as the id itself.
        if (captionDict[NJUtil.GetCaptionLanguage()].dict.ContainsKey(id))
        {
            return captionDict[NJUtil.GetCaptionLanguage()].dict[id];
        }
        return id;
    }

    public TableContext_Data GetData()
    {
        // No loading is attempted here; callers receive null until a load has succeeded.
        if (data_table == null)
        {
        }
        return data_table;
    }
 

    //발판 그룹 가져오기. 현재 만들어진 발판 개수에 맞는 그룹을 가져온다.
    public TableContext_Data.SetFootHold_Node GetSetFootholdNodes(int createTileNumber)
    {
        TableContext_Data.SetFootHold_Node retNode = null;

        if (data_table != null && data_table.set_foothold_list.Count > 0)
        {
            //현재 발판개수가 가장 높은 스테이지 데이터 max값보다 높은지 검증
            if (createTileNumber >= data_table.set_foothold_list[data_table.set_foothold_list.Count - 1].tile_count_min)
            {
                retNode = data_table.set_foothold_list[data_table.set_foothold_list.Count - 1];
            }
            else
            {
                // Otherwise the first row whose inclusive range holds the count is returned. With
                // rows 0-9 and 10-19 and a last minimum of 20, a count of 12 returns the second
                // row and 25 the last; a count in no range returns null.
                for (int i = 0; i < data_table.set_foothold_list.Count; i++)
                {
                    if (data_table.set_foothold_list[i].tile_count_min <= createTileNumber && createTileNumber <= data_table.set_foothold_list[i].tile_count_max)
                    {
                        retNode = data_table.set_foothold_list[i];
                        break;
                    }
                }
            }

        }
        else
        {
        }
        return retNode;
    }

    //발판별 첫 발판 찾기
    public TableContext_Data.FootHold_Node GetFirstFootholdNode(int groupIndex, int foothold_num, ref int nextFootgold_num)
    {
        TableContext_Data.FootHold_Node retNode = null;

        if (data_table != null && data_table.foothold_list.Count > 0)
        {
            List<TableContext_Data.FootHold_Node> cachesList = new List<TableContext_Data.FootHold_Node>();
            for (int i = 0; i < data_table.foothold_list.Count; i++)
            {
                if (data_table.foothold_list[i].gidx == groupIndex)
                {
                    cachesList.Add(data_table.foothold_list[i]);
                }
            }
            // min and max span the foothold_num values in this group; with an empty group they
            // stay at int.MaxValue and int.MinValue.
            int min = int.MaxValue;
            int max = int.MinValue;
            for (int i = 0; i < cachesList.Count; i++)
            {
                if (cachesList[i].foothold_num < min)
                {
                    min = cachesList[i].foothold_num;
                }
                if (cachesList[i].foothold_num > max)
                {
                    max = cachesList[i].foothold_num;
                }
            }
            // An out-of-range request, or a group with a single number, restarts at 1. With
            // numbers 1 to 3, asking for 3 gives next 4, which wraps to 1; asking for 5 resets to
            // 1 and gives next 2.
            if (min == max || foothold_num < min || max < foothold_num)
            {
                foothold_num = 1;
            }
            nextFootgold_num = foothold_num + 1;

            if (max < nextFootgold_num)
            {
                nextFootgold_num = 1;
            }



            // Iterating backwards lets RemoveAt run without skipping rows. Afterwards only rows
            // with the chosen number remain, and a group whose numbers don't include 1 ends empty
            // after a reset, giving null.
            for (int i = cachesList.Count - 1; i > -1; i--)
            {
                if (cachesList[i].foothold_num != foothold_num)
                {
                    cachesList.RemoveAt(i);
                }
            }


            // Each candidate adds rarity tickets carrying its index, so rarities 2 and 1 give
            // tickets [a, a, b] and a two-in-three chance for the first. A sole candidate is
            // returned without drawing.
            if (cachesList.Count > 1)
            {
                List<int> tickets = new List<int>();

                for (int i = 0; i < cachesList.Count; i++)
                {
                    for (int j = 0; j < cachesList[i].rarity; j++)
                    {
                        tickets.Add(cachesList[i].index);
                    }
                }

                int ticket = tickets[UnityEngine.Random.Range(0, tickets.Count)];
                // The ticket is matched back by index, so when two candidates share an index the
                // earlier one is always returned.
                for (int i = 0; i < cachesList.Count; i++)
                {
                    if (ticket == cachesList[i].index)
                    {
                        retNode = cachesList[i];
                        break;
                    }
                }
            }
            else if (cachesList.Count == 1)
            {
                retNode = cachesList[0];
            }
            else
            {
            }
        }
        else
        {
        }

        return retNode;

    }

    //두번째 발판 가져오기
    public TableContext_Data.SecondFootHold_Node GetSecondFootholdNode(int groupIndex, TableContext_Data.SpawnPosition alreadyPosition)
    {
        TableContext_Data.SecondFootHold_Node retNode = null;

        // Returns null when the table is absent or empty, or when no row survives the filters.
        if (data_table != null && data_table.foothold_list_2nd.Count > 0)
        {
            List<TableContext_Data.SecondFootHold_Node> cachesList = new List<TableContext_Data.SecondFootHold_Node>();
            for (int i = 0; i < data_table.foothold_list_2nd.Count; i++)
            {
                if (data_table.foothold_list_2nd[i].gidx == groupIndex)
                {
                    cachesList.Add(data_table.foothold_list_2nd[i]);
                }
            }
            // Candidates already at alreadyPosition are dropped so the second foothold uses a
            // different spawn position; if none remain, the result is null.
            for (int i = cachesList.Count - 1; i > -1; i--)
            {
                if (cachesList[i].spawn_pos == alreadyPosition)
                {
                    cachesList.RemoveAt(i);
                }
            }
            // Unlike the first-foothold lookup, even a single remaining candidate goes through the
            // rarity draw.
            if (cachesList.Count > 0)
            {
                List<int> tickets = new List<int>();

                for (int i = 0; i < cachesList.Count; i++)
                {
                    for (int j = 0; j < cachesList[i].rarity; j++)
                    {
                        tickets.Add(cachesList[i].index);
                    }
                }

                int ticket = tickets[UnityEngine.Random.Range(0, tickets.Count)];

                for (int i = 0; i < cachesList.Count; i++)
                {
                    if (ticket == cachesList[i].index)
                    {
                        retNode = cachesList[i];
                        break;
                    }
                }
            }
            else
            {
            }
        }
        else
        {
        }

        return retNode;
    }

    public TableContext_Data.ThirdFootHold_Node GetThirdFootholdNode(int groupIndex, List<TableContext_Data.SpawnPosition> alreadyPosition)
    {
        TableContext_Data.ThirdFootHold_Node retNode = null;

        if (data_table != null && data_table.foothold_list_3rd.Count > 0)
        {
            List<TableContext_Data.ThirdFootHold_Node> cachesList = new List<TableContext_Data.ThirdFootHold_Node>();
            for (int i = 0; i < data_table.foothold_list_3rd.Count; i++)
            {
                if (data_table.foothold_list_3rd[i].gidx == groupIndex)
                {
                    cachesList.Add(data_table.foothold_list_3rd[i]);
                }
            }
            for (int i = cachesList.Count - 1; i > -1; i--)
            {
                // Any candidate whose spawn_pos is in the list is removed, so the third foothold
                // avoids every position already used.
                if (alreadyPosition.Contains(cachesList[i].spawn_pos))
                {
                    cachesList.RemoveAt(i);
                }
            }
            if (cachesList.Count > 0)
            {
                List<int> tickets = new List<int>();

                for (int i = 0; i < cachesList.Count; i++)
                {
                    for (int j = 0; j < cachesList[i].rarity; j++)
                    {
                        tickets.Add(cachesList[i].index);
                    }
                }

                int ticket = tickets[UnityEngine.Random.Range(0, tickets.Count)];

                for (int i = 0; i < cachesList.Count; i++)
                {
                    if (ticket == cachesList[i].index)
                    {
                        retNode = cachesList[i];
                        break;
                    }
                }
            }
            else
            {
            }
        }
        else
        {
        }

        return retNode;

    }



    //number로 characterinfo 가져오기
    public TableContext_Data.Character_Node GetCharacterList(int idx)
    {
        TableContext_Data.Character_Node node = null;
        // A linear search returns the first row with a matching idx, or null when none matches.
        for (int i = 0; i < data_table.character_list.Count; i++)
        {
            if (data_table.character_list[i].idx == idx)
            {
                node = data_table.character_list[i];
                break;
            }
        }
        return node;
    }

    //해당 Stage에 넓어지기 시작하는 idx 가져오기
    public int GetStageFoothold(int stage)
	{
        // Starts at int.MaxValue and keeps the smallest tile_count_min among rows for this stage,
        // so a stage with no rows returns int.MaxValue. For stage rows with minimums 30 and 50,
        // the result is 30.
        int index = int.MaxValue;
        for (int i = 0; i < data_table.set_foothold_list.Count; i++)
        {
            if (stage == data_table.set_foothold_list[i].stage)
            {
                if (data_table.set_foothold_list[i].tile_count_min < index)
                {
                    index = data_table.set_foothold_list[i].tile_count_min;
                }
            }
        }
        return index;
    }
}
