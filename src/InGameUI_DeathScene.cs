/*
 * Plays a game-over animation when enabled: it announces the death scene, hides the trigger
 * object, gives the character and foot sprites the current character's fall and jump-foot images,
 * then plays an animation listed for the last stage. If none is listed, it sends DeathScene_End at
 * once. EndAnimation sends the next game-over event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InGameUI_DeathScene : MonoBehaviour
{
	
	
	public Animation mAnimation;

	public UISprite[] characterSprite;
	public UISprite[] footSprite;

	public GameObject triggerObj;

	#region Main Methods
	// Use this for initialization
	private void OnEnable()
	{
		NJUtil.SendGameEvent(GameEventType.DeathScene_Start);
		SetUI();
	}

	private void OnDisable()
	{
		
	}
	#endregion	

	private void SetUI()
	{
		triggerObj.SetActive(false);

		//클리어한 스테이지의 캐릭터 일러스트 표기
		var charData = TableManager.Instance.GetCharacterList(DataManager.GetData.characterInfo.currentCharacter);

		// footSprite is indexed by the same counter, so it needs at least as many entries as
		// characterSprite.
		for (int i = 0; i < characterSprite.Length; i++)
		{
			NJUtil.ChangeSprite(characterSprite[i], charData, CharacterSpriteName.Fall);
			NJUtil.ChangeSprite(footSprite[i], charData, CharacterSpriteName.Foot_Jump_C);
		}

		//테이블로 연출 결정
        int currentStage = DataManager.GetData.commonInfo.GetLastStage();
        var deathData = TableManager.Instance.GetData().gameover_list.FindAll(item => item.stage_id == currentStage);

		if (deathData != null && deathData.Count > 0)
		{
			if (deathData.Count == 1)
			{
                mAnimation.Play(deathData[0].animation_id);
			}
			else
			{
				// Each entry adds animation_probability copies of its id, so weights 3 and 1 give
				// four tickets and a 3-in-4 chance for the first.
				List<string> lottery = new List<string>();
				for (int i = 0; i < deathData.Count; i++)
				{
					for (int j = 0; j < deathData[i].animation_probability; j++)
					{
						lottery.Add(deathData[i].animation_id);
					}
				}
				var ticket = lottery[UnityEngine.Random.Range(0, lottery.Count)];
				mAnimation.Play(ticket);
			}
		}
		else
		{
			NJUtil.SendGameEvent(GameEventType.DeathScene_End);
		}
	}

	public void EndAnimation()
	{
		NJUtil.SendGameEvent(GameEventType.GameOver_MainAnimation_Start);
	}

	public void OnClickButton_Trigger()
	{
	}
}
