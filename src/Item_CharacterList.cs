/*
 * Shows one entry of the character selection list. It paints the node's idle and foot sprites onto
 * every sprite in its arrays. It then shows exactly one of three objects: enableObj when the
 * character is owned, disableObj when it is not owned but open, and lockObj when it is not owned
 * and not open. The entry refreshes on enable, on a purchase of its own index, and on
 * Update_Character_Move_Url.
 */
using System;
using UnityEngine;

public class Item_CharacterList : GameEventHandler
{
	public GameObject enableObj;
	public GameObject disableObj;
	public GameObject lockObj;

	public UISprite[] face1Sprite;
	public UISprite[] face2Sprite;
	public UISprite[] footSprite;

	public Transform childTransform;
	public TableContext_Data.Character_Node tableData;

	public int GetCharacterIndex
	{
		get { return this.tableData.idx; }
	}

	/// <summary>
	/// Events are registered here and removed in OnDisable, so a hidden entry receives nothing. Its
	/// display is rebuilt on each enable once data exists.
	/// </summary>
	private void OnEnable()
	{
		RegisterGameEvent(GameEventType.Centered_CharacterList);
		RegisterGameEvent(GameEventType.Purchased_Character);
        RegisterGameEvent(GameEventType.Update_Character_Move_Url);

		if (this.tableData != null)
			this.SetItem(this.tableData);
	}

	private void OnDisable()
	{
		UnregisterGameEvent();
	}

	public override void OnDestroy()
	{
		this.UnregisterGameEvent();

		base.OnDestroy();
	}

	public override void HandleGameEvent(GameEvent ge)
	{
		switch (ge.event_type)
		{
            case GameEventType.Centered_CharacterList:
                int centeredChIndex = ge.ReadInt();
				break;
			case GameEventType.Purchased_Character:
				int purchasedIndex = ge.ReadInt();
                // Only the entry whose index was bought refreshes, using the node fetched again
                // from the table.
                if (purchasedIndex == this.tableData.idx)
	            {
					this.SetItem(MonoSingleton<TableManager>.Instance.GetCharacterList(purchasedIndex));
				}
				break;
            case GameEventType.Update_Character_Move_Url:
                SetItem(tableData);
                break;
		}
	}

	public void SetItem(TableContext_Data.Character_Node _data)
	{
		this.tableData = _data;

		for (int i = 0; i < this.face1Sprite.Length; ++i)
		{
            NJUtil.ChangeSprite(this.face1Sprite[i], _data, CharacterSpriteName.Idle_1);            
		}

		for (int i = 0; i < this.face2Sprite.Length; ++i)
		{
            NJUtil.ChangeSprite(this.face2Sprite[i], _data, CharacterSpriteName.Idle_2);            
		}

		for (int i = 0; i < this.footSprite.Length; ++i)
		{
            NJUtil.ChangeSprite(this.footSprite[i], _data, CharacterSpriteName.Foot_Idle);            
		}

		// Opening follows a fixed order. A quest-gated character needs its quest cleared, and
		// otherwise a url_link other than the text "null" needs the link visited. For example, a
		// character that is not owned, with quest_open false and url_link "null", is open, so
		// disableObj shows.
		bool isPurchased = DataManager.GetData.characterInfo.ownedCharacterList.Contains(this.tableData.idx);
        bool isOpened = true;

        if (this.tableData.quest_open)
        {
            if (!DataManager.GetData.questInfo.IsClearQuest(this.tableData.quest_id))
            {
                isOpened = false;
            }            
        }
        else
        {
            if (this.tableData.url_link != "null")
            {
                isOpened = DataManager.GetData.characterInfo.IsMovedLink(this.tableData.idx);
            }
        }

		this.enableObj.SetActive(isPurchased);
		this.disableObj.SetActive(!isPurchased && isOpened);
		this.lockObj.SetActive(!isPurchased && !isOpened);
	}
}
