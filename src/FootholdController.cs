/*
 * Builds three pools of foothold objects once, lays them out as a rising tower of numbered rows,
 * recycles rows reported by the IntoDeadZone_Foothold event, and answers the character's questions
 * about which footholds are in reach, where to revive and where an auto jump lands. Row 0 sits at
 * firstItemPosition, and each later row holds one main foothold plus, by table percentages, up to
 * one second and one third foothold at the same height. Apart from registration in Awake, all work
 * starts in HandleGameEvent, and the search methods publish their results through static fields
 * and completion events. currentCreateItemNumber and lastItem carry layout state between
 * Init_FootHoldCollocate, ReuseFoothold and SetFoothold, so rows must be placed in increasing
 * number order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static TableContext_Data;

public class FootholdController : GameEventHandler
{
	#region Inspector
	/// <summary>
	/// Parent under which every pooled foothold is added with NGUITools.AddChild, so all local
	/// positions below are relative to it.
	/// </summary>
	public GameObject createItemParent;
	/// <summary>
	/// Only its local position is used, copied onto row 0 by SetFoothold.
	/// </summary>
	public Transform firstItemPosition;
	#endregion

	#region Value
	/// <summary> 아이템 프리팹들 </summary>
	List<GameObject>		footholdItems					= new List<GameObject>();

	/// <summary>
	/// Pool of second footholds. An entry is in use while its isSecondItem_Active flag is true, and
	/// unused entries are kept inactive and parked at local x 2000.
	/// </summary>
	List<GameObject>		prefareItems_2nd				= new List<GameObject>();
	/// <summary>
	/// Pool of third footholds, managed like the second pool but through isThirdItem_Active.
	/// </summary>
	List<GameObject>		prefareItems_3rd				= new List<GameObject>();

	/// <summary>
	/// Static and shared by every instance. CheckInRangedItem rebuilds it on each call and
	/// Init_FootHoldCollocate empties it after a new layout.
	/// </summary>
	public static List<GameObject> InRangedItem				= new List<GameObject>(); // 중복이 발생할 수 있으니 꼭 체크하고 사용할 것.
	//==================================================
	public static int realCreateItemCount = 0;
	//==================================================
	public static Item_Foothold reviveFootholdItem = null;
	//==================================================
	/// <summary> 아이템들이 생성되었나? </summary>
	bool isCreateItem = false;
	/// <summary> 현재 아이템 생성 번호 </summary>
	int currentCreateItemNumber = 0;
	/// <summary> 캐릭터 이동범위 최대 거리 </summary>
	int characterMaxDistance = 0;
    /// <summary> 제트팩 통과카운트 </summary>
    int jetPackCount = 0;
	//--------------------------------------------------
	/// <summary> 마지막 아이템. 즉 생성하고있는 발판 </summary>
	GameObject lastItem					= null;
	//==================================================
	NextCreateFoothold_GorupInfo footholdGroupInfo = new NextCreateFoothold_GorupInfo();
	#endregion

	#region MonoBehaviour_Methods
	/// <summary>
	/// Subscribes to the events that HandleGameEvent dispatches on and loads two tuning values from
	/// the constraint table.
	/// </summary>
	void Awake()
	{
		RegisterGameEvent(GameEventType.IntoDeadZone_Foothold, null );
		// 상태 변경일 시
		RegisterGameEvent(GameEventType.ChangeState, null );
		// 캐릭터가 발판에 착지된 상태일 때 오는 이벤트.
		RegisterGameEvent(GameEventType.OnGroundedCharacter, null );
		// 대쉬에 의한 캐릭터 배치 리셋.( 리스폰 )
		RegisterGameEvent(GameEventType.Reset_Character, null );
		// 자동 점프 // 제트팩 착지의 경우.
		RegisterGameEvent(GameEventType.Auto_Jump, null );
		// 제트팩 활성화 여부 (true  : on,  false : off)
		RegisterGameEvent(GameEventType.Enable_JetPack, null);
		// 사용할 수 있을 때 발판을 체크해주세요.
		RegisterGameEvent(GameEventType.CheckNextItem, null );

        // jetPackCount becomes the number of rows a jetpack jump skips, and characterMaxDistance
        // the height of the reach window used by CheckInRangedItem.
        MonoSingleton<TableManager>.Instance.GetConstraints("jetpack_pass_count", ref jetPackCount, 20);
        MonoSingleton<TableManager>.Instance.GetConstraints("character_max_distance", ref characterMaxDistance, 300);

    }

    /// <summary>
    /// Drops the event registrations before the base teardown, so no event reaches a destroyed
    /// object.
    /// </summary>
    public override void OnDestroy()
	{
		UnregisterGameEvent( );
		base.OnDestroy();
	}

	#endregion

	#region Event_Methods
	/// <summary>
	/// Routes each game event to layout, recycling or search work. Payload values are read one
	/// after another, so their order must match the order the sender wrote them.
	/// </summary>
	public override void HandleGameEvent(GameEvent ge)
	{
		switch (ge.event_type)
		{
			case GameEventType.ChangeState:
				// Only the Init and GameOver states rebuild the layout; other state changes are
				// ignored here.
				GameStateInfo createState = ge.ReadClass() as GameStateInfo;
				// 초기화 상태일 때.
				if (createState.currentState == GameState.Init ||
					createState.currentState == GameState.GameOver )
				{
                    Init();
				}
			break;
			case GameEventType.DeathScene_Start :
				Init();
			break;
			case GameEventType.IntoDeadZone_Foothold:
				// Both flags and the pool-wide unique index identify the foothold that left play.
				bool isSecondItem = ge.ReadBool();
				bool isThirdItem = ge.ReadBool();
				int itemUniqueIndex = ge.ReadInt();
				ReuseFoothold( isSecondItem, isThirdItem, itemUniqueIndex );
				break;
			case GameEventType.Reset_Character:
				// Passing 0 treats row 0 as the grounded row, so only footholds numbered above 0
				// can count as in range.
				CheckInRangedItem( 0 );
			break;
			case GameEventType.OnGroundedCharacter:
				int groundedNumber = ge.ReadInt();
				// The revive search runs before the range search, so
				// Complete_CheckedReviveFoothold is sent before InRangedItemCheck_Complete.
				CheckReviveFoothold( groundedNumber );
				CheckInRangedItem( groundedNumber );
			break;
			case GameEventType.Auto_Jump:
				bool isActive = ge.ReadBool();
				int passCount = ge.ReadInt();
				Item_Character.JumpType jumpType = ge.ReadEnum<Item_Character.JumpType>();
				// An inactive Auto_Jump does nothing here, including the one CheckAutoJump sends
				// itself when it finds no landing target.
				if (isActive)
				{
					CheckAutoJump(passCount, jumpType);
				}
				break;
			case GameEventType.Enable_JetPack:
				// A jetpack jump is an auto jump that skips jetPackCount rows.
				NJUtil.SendGameEvent(GameEventType.PlaySound, null, "SFX_29");
				CheckAutoJump( jetPackCount, Item_Character.JumpType.Jetpack );
				break;
			case GameEventType.CheckNextItem:
				// -1 makes CheckInRangedItem find the grounded foothold by scanning the pools.
				CheckInRangedItem( -1 );
			break;
			default:
			break;
		}
	}

	#endregion


	#region Private_Methods
	/// <summary>
	/// The pools must exist before the layout pass reads them, hence this order.
	/// </summary>
	void Init()
	{
        CreateItems();
        Init_FootHoldCollocate();
    }

    /// <summary>
    /// 발판 아이템들을 생성합니다.
    /// </summary>
    void CreateItems()
	{
        // The pools are built only once per component; later Init calls only lay them out again.
        if (isCreateItem)
            return;

        // Unique indexes run on across all three pools. With a pool size of 20, main footholds get
        // 1 to 20, second ones 21 to 40 and third ones 41 to 60. ReuseFoothold finds items by
        // these values.
        int createNumber = 1;

        for ( int i = 0; i < CommonInfo.FOOTHOLD_CREATE_COUNT; i++ )
		{
			// 발판생성
			footholdItems.Add( NGUITools.AddChild(createItemParent, MonoSingleton<AssetBundleManager>.Instance.Load_Prefab(PrefabName.Item_Foothold)) );
            // Main footholds keep the prefab's active state and get no pool flags; only the side
            // pools are deactivated and parked.
            footholdItems[footholdItems.Count - 1].GetComponent<Item_Foothold>().mStateInfo.itemUniqueIndex = createNumber++;
		}
		for( int i = 0; i < CommonInfo.FOOTHOLD_CREATE_COUNT; i++ )
		{
			prefareItems_2nd.Add( NGUITools.AddChild(createItemParent, MonoSingleton<AssetBundleManager>.Instance.Load_Prefab(PrefabName.Item_Foothold)) );
			prefareItems_2nd[ prefareItems_2nd.Count -1 ].GetComponent<Item_Foothold>().mStateInfo.isSecondItem					= true;
            prefareItems_2nd[ prefareItems_2nd.Count -1 ].GetComponent<Item_Foothold>().mStateInfo.itemUniqueIndex = createNumber++;
			// Side footholds start inactive and far off to the side at x 2000 until a row claims
			// them.
			prefareItems_2nd[ prefareItems_2nd.Count -1 ].transform.localPosition = new Vector3( 2000.0f, 0.0f, 0.0f );
			prefareItems_2nd[ prefareItems_2nd.Count -1 ].gameObject.SetActive( false );
			prefareItems_2nd[ prefareItems_2nd.Count -1 ].transform.name = String.Format("Second_{0}", i );
		}

		for( int i = 0; i < CommonInfo.FOOTHOLD_CREATE_COUNT; i++ )
		{
			prefareItems_3rd.Add( NGUITools.AddChild(createItemParent, MonoSingleton<AssetBundleManager>.Instance.Load_Prefab(PrefabName.Item_Foothold)) );
			prefareItems_3rd[ prefareItems_3rd.Count -1 ].GetComponent<Item_Foothold>().mStateInfo.isThirdItem						= true;
            prefareItems_3rd[ prefareItems_3rd.Count -1 ].GetComponent<Item_Foothold>().mStateInfo.itemUniqueIndex = createNumber++;
			prefareItems_3rd[ prefareItems_3rd.Count -1 ].transform.localPosition = new Vector3( 2000.0f, 0.0f, 0.0f );	
			prefareItems_3rd[ prefareItems_3rd.Count -1 ].gameObject.SetActive( false );
			prefareItems_3rd[ prefareItems_3rd.Count -1 ].transform.name = String.Format("Third_{0}", i );
		}

        // Set only after all three pools are filled.
        isCreateItem = true;
    }
    /// <summary>
    /// 발판 아이템들의 배치 및 설정을 초기화합니다.
    /// </summary>
	void Init_FootHoldCollocate()
	{
        // Restarts row numbering. Row 0 sets lastItem without reading it, so clearing it here
        // leaves nothing for row 0 to read.
        currentCreateItemNumber = 0;
        lastItem = null;
        footholdGroupInfo.Init();
		
		// Frees every second and third foothold, so rows claim side items from an empty pool
		// again.
		for( int i = 0; i < prefareItems_2nd.Count; i++ )
		{
			prefareItems_2nd[i].GetComponent<Item_Foothold>().mStateInfo.isSecondItem_Active = false;
			prefareItems_2nd[ i ].transform.localPosition = new Vector3( 2000.0f, 0.0f, 0.0f );	
			prefareItems_2nd[ i ].gameObject.SetActive( false );
			// Both side pools use the same Prefare_ names after a reset, unlike the Second_ and
			// Third_ names given at creation.
			prefareItems_2nd[ i ].transform.name = String.Format("Prefare_{0}", i );
		}

		for( int i = 0; i < prefareItems_3rd.Count; i++ )
		{
			prefareItems_3rd[i].GetComponent<Item_Foothold>().mStateInfo.isThirdItem_Active = false;
			prefareItems_3rd[ i ].transform.localPosition = new Vector3( 2000.0f, 0.0f, 0.0f );
			prefareItems_3rd[ i ].gameObject.SetActive( false );
			prefareItems_3rd[ i ].transform.name = String.Format("Prefare_{0}", i );
		}

		// Reused for each row. Index 0 is the main foothold, followed by a second and then a third
		// foothold when they are claimed.
		List<GameObject> objectList = new List<GameObject>();

		for( int i = 0; i < footholdItems.Count; i++ )
		{
			objectList.Clear();
			objectList.Add( footholdItems[ i ] );

			TableContext_Data.FootHold_Node currentData				= null;
			TableContext_Data.SecondFootHold_Node secondData		= null;
			TableContext_Data.ThirdFootHold_Node thirdData			= null;
			int innerFootholdNumber									= 0;

				// 첫 번째 아이템이 아니라면.
				if( currentCreateItemNumber > 0 )
				{
					// Row settings for this row number, holding the side-foothold percentages and
					// the group index.
					TableContext_Data.SetFootHold_Node setFootholdData		= MonoSingleton<TableManager>.Instance.GetSetFootholdNodes(currentCreateItemNumber);
					// Roll for a second foothold. With next_fh2_percent 30, a roll in [0, 100]
					// passes when it is at most 30. The > 0 test stops a roll of exactly 0 from
					// passing when the percent is 0.
					bool createSecondFoothold = false;
					// 두 번째 발판이 생성되는 조건
					if( setFootholdData.next_fh2_percent > 0 && UnityEngine.Random.Range( 0.0f, 100.0f ) <= setFootholdData.next_fh2_percent )
					{
						createSecondFoothold = true;
					}
					
					// The third foothold is rolled on its own, so a row can get a third foothold
					// without a second.
					bool createThirdFoothold = false;
					// 세 번째 발판이 생성되는 조건
					if( setFootholdData.next_fh3_percent > 0 && UnityEngine.Random.Range( 0.0f, 100.0f ) <= setFootholdData.next_fh3_percent )
					{
						createThirdFoothold = true;
					}
					
					// The group keeps an inner counter. nexInnerFootgoldNumber is passed by ref so
					// the table lookup can update it for the next row.
					innerFootholdNumber = footholdGroupInfo.GetInnerFootHoldNumber( setFootholdData.foothold_gidx );
					currentData = MonoSingleton<TableManager>.Instance.GetFirstFootholdNode( setFootholdData.foothold_gidx, innerFootholdNumber, ref footholdGroupInfo.nexInnerFootgoldNumber );

					// Holds the spawn sides already used in this row. The second node is chosen
					// against the first's side, and the third against both.
					List<SpawnPosition> spawnEnabledCheckList = new List<SpawnPosition>();
					spawnEnabledCheckList.Add( currentData.spawn_pos );
					if( createSecondFoothold == true )
					{
						// May return null, and then no second foothold is claimed even though the
						// roll passed.
						secondData = MonoSingleton<TableManager>.Instance.GetSecondFootholdNode( setFootholdData.foothold_gidx, currentData.spawn_pos );
						if( secondData != null )
						{
							// Claims the first unused pool entry. If every entry is in use,
							// nothing is added, and SetFoothold picks its branch by the resulting
							// list count.
							for( int j = 0; j < prefareItems_2nd.Count; j++ )
							{
								Item_Foothold cache	= prefareItems_2nd[j].GetComponent<Item_Foothold>();
								if( cache.mStateInfo.isSecondItem_Active == false )
								{
									cache.mStateInfo.isSecondItem_Active = true;
									objectList.Add( prefareItems_2nd[ j ]);
									break;
								}
							}
							// The second side is added even if no pool entry was free.
							spawnEnabledCheckList.Add( secondData.spawn_pos );
						}
					}

					if( createThirdFoothold == true )
					{
						// Like the second foothold, this can return null, and then no third
						// foothold is claimed.
						thirdData = MonoSingleton<TableManager>.Instance.GetThirdFootholdNode( setFootholdData.foothold_gidx, spawnEnabledCheckList );
						if (thirdData != null)
						{
							for( int j = 0; j < prefareItems_3rd.Count; j++ )
							{
								Item_Foothold cache	= prefareItems_3rd[j].GetComponent<Item_Foothold>();
								if( cache.mStateInfo.isThirdItem_Active == false )
								{
									cache.mStateInfo.isThirdItem_Active = true;
									objectList.Add( prefareItems_3rd[ j ]);
									break;
								}
							}
						}
					}
				}
				
				// 세팅 안에 발판 땅 높이 관련.. 세팅 함.
				SetFoothold( currentCreateItemNumber, innerFootholdNumber, objectList, currentData, secondData, thirdData );
				// Rows are numbered in creation order; ReuseFoothold continues from this value.
				currentCreateItemNumber++;
		}
        // Results from before the new layout no longer apply.
        InRangedItem.Clear();

		// Sent once every main foothold has been placed.
		NJUtil.SendGameEvent( GameEventType.Set_FootHold_InitComplete , null );
	}

	/// <param name="_number"> 전체 발판 그룹에서의 번호.</param>
	/// <param name="objectList"> 생성될 아이템 리스트 </param>
	/// <param name="firstData"> 1번째 발판 세팅할 데이터</param>
	/// <param name="secondsData"> 2번째는 옵션</param>
	/// <param name="thirdData"> 3번째는 옵션</param>
	void SetFoothold(int _number, int _innerNumber, List<GameObject> objectList, FootHold_Node firstData, SecondFootHold_Node secondsData = null, ThirdFootHold_Node thirdData = null )
	{
		// Counts every object handed in, including side items the fallback branch below does not
		// place. ReuseFoothold takes one off per recycled foothold.
		realCreateItemCount += objectList.Count;
		// Row 0 takes the fixed start position and no table data. Every other row is placed above
		// lastItem.
		if( _number > 0 )
		{
			// Used only by the single-foothold fallback further down.
			TableContext_Data.SetFootHold_Node setFootholdData		= MonoSingleton<TableManager>.Instance.GetSetFootholdNodes(_number);
            // Full row: main, second and third footholds, each with table data.
            if ( objectList.Count == 3 && secondsData != null && thirdData != null)
			{
				// One LineInfo is shared by all footholds in the row and lists each one's spawn
				// side and move direction in list order.
				LineInfo lineInfo = new LineInfo( );

				FootHold_Info info				= new FootHold_Info( );
				info.number						= _number;
				FootHold_Info secondInfo		= new FootHold_Info( );
				secondInfo.number				= _number;
				secondInfo.isSecondFoothold		= true;
				FootHold_Info thirdInfo			= new FootHold_Info( );
				thirdInfo.number				= _number;
				thirdInfo.isThirdFoothold		= true;
				
				// Index 0 must come first, because it moves lastItem to the new main foothold and
				// indexes 1 and 2 copy that height.
				for ( int i = 0; i < objectList.Count; i++ )
				{
					Item_Foothold currentItem	= objectList[ i ].GetComponent<Item_Foothold>();
					if ( currentItem != null )
					{
						if ( i == 0 )
						{
							lineInfo.spawnList.Add( firstData.spawn_pos );
							lineInfo.directionList.Add( firstData.move_dir );
							info.mySpwanPosition										= firstData.spawn_pos;
							info.firstTableInfo											= firstData;

							float xPos													= 0.0f;
							float yPos													= 0.0f;

							// LEFT and RIGHT map to the fixed side columns; any other spawn
							// position leaves x at 0.
							switch ( firstData.spawn_pos )
							{
								case SpawnPosition.LEFT:
									xPos												= CommonInfo.LEFT_POSITION;
									break;
								case SpawnPosition.RIGHT:
									xPos												= CommonInfo.RIGHT_POSITION;
									break;
								default:
									break;
							}

							// The new row rises by a random step above the previous main foothold.
							// With last y 400, dist_min 100 and dist_max 150, y lands from 500 to
							// 550; when these fields are integers, the + 1 is what lets 550 be
							// reached.
							yPos													= lastItem.transform.localPosition.y + UnityEngine.Random.Range( firstData.dist_min, firstData.dist_max + 1 );
							objectList[ i ].transform.localPosition					= new Vector3( xPos, yPos, 0.0f );
						

							// Later rows and the side footholds of this row measure from this
							// object.
							lastItem = objectList[ i ];
						}
						else if ( i == 1 )
						{
							lineInfo.spawnList.Add( secondsData.spawn_pos );
							lineInfo.directionList.Add( secondsData.move_dir );
							secondInfo.mySpwanPosition									= secondsData.spawn_pos;
							secondInfo.secondTableInfo									= secondsData;
							float xPos													= 0.0f;
							
							switch ( secondsData.spawn_pos )
							{
								case SpawnPosition.LEFT:
									xPos												= CommonInfo.LEFT_POSITION;
									break;
								case SpawnPosition.RIGHT:
									xPos												= CommonInfo.RIGHT_POSITION;
									break;
								default:
									break;
							}

							// Side footholds share the main foothold's height and differ only in
							// x.
							objectList[ i ].transform.localPosition					= new Vector3( xPos, lastItem.transform.localPosition.y, 0.0f );
						}
						else if ( i == 2 )
						{
							lineInfo.spawnList.Add( thirdData.spawn_pos );
							lineInfo.directionList.Add( thirdData.move_dir );
							thirdInfo.mySpwanPosition									= thirdData.spawn_pos;
							thirdInfo.thirdTableInfo									= thirdData;
							float xPos													= 0.0f;
							
							switch ( thirdData.spawn_pos )
							{
								case SpawnPosition.LEFT:
									xPos												= CommonInfo.LEFT_POSITION;
									break;
								case SpawnPosition.RIGHT:
									xPos												= CommonInfo.RIGHT_POSITION;
									break;
								default:
									break;
							}

							objectList[ i ].transform.localPosition					= new Vector3( xPos, lastItem.transform.localPosition.y, 0.0f );
						}
					}
					else
					{
					}
				}
				// All three infos point at the same LineInfo object, not copies.
				info.lineInfoList														= lineInfo;
				secondInfo.lineInfoList													= lineInfo;
				thirdInfo.lineInfoList													= lineInfo;

				// Objects are switched on before SetItem receives their info.
				for ( int i = 0; i < objectList.Count; i++ )
				{
					objectList[ i ].SetActive( true );
				}
				objectList[ 0 ].GetComponent<Item_Foothold>( ).SetItem( info );
				objectList[ 1 ].GetComponent<Item_Foothold>( ).SetItem( secondInfo );
				objectList[ 2 ].GetComponent<Item_Foothold>( ).SetItem( thirdInfo );
			}
			else
			{
                // Two-item row: the second slot carries either second or third data, with second
                // data taking priority when both are set.
                if (objectList.Count == 2 && (secondsData != null || thirdData != null))
                {
                        LineInfo lineInfo = new LineInfo();

                        FootHold_Info info = new FootHold_Info();
                        info.number = _number;
                        FootHold_Info secondInfo = new FootHold_Info();
                        secondInfo.number = _number;
                        if (secondsData != null)
                        {
                            secondInfo.isSecondFoothold = true;
                        }
                        else if (thirdData != null)
                        {
                            secondInfo.isThirdFoothold = true;
                        }

                        for (int i = 0; i < objectList.Count; i++)
                        {
                            Item_Foothold currentItem = objectList[i].GetComponent<Item_Foothold>();
                            if (currentItem != null)
                            {
                                if (i == 0)
                                {
                                    lineInfo.spawnList.Add(firstData.spawn_pos);
                                    lineInfo.directionList.Add(firstData.move_dir);
                                    info.mySpwanPosition = firstData.spawn_pos;
                                    info.firstTableInfo = firstData;
                                    float xPos = 0.0f;
                                    float yPos = 0.0f;

                                    switch (firstData.spawn_pos)
                                    {
                                        case SpawnPosition.LEFT:
                                            xPos = CommonInfo.LEFT_POSITION;
                                            break;
                                        case SpawnPosition.RIGHT:
                                            xPos = CommonInfo.RIGHT_POSITION;
                                            break;
                                        default:
                                            break;
                                    }

                                    yPos = lastItem.transform.localPosition.y + UnityEngine.Random.Range(firstData.dist_min, firstData.dist_max + 1);
                                    objectList[i].transform.localPosition = new Vector3(xPos, yPos, 0.0f);
                                    lastItem = objectList[i];
                                }
                                else
                                {
                                    float xPos = 0.0f;

                                    // Same priority as above: second data is used whenever it is
                                    // present.
                                    if (secondsData != null)
                                    {
                                        lineInfo.spawnList.Add(secondsData.spawn_pos);
                                        lineInfo.directionList.Add(secondsData.move_dir);
                                        secondInfo.mySpwanPosition = secondsData.spawn_pos;
                                        secondInfo.secondTableInfo = secondsData;
                                        switch (secondsData.spawn_pos)
                                        {
                                            case SpawnPosition.LEFT:
                                                xPos = CommonInfo.LEFT_POSITION;
                                                break;
                                            case SpawnPosition.RIGHT:
                                                xPos = CommonInfo.RIGHT_POSITION;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    else if(thirdData != null)
                                    {
                                        lineInfo.spawnList.Add(thirdData.spawn_pos);
                                        lineInfo.directionList.Add(thirdData.move_dir);
                                        secondInfo.mySpwanPosition = thirdData.spawn_pos;
                                        secondInfo.thirdTableInfo = thirdData;

                                        switch (thirdData.spawn_pos)
                                        {
                                            case SpawnPosition.LEFT:
                                                xPos = CommonInfo.LEFT_POSITION;
                                                break;
                                            case SpawnPosition.RIGHT:
                                                xPos = CommonInfo.RIGHT_POSITION;
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                    // The side foothold takes the height lastItem got at index 0.
                                    objectList[i].transform.localPosition = new Vector3(xPos, lastItem.transform.localPosition.y, 0.0f);
                                }
                            }
                            else
                            {
                            }
                        }
                        // The pair shares one LineInfo, as in the full row.
                        info.lineInfoList = lineInfo;
                        secondInfo.lineInfoList = lineInfo;
                        for ( int i = 0; i < objectList.Count; i++ )
						{
							objectList[ i ].SetActive( true );
						}
						objectList[ 0 ].GetComponent<Item_Foothold>().SetItem(info);
						objectList[ 1 ].GetComponent<Item_Foothold>().SetItem(secondInfo);
				}
				else
				{
							// Fallback for a lone main foothold or a list that fits neither
							// branch. The first node is fetched again with _innerNumber instead of
							// using firstData, and only objectList[0] is placed.
							TableContext_Data.FootHold_Node			nFirstData	= MonoSingleton<TableManager>.Instance.GetFirstFootholdNode( setFootholdData.foothold_gidx, _innerNumber, ref footholdGroupInfo.nexInnerFootgoldNumber );
							Item_Foothold						currentItem	= objectList[0].GetComponent<Item_Foothold>();

						if (currentItem != null)
						{
							FootHold_Info info = new FootHold_Info();
							info.number = _number;
							info.mySpwanPosition = nFirstData.spawn_pos;
							info.firstTableInfo = nFirstData;
							info.lineInfoList = new LineInfo();
							info.lineInfoList.spawnList.Add(nFirstData.spawn_pos);
							info.lineInfoList.directionList.Add(nFirstData.move_dir);
							float xPos = 0.0f;
							float yPos = 0.0f;

							switch (nFirstData.spawn_pos)
							{
								case SpawnPosition.LEFT:
									xPos = CommonInfo.LEFT_POSITION;
									break;
								case SpawnPosition.RIGHT:
									xPos = CommonInfo.RIGHT_POSITION;
									break;
								default:
									break;
							}

							// Same height step as the other branches, measured from the previous
							// main foothold.
							yPos = lastItem.transform.localPosition.y + UnityEngine.Random.Range(nFirstData.dist_min, nFirstData.dist_max + 1);
							objectList[0].transform.localPosition = new Vector3(xPos, yPos, 0.0f);
							lastItem = objectList[0];

							// Recycled footholds arrive here inactive from ReuseFoothold.
							if (!objectList[0].activeSelf)
							{
								objectList[0].SetActive(true);
							}
							currentItem.SetItem(info);
						}
						else
						{

						}
				}
			}
		}
		else
		{
			// Row 0 gets only its number in the info; no table node and no line data.
			Item_Foothold               item = objectList[0].GetComponent<Item_Foothold>();
			FootHold_Info               info = new FootHold_Info( );
			info.number                      = _number;
			objectList[0].transform.localPosition    = firstItemPosition.localPosition;
			lastItem                         = objectList[ 0 ];
			objectList[ 0 ].SetActive( true );
			item.SetItem( info );
		}
	}

	/// <summary>
	/// 죽은 발판 아이템을 재사용합니다.
	/// </summary>
	private void ReuseFoothold( bool isSecondItem, bool isThirdItem, int itemUniqueIndex )
	{
        // Runs once per event, whatever kind of foothold was reported.
        realCreateItemCount--;
		if(isSecondItem || isThirdItem)
		{
			// When both flags are set, the foothold is treated as a second foothold.
			if(isSecondItem)
			{
				for ( int i = 0; i < prefareItems_2nd.Count; i++ )
				{
					Item_Foothold cache	= prefareItems_2nd[ i ].GetComponent<Item_Foothold>();
					if ( cache.mStateInfo.itemUniqueIndex == itemUniqueIndex )
					{
						// Clearing the flag returns the entry to the pool, and the next row that
						// rolls a second foothold can claim it.
						cache.mStateInfo.isSecondItem_Active = false;
						cache.gameObject.SetActive( false );
						cache.transform.localPosition = new Vector3(2000.0f, 0.0f, 0.0f );
						break;
					}
				}
			}
			else // 3번째.
			{
				for ( int i = 0; i < prefareItems_3rd.Count; i++ )
				{
					Item_Foothold cache	= prefareItems_3rd[ i ].GetComponent<Item_Foothold>();
					if ( cache.mStateInfo.itemUniqueIndex == itemUniqueIndex )
					{
						cache.mStateInfo.isThirdItem_Active = false;
						cache.gameObject.SetActive( false );
						cache.transform.localPosition = new Vector3(2000.0f, 0.0f, 0.0f );
						break;
					}
				}
			}
		}
		else
		{
			// A main foothold is not parked. It is rebuilt as the next row at the top of the
			// tower, with freshly rolled side footholds.
			List<GameObject> objectList = new List<GameObject>();
			for ( int i = 0; i < footholdItems.Count; i++ )
			{
				Item_Foothold cache = footholdItems[i].GetComponent<Item_Foothold>();
				if ( cache.mStateInfo.itemUniqueIndex == itemUniqueIndex )
				{
					objectList.Add( footholdItems[ i ] );
					break;
				}
			}
			// The settings come from the next row number, not the number the dead foothold had.
			// SetFoothold gets currentCreateItemNumber++ below, so it receives the current value
			// and the counter moves up by one.
			TableContext_Data.SetFootHold_Node setFootholdData		= MonoSingleton<TableManager>.Instance.GetSetFootholdNodes( currentCreateItemNumber );
					
			FootHold_Node currentData								= null;
			SecondFootHold_Node secondData							= null;
			ThirdFootHold_Node thirdData							= null;
			int innerFootholdNumber									= 0;

			bool createSecondFoothold = false;
			// 두 번째 발판이 생성되는 조건
			if( setFootholdData.next_fh2_percent > 0 && UnityEngine.Random.Range( 0.0f, 100.0f ) <= setFootholdData.next_fh2_percent )
			{
				createSecondFoothold = true;
			}
			
			bool createThirdFoothold = false;
			// 세 번째 발판이 생성되는 조건
			if( setFootholdData.next_fh3_percent > 0 && UnityEngine.Random.Range( 0.0f, 100.0f ) <= setFootholdData.next_fh3_percent )
			{
				createThirdFoothold = true;
			}
			
			// Same group and inner-counter lookup as the initial layout, so recycled rows keep the
			// table sequence.
			innerFootholdNumber = footholdGroupInfo.GetInnerFootHoldNumber( setFootholdData.foothold_gidx );
			currentData = MonoSingleton<TableManager>.Instance.GetFirstFootholdNode( setFootholdData.foothold_gidx, innerFootholdNumber, ref footholdGroupInfo.nexInnerFootgoldNumber );

			List<SpawnPosition> spawnEnabledCheckList = new List<SpawnPosition>();
			spawnEnabledCheckList.Add( currentData.spawn_pos );
			if( createSecondFoothold == true )
			{
				secondData = MonoSingleton<TableManager>.Instance.GetSecondFootholdNode( setFootholdData.foothold_gidx, currentData.spawn_pos );
				if( secondData != null )
				{
					for( int j = 0; j < prefareItems_2nd.Count; j++ )
					{
						Item_Foothold cache	= prefareItems_2nd[j].GetComponent<Item_Foothold>();
						if( cache.mStateInfo.isSecondItem_Active == false )
						{
							cache.mStateInfo.isSecondItem_Active = true;
							objectList.Add( prefareItems_2nd[ j ]);
							break;
						}
					}
					spawnEnabledCheckList.Add( secondData.spawn_pos );
				}
			}

			if( createThirdFoothold == true )
			{
				thirdData = MonoSingleton<TableManager>.Instance.GetThirdFootholdNode( setFootholdData.foothold_gidx, spawnEnabledCheckList );
				if (thirdData != null)
				{
					for( int j = 0; j < prefareItems_3rd.Count; j++ )
					{
						Item_Foothold cache	= prefareItems_3rd[j].GetComponent<Item_Foothold>();
						if( cache.mStateInfo.isThirdItem_Active == false )
						{
							cache.mStateInfo.isThirdItem_Active = true;
							objectList.Add( prefareItems_3rd[ j ]);
							break;
						}
					}
				}
			}
			// Everything for the new row is parked at x 3000 and switched off until SetFoothold
			// positions and activates it.
			for ( int i = 0; i < objectList.Count; i++)
			{
				objectList[ i ].transform.localPosition = new Vector3(3000.0f, 0.0f, 0.0f );
				objectList[ i ].SetActive( false );
			}

			// 세팅 안에 발판 땅 높이 관련.. 세팅 함.
			SetFoothold( currentCreateItemNumber++, innerFootholdNumber, objectList, currentData, secondData, thirdData );
		}
	}
	/// <summary>
	/// 캐릭터가 착지하고 있는 발판 넘버보다 높은 발판 중에서 부활지점을 탐색합니다.
	/// </summary>
	private void CheckReviveFoothold( int playerGroundedNumber = -1 )
	{
		// Cleared first, so a failed or skipped search leaves null for readers of this static.
		reviveFootholdItem = null;

		if( playerGroundedNumber >= 0 )
		{
			// Checks rows upward from just above the grounded row. Grounded on 5 with 40 rows
			// made, rows 6, 7 and so on up to 39 are tried, and the first normal foothold found
			// wins.
			int initNumber = playerGroundedNumber + 1;
			while( initNumber < currentCreateItemNumber )
			{
				// The main pool is searched before the second pool for each row number.
				for ( int i = 0; i < footholdItems.Count; i++ )
				{
					Item_Foothold cache = footholdItems[ i ].GetComponent< Item_Foothold >();
					if (( cache.GetNumber == initNumber )
                            && ( cache.IsNormalFoothold == true ))
                    {
                        reviveFootholdItem = cache;
                        break;
                    }
                }
                // The third pool is not part of this search.
                if (reviveFootholdItem == null)
                {
                    for (int i = 0; i < prefareItems_2nd.Count; i++)
                    {
                        Item_Foothold cache = prefareItems_2nd[i].GetComponent<Item_Foothold>();
                        if ((cache.GetNumber == initNumber)
                                && (cache.IsNormalFoothold == true))
                        {
                            reviveFootholdItem = cache;
                            break;
                        }
                    }
                }
                if (reviveFootholdItem != null)
				{
					break;
				}
				initNumber++;
			}

		}
		
		// Sent even when nothing was found or the number was negative.
		NJUtil.SendGameEvent( GameEventType.Complete_CheckedReviveFoothold, null );
	}

	/// <summary>
	/// 캐릭터 이동범위 내의 발판들을 찾아냅니다.
	/// </summary>
	private void CheckInRangedItem( int playerGroundedNumber = -1 )
	{
        // The window starts at the character's landing height and extends characterMaxDistance
        // above it.
        Item_Character mChar = PlayerController.charInstanceObj.GetComponent<Item_Character>( );
		if (mChar != null)
		{
			float playerMinDist = mChar.GetLandingPosition.y;
			// With landing y 1000 and distance 300, footholds with landing heights above 1000 and
			// up to 1300 qualify; 1000 itself is excluded.
			float playerMaxDist = mChar.GetLandingPosition.y + characterMaxDistance;
            // Any number 0 or above is used as given; only -1 triggers the scans below.
            int checkNumber = playerGroundedNumber > -1 ? playerGroundedNumber : -1;
            if (checkNumber < 0)
            {
                // Scans the main, second and third pools in turn for a foothold marked grounded.
                // If none is found, checkNumber stays -1 and no foothold is excluded by row
                // number.
                for (int i = 0; i < footholdItems.Count; i++)
                {
                    Item_Foothold item = footholdItems[i].GetComponent<Item_Foothold>();
                    if (item.mStateInfo.isGroundedCharacter == true)
                    {
                        checkNumber = item.GetNumber;
                        break;
                    }
                }
            }
            if (checkNumber < 0)
            {
                for (int i = 0; i < prefareItems_2nd.Count; i++)
                {
                    Item_Foothold item = prefareItems_2nd[i].GetComponent<Item_Foothold>();
                    if (item.mStateInfo.isGroundedCharacter == true)
                    {
                        checkNumber = item.GetNumber;
                        break;
                    }
                }
            }
            if (checkNumber < 0)
            {
                for (int i = 0; i < prefareItems_3rd.Count; i++)
                {
                    Item_Foothold item = prefareItems_3rd[i].GetComponent<Item_Foothold>();
                    if (item.mStateInfo.isGroundedCharacter == true)
                    {
                        checkNumber = item.GetNumber;
                        break;
                    }
                }
            }
			
			// Rebuilt from scratch on each call.
			InRangedItem.Clear();
                for (int i = 0; i < footholdItems.Count; i++)
                {
                    Item_Foothold cache = footholdItems[i].GetComponent<Item_Foothold>();
                    // Moving footholds, inactive side footholds and rows at or below the grounded
                    // row are skipped.
                    if (cache.IsMoveFoothold == true || checkNumber >= cache.GetNumber)
                    {
                        continue;
                    }
                    float height = cache.GetLandingPosition.y;
                    // The height test uses each foothold's landing position, not its transform.
                    if ((playerMinDist < height) && (height <= playerMaxDist))
                    {
                        InRangedItem.Add(footholdItems[i]);
                    }
                }
                for (int i = 0; i < prefareItems_2nd.Count; i++)
                {
                    Item_Foothold cache = prefareItems_2nd[i].GetComponent<Item_Foothold>();
                    if (cache.IsMoveFoothold == true || cache.IsActive_SecondItem == false || checkNumber >= cache.GetNumber)
                    {
                        continue;
                    }
                    float height = cache.GetLandingPosition.y;
                    if ((playerMinDist < height) && (height <= playerMaxDist))
                    {
                        InRangedItem.Add(prefareItems_2nd[i]);
                    }
                }
                for (int i = 0; i < prefareItems_3rd.Count; i++)
                {
                    Item_Foothold cache = prefareItems_3rd[i].GetComponent<Item_Foothold>();
                    if (cache.IsMoveFoothold == true || cache.IsActive_ThirdItem == false || checkNumber >= cache.GetNumber)
                    {
                        continue;
                    }

                    float height = cache.GetLandingPosition.y;
                    if ((playerMinDist < height) && (height <= playerMaxDist))
                    {
                        InRangedItem.Add(prefareItems_3rd[i]);
                    }
                }
			
			// Sent only when the character component was found.
			NJUtil.SendGameEvent( GameEventType.InRangedItemCheck_Complete, null );
		}
		else
		{

		}
	}

	/// <summary>
	/// 넘겨진 카운트만큼  착지가능한 발판에 캐릭터를 배치합니다.
	/// </summary>
	private void CheckAutoJump( int passCount, Item_Character.JumpType _type )
	{
		// 0 means not found here, which is also the number of row 0, so standing on row 0 leads to
		// the side-pool scans as well.
		int currentNumber = 0;
        for (int i = 0; i < footholdItems.Count; i++)
        {
            Item_Foothold item = footholdItems[i].GetComponent<Item_Foothold>();
            if (item.mStateInfo.isGroundedCharacter == true)
            {
                currentNumber = item.GetNumber;
                break;
            }
        }
        // The side pools count only entries currently in use.
        if( currentNumber == 0 )
        {
            for (int i = 0; i < prefareItems_2nd.Count; i++)
            {
                Item_Foothold item = prefareItems_2nd[i].GetComponent<Item_Foothold>();
                if (item.IsActive_SecondItem == true && item.mStateInfo.isGroundedCharacter == true)
                {
                    currentNumber = item.GetNumber;
                    break;
                }
            }
        }
        if (currentNumber == 0)
        {
            for (int i = 0; i < prefareItems_3rd.Count; i++)
            {
                Item_Foothold item = prefareItems_3rd[i].GetComponent<Item_Foothold>();
                if (item.IsActive_ThirdItem == true && item.mStateInfo.isGroundedCharacter == true)
                {
                    currentNumber = item.GetNumber;
                    break;
                }
            }
        }

		// Standing on row 12 with passCount 20, the jump aims at row 32.
		int targetNumber						= currentNumber + passCount;
		Item_Foothold targetObject				= null;
		// Up to five tries. The target number is only raised when no row-0 main foothold exists
		// for the fallback below.
		const int SEARCH_COUNT = 5;
		for ( int i = 0; i < SEARCH_COUNT; i++ )
		{
			// Main pool first, then second, then third; each pool is searched through
			// GetTargetItem's priority order.
			targetObject						= GetTargetItem(footholdItems, targetNumber, true, false, false);
			if( targetObject == null )
			{
				targetObject					= GetTargetItem(prefareItems_2nd, targetNumber, false, true, false);
			}
			if( targetObject == null )
			{
				targetObject					= GetTargetItem(prefareItems_3rd, targetNumber, false, false, true);
			}
			// When the target row has nothing to land on, the row-0 main foothold is used, if one
			// still carries number 0.
			if( targetObject == null )
			{ // 예외. 중앙의 첫 번째 아이템을 찾아 - 즉, 배치 발판에 리스폰해줍니다.
				for ( int j = 0; j < footholdItems.Count; j++ )
				{
					Item_Foothold cache			= footholdItems[ j ].GetComponent<Item_Foothold>();
					if ( cache.GetNumber == 0 )
					{
						targetObject			= cache;
						break;
					}
				}
			}
			if( targetObject == null )
			{
				targetNumber++;
			}
			else
			{
				break;
			}
		}
		// The inactive Auto_Jump sent here comes back through HandleGameEvent and is ignored
		// there.
		if( targetObject == null )
		{ // No foothold to land on: no auto jump, and touches come back.
			NJUtil.SendGameEvent( GameEventType.Auto_Jump, null, false, 0, Item_Character.JumpType.Normal );
			return;
		}
		
		// The target's spawn side gives both the touch side and the x column; any other side
		// leaves Center and 0.
		TouchPosition sideType						= TouchPosition.Center;
		float xPos									= 0.0f;
		switch( targetObject.GetSpawnPosition )
		{
			case TableContext_Data.SpawnPosition.LEFT:
				sideType							= TouchPosition.Left;
				xPos								= CommonInfo.LEFT_POSITION;
			break;
			case TableContext_Data.SpawnPosition.RIGHT:
				sideType							= TouchPosition.Right;
				xPos								= CommonInfo.RIGHT_POSITION;
			break;
			default:
			break;
		}
		// Every pooled foothold is notified, active or not, before the character starts its jump.
		for ( int i = 0; i < footholdItems.Count; i++ )
		{
			Item_Foothold item = footholdItems[i].GetComponent<Item_Foothold>();
			item.PlayerJumped();
		}

		for ( int i = 0; i < prefareItems_2nd.Count; i++ )
		{
			Item_Foothold item = prefareItems_2nd[i].GetComponent<Item_Foothold>();
			item.PlayerJumped();
		}

		for ( int i = 0; i < prefareItems_3rd.Count; i++ )
		{
			Item_Foothold item = prefareItems_3rd[i].GetComponent<Item_Foothold>();
			item.PlayerJumped();
		}
		Item_Character charCs = PlayerController.charInstanceObj.GetComponent<Item_Character>( );
		// The character gets the target's landing position and the target itself.
		charCs.Jump( _type, sideType, xPos,  targetObject.GetLandingPosition, targetObject );

        // The score grows by the requested pass count, not by the row actually reached.
        DataManager.GetData.commonInfo.InGameAddScore(passCount);
	}


	/// <summary>
	/// 대상 아이템을 찾습니다.
	/// </summary>
	private Item_Foothold GetTargetItem( List<GameObject> list, int targetNumber, bool isFirst, bool isSecond, bool isThird )
	{
		// Three passes in priority order: springs and trampolines first, then normal footholds,
		// then broken wood. The flags pick the pool rule, and with all flags false nothing
		// matches.
		Item_Foothold targetObject		= null;
	

		// Side pools also require the item to be in use, so parked entries with stale numbers are
		// never chosen.
		for ( int i = 0; i < list.Count; i++ )
		{
			Item_Foothold cache			= list[ i ].GetComponent< Item_Foothold >();
			if( isFirst )
			{
				if( cache.GetNumber == targetNumber )
				{
					if ((cache.GetFootholdProperty == TableContext_Data.Property.plate_spring ) || (cache.GetFootholdProperty == TableContext_Data.Property.plate_trampoline ))
					{
						targetObject	= cache;
						break;
					}
				}
			}
			else if(isSecond )
			{
				if( cache.GetNumber == targetNumber &&
					cache.IsActive_SecondItem )
				{
					if ((cache.GetFootholdProperty == TableContext_Data.Property.plate_spring) || (cache.GetFootholdProperty == TableContext_Data.Property.plate_trampoline))
					{
						targetObject	= cache;
						break;
					}
				}
			}
			else if(isThird )
			{
				if( cache.GetNumber == targetNumber &&
					cache.IsActive_ThirdItem )
				{
					if ((cache.GetFootholdProperty == TableContext_Data.Property.plate_spring) || (cache.GetFootholdProperty == TableContext_Data.Property.plate_trampoline))
					{
						targetObject	= cache;
						break;
					}
				}
			}
			else
			{
			}
		}
		// A spring or trampoline on the target row wins over any other foothold there.
		if( targetObject != null )
		{
			return targetObject;
		}
		
		// Second pass: normal footholds on the target row.
		for ( int i = 0; i < list.Count; i++ )
		{
			Item_Foothold cache			= list[ i ].GetComponent< Item_Foothold >();
			if( isFirst )
			{
				if( cache.GetNumber == targetNumber &&
					cache.IsNormalFoothold )
				{
					targetObject	= cache;
					break;
				}
			}
			else if(isSecond )
			{
				if( cache.IsActive_SecondItem &&
					cache.GetNumber == targetNumber &&
					cache.IsNormalFoothold )
				{
					targetObject	= cache;
					break;
				}
			}
			else if(isThird )
			{
				if( cache.IsActive_ThirdItem &&
					cache.GetNumber == targetNumber &&
					cache.IsNormalFoothold )
				{
					targetObject	= cache;
					break;
				}
			}
			else
			{
			}
		}
		if( targetObject != null )
		{
			return targetObject;
		}
		
		// Last resort: broken-wood footholds on the target row.
		for ( int i = 0; i < list.Count; i++ )
		{
			Item_Foothold cache			= list[ i ].GetComponent< Item_Foothold >();
			if( isFirst )
			{
				if( cache.GetNumber == targetNumber &&
					cache.GetFootholdProperty == TableContext_Data.Property.plate_brokenwood )
				{
					targetObject	= cache;
					break;
				}
			}
			else if(isSecond )
			{
				if( cache.IsActive_SecondItem &&
					cache.GetNumber == targetNumber &&
					cache.GetFootholdProperty == TableContext_Data.Property.plate_brokenwood )
				{
					targetObject	= cache;
					break;
				}
			}
			else if(isThird )
			{
				if( cache.IsActive_ThirdItem &&
					cache.GetNumber == targetNumber &&
					cache.GetFootholdProperty == TableContext_Data.Property.plate_brokenwood )
				{
					targetObject	= cache;
					break;
				}
			}
			else
			{
			}
		}
		// Null when the row has no foothold of the three accepted kinds in this pool.
		return targetObject;
	}
	#endregion
}
