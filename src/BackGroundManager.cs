/*
 * Drives the gameplay camera rig, the scrolling backgrounds and a small homing-coin pool, all in
 * response to game events. Init resets the three cameras to a zoomed-in start and stacks the
 * background tiles. On Ready, ZoomOut eases the cameras out to size 1 at the origin. After that,
 * StartMove scrolls the moving and slow cameras upward, handing off to FollowCharacter_SmoothMove
 * while a jumping character is above startSmoothPoint, and back again afterwards. BackgroundChange
 * and BackgroundChange_Slow recycle three stacked tiles as the cameras climb. ChangeBackGround
 * crossfades the stage artwork whenever currentStage rises.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BackGroundManager : EventSingleton<BackGroundManager> {

	public UIAtlas[] atlases;

	//고정카메라 & 이동카메라
	public Transform movingCamera;
	public Transform slowMovingCamera;
	public Transform fixedCamera;

	/// <summary>
	/// Tiles scrolled by movingCamera; Init stacks them one BASE_SCREEN_HEIGHT apart and copies
	/// them into movingBGs, whose order BackgroundChange then rotates.
	/// </summary>
	public Transform[] backgroundObjs;
	public Transform[] slowBackgroundObjs;

	/// <summary>
	/// Each of these three arrays is indexed with the same indices as widget_bgObjects in
	/// ChangeBackGround, so each must be at least as long.
	/// </summary>
	public UIWidget[] slowBG_A;
	public UIWidget[] slowBG_B;
	public UIWidget[] slowBG_C;

	//이동 위치 가이드
	public Transform bottomGuidePosition;
	/// <summary>
	/// A tile is recycled once the world Y of slowBottomGuidePosition reaches the second tile of
	/// slowMovingBGs.
	/// </summary>
	public Transform slowBottomGuidePosition;

	/// <summary>
	/// Marks the height in world space that the character must pass while jumping for the camera to
	/// switch from constant scrolling to following.
	/// </summary>
	public Transform startSmoothPoint;
	public Transform moveCameraTopAnchor;

	public UIWidget widgetMainA;
	public UIWidget widgetMainB;

	public UITexture mainTextureA1;
	public UITexture mainTextureA2;

	public UITexture mainTextureB1;
	public UITexture mainTextureB2;

	public UIWidget[] widget_bgObjects;

	/// <summary>
	/// Indexed by stage minus one; a stage above the length of bgAList leaves the main textures
	/// unchanged. Each entry in bgBList is used together with the bgAList entry at the same index.
	/// </summary>
	public Texture2D[] bgAList;
	public Texture2D[] bgBList;

	/// <summary>
	/// Upward scroll speed in units per second, taken from the foothold table: node 1 in Init, and
	/// then the node of each set the character lands on.
	/// </summary>
	float cameraSpeed;

	/// <summary>
	/// Only ever increases between Init calls, so landing on an earlier set never takes the stage
	/// back.
	/// </summary>
	int currentStage = 0;

	Transform character;
	float cameraOrthSize;

	List<Transform> movingBGs = new List<Transform> ();
	List<Transform> tempBucket = new List<Transform> ();

	List<Transform> slowMovingBGs = new List<Transform> ();
	List<Transform> slowTempBucket = new List<Transform> ();

	/// <summary>
	/// The slow camera moves this fraction of the moving camera's distance, both while scrolling
	/// and while following.
	/// </summary>
	float slowSpeed = 0.5f;
	/// <summary>
	/// Fraction of the remaining gap the camera closes each frame in FollowCharacter_SmoothMove.
	/// </summary>
	float smoothSpeed = 0.2f;

	/// <summary>
	/// Set in Init and shared by SetLobbyCamera and ZoomOut as the zoomed-in starting position.
	/// </summary>
	Vector3 firstCameraPosition = Vector3.zero;

	GameState currentState;

	bool isInit_HomingCoin = false;

	public GameObject homingParents;

	List<GameObject> homingCoins = new List<GameObject> ();

	/// <summary>
	/// Set on resurrection and cleared by the next touch or the Ready state, so only the first
	/// touch after reviving restarts scrolling.
	/// </summary>
	bool isResurrection;


	public SuperBlur.SuperBlur fixed2CameraBlur;

	public GameObject nextRoundObj;

	/// <summary>
	/// While true, StartMove keeps looping and checking for the follow handoff but does not
	/// translate the cameras.
	/// </summary>
	bool isInGamePause;

	void Awake(){

		RegisterGameEvent (GameEventType.ChangeState);
		RegisterGameEvent (GameEventType.OnGroundedCharacter);
		RegisterGameEvent (GameEventType.Create_CharacterItem);
		RegisterGameEvent (GameEventType.DeathScene_Start);
		RegisterGameEvent (GameEventType.ChangeBackGround);
		RegisterGameEvent (GameEventType.CloseNextRound);
		RegisterGameEvent (GameEventType.Dead_Character);
		RegisterGameEvent (GameEventType.Resurrection_Character);
		RegisterGameEvent (GameEventType.Touched);
		RegisterGameEvent (GameEventType.Start_HomingCoin);
		RegisterGameEvent (GameEventType.InGame_Pause);
		RegisterGameEvent (GameEventType.GameOver_MainAnimation_Start);


		// Fills cameraOrthSize from the constraint table. Init, SetLobbyCamera and ZoomOut use it
		// as the zoomed-in size.
		MonoSingleton<TableManager>.Instance.GetConstraints("camera_zoom_size", ref cameraOrthSize, 0.5f);

		widgetMainA.alpha = 1;
		widgetMainB.alpha = 0;

		mainTextureA1.mainTexture = bgAList [0];
		mainTextureA2.mainTexture = bgBList [0];
	}

	/// <summary>
	/// Linear search comparing each atlas asset name with the enum's string form; returns null when
	/// no name matches.
	/// </summary>
	public UIAtlas GetAtlas(AtlasName _name){
		UIAtlas _atlas = null;
		for (int i = 0; i < atlases.Length; i++) {
			if (atlases [i].name.Equals (_name.ToString ())) {
				_atlas = atlases [i];
				break;
			}
		}
		return _atlas;
	}

	public override void OnDestroy ()
	{
		UnregisterGameEvent ();
		base.OnDestroy ();
	}

	public override void HandleGameEvent (GameEvent ge)
	{
		switch (ge.event_type) {
		case GameEventType.ChangeState:
			{
				GameStateInfo info = ge.ReadClass () as GameStateInfo;
				currentState = info.currentState;
				if (info.currentState == GameState.Init || info.currentState == GameState.GameOver) {
					Init ();
				}

				if (info.currentState == GameState.Ready) {
					isResurrection = false;
					StartCoroutine ("ZoomOut");
				}
				// Scrolling starts on leaving Ready for InPlay_Idle only outside the tutorial; in
				// the tutorial, touches start it instead.
				if (info.beforeState == GameState.Ready && info.currentState == GameState.InPlay_Idle && !DataManager.GetData.commonInfo.GetEnableTutorial()  ) {
					StopCoroutine ("StartMove");
					StartCoroutine ("StartMove");
				}
			}
			break;
		case GameEventType.DeathScene_Start:
			{
				Init ();
			}
			break;
		case GameEventType.OnGroundedCharacter:
			{
				// Index of the footing set landed on; zero or less skips the speed and stage
				// update.
				int setIndex = ge.ReadInt ();
				if (setIndex > 0) {
					TableContext_Data.SetFootHold_Node node = MonoSingleton<TableManager>.Instance.GetSetFootholdNodes (setIndex);
					cameraSpeed = node.camera_speed;

					// Example: at stage 1, landing on a set whose node says stage 2 raises
					// currentStage to 2, shows the next-round marker and broadcasts Next_Stage
					// with 2.
					if (currentStage < node.stage) {
						currentStage = node.stage;
						SetNextRoundObj (true);
						NJUtil.SendGameEvent (GameEventType.Next_Stage, null, currentStage);
					}
				}
				// In the tutorial, landing stops scrolling and each touch restarts it, so the
				// camera moves only between a touch and the next landing.
				if (DataManager.GetData.commonInfo.GetEnableTutorial ()) {
					StopCoroutine ("StartMove");
				}
			}
			break;
		case GameEventType.ChangeBackGround : 
			{
				// Stopped first so that only one crossfade runs at a time.
				StopCoroutine ("ChangeBackGround");
				StartCoroutine ("ChangeBackGround");
			}
			break;
		case GameEventType.CloseNextRound : 
			{
				SetNextRoundObj (false);
			}
			break;
		case GameEventType.Create_CharacterItem :
			{
				CreateHomingCoins ();
			}
			break;

		case GameEventType.Dead_Character : 
			{
				StopAllCoroutine_Custom ();
			}
			break;

		case GameEventType.Resurrection_Character :
			{
				isResurrection = true;
			}
			break;

		case GameEventType.Touched :
			{
				if (isResurrection) {
					StopCoroutine ("StartMove");
					StartCoroutine ("StartMove");
					isResurrection = false;
				}

				if (DataManager.GetData.commonInfo.GetEnableTutorial ()) {
					StopCoroutine ("StartMove");
					StartCoroutine ("StartMove");
				}
			}
			break;
		case GameEventType.Start_HomingCoin : 
			{
				// The three floats are read in x, y, z order, matching the order in which the
				// event data was written.
				Vector3 pos = new Vector3(ge.ReadFloat() , ge.ReadFloat() , ge.ReadFloat() );
				StartHomingCoin (pos);
			}
			break;

		case GameEventType.InGame_Pause :
			{
				isInGamePause = ge.ReadBool ();
			}
			break;


		case GameEventType.GameOver_MainAnimation_Start :
			{
				StartCoroutine ("SmoothFixed2Blur");
			}
			break;
		default:
			break;
		}
	}

	public void ActiveMovingCamera(bool isEnable){

		movingCamera.gameObject.SetActive (isEnable);
	}

	/// <summary>
	/// Ends every coroutine on this object, including any running crossfade or follow, before
	/// rebuilding the start state. The coroutines it then restarts by name can later be stopped by
	/// name.
	/// </summary>
	void Init(){

		StopAllCoroutines ();

		cameraSpeed = MonoSingleton<TableManager>.Instance.GetSetFootholdNodes (1).camera_speed;

		currentStage = 1;

		// Example: with a screen height of 1280 and a zoom of 0.5, this gives y = -(1280 × 0.5 /
		// 2) = -320.
		firstCameraPosition = new Vector3 (0, NJUtil.GetScreenHeight () * (1 - cameraOrthSize) / 2 * -1, 0);

		SetLobbyCamera ();
		movingBGs.Clear ();
		for (int i = 0; i < backgroundObjs.Length; i++) {
			movingBGs.Add (backgroundObjs [i]);
			backgroundObjs [i].localPosition = new Vector3 (0, CommonInfo.BASE_SCREEN_HEIGHT * i, 0);
		}

		slowMovingBGs.Clear ();
		for (int i = 0; i < slowBackgroundObjs.Length; i++) {
			slowMovingBGs.Add (slowBackgroundObjs [i]);
			slowBackgroundObjs [i].localPosition = new Vector3 (0, CommonInfo.BASE_SCREEN_HEIGHT * i, 0);
		}
		StartCoroutine ("BackgroundChange");
		StartCoroutine ("BackgroundChange_Slow");

		SetNextRoundObj(false);
		StartCoroutine ("ChangeBackGround");
	}

	void CreateHomingCoins(){
		// The pool is built once per component lifetime; later item events reuse the same objects.
		if (isInit_HomingCoin) {
			return;
		}
		homingCoins.Clear ();
		for (int i = 0; i < CommonInfo.HOMINGCOIN_CREATE_COUNT ; i++) {
			homingCoins.Add (NGUITools.AddChild (homingParents, MonoSingleton<AssetBundleManager> .Instance.Load_Prefab(PrefabName.InGameEffect_Homing_Coin)));
			homingCoins [homingCoins.Count - 1].GetComponent<InGameEffect_HomingCoin> ().mInfo.uniqueIndex = i+1;
			// Each coin is parked at x = 2000 and disabled until StartHomingCoin claims it.
			homingCoins [homingCoins.Count - 1].transform.localPosition = new Vector3 (2000, 0, 0);
			homingCoins[homingCoins.Count -1].transform.name = string.Format("homing_coin_{0}",i+1);
			homingCoins [homingCoins.Count - 1].gameObject.SetActive (false);
		}
		isInit_HomingCoin = true;
	}

	void StartHomingCoin(Vector3 pos){
		// Claims the first inactive coin; when all coins are active, the request is dropped.
		for (int i = 0; i < homingCoins.Count; i++) {
			if(!homingCoins[i].activeSelf){
			homingCoins[i].transform.localPosition = pos;
			homingCoins[i].SetActive(true);
			break;
			}
		}
	}

	void SetNextRoundObj(bool isEnable){
		Vector3 pos = moveCameraTopAnchor.position;
		// Converts the top anchor's world position with the marker's own InverseTransformVector
		// and stores the result as its local position.
		nextRoundObj.transform.localPosition = nextRoundObj.transform.InverseTransformVector (pos);

		nextRoundObj.SetActive (isEnable);
	}

	#region 배경 초기화
	void SetLobbyCamera(){

		Camera mc = movingCamera.GetComponent<Camera> ();
		Camera smc = slowMovingCamera.GetComponent<Camera> ();
		Camera fc = fixedCamera.GetComponent<Camera> ();

		mc.orthographicSize = cameraOrthSize;
		smc.orthographicSize = cameraOrthSize;
		fc.orthographicSize = cameraOrthSize;

		movingCamera.localPosition = firstCameraPosition;
		slowMovingCamera.localPosition = firstCameraPosition;
		fixedCamera.localPosition = firstCameraPosition;
	}
	#endregion


	/// <summary>
	/// Stops only the movement, tile and zoom coroutines by name, leaving ChangeBackGround running.
	/// This works because all of them were started with string names.
	/// </summary>
	void StopAllCoroutine_Custom(){
		StopCoroutine ("StartMove");
		StopCoroutine ("FollowCharacter_SmoothMove");

		StopCoroutine ("BackgroundChange_Slow");
		StopCoroutine ("BackgroundChange");

		StopCoroutine ("ZoomOut");
	}


	IEnumerator ZoomOut(){
		float start_cameraSize = cameraOrthSize;
		float origin_cameraSize = 1f;
		Vector3 start_cameraPosition = firstCameraPosition;
		Vector3 origin_cameraPosition = Vector3.zero;

		Camera moveCamera = movingCamera.GetComponent<Camera> ();
		Camera slowMoveCamera = slowMovingCamera.GetComponent<Camera> ();
		Camera fixCamera = fixedCamera.GetComponent<Camera> ();

		float zoomoutTime = 2f;
		float stackTime = 0;

		while (true)
		{
			// Clamping keeps the interpolation factor at most 1, so the last pass lands exactly on
			// size 1 at the origin.
			if(stackTime > zoomoutTime){
				stackTime =zoomoutTime ;
			}
			float smoothSpeed = stackTime / zoomoutTime;

			moveCamera.orthographicSize = Mathf.Lerp (start_cameraSize, origin_cameraSize, smoothSpeed);
			slowMoveCamera.orthographicSize = Mathf.Lerp (start_cameraSize, origin_cameraSize, smoothSpeed);

			movingCamera.localPosition = Vector3.Lerp(start_cameraPosition , origin_cameraPosition , smoothSpeed);
			slowMovingCamera.localPosition = Vector3.Lerp(start_cameraPosition , origin_cameraPosition , smoothSpeed);

			fixCamera.orthographicSize = Mathf.Lerp (start_cameraSize, origin_cameraSize, smoothSpeed);
			fixedCamera.localPosition = Vector3.Lerp(start_cameraPosition , origin_cameraPosition , smoothSpeed);
			yield return new WaitForEndOfFrame ();

			if (stackTime < zoomoutTime) {
				// Time is doubled, so the two-second span elapses in about one real second.
				stackTime += Time.deltaTime * 2;
			} else {
				break;
			}
		}
		// The bottom guide's anchor is switched on only after the zoom has settled.
		bottomGuidePosition.GetComponent<UIAnchor> ().enabled = true;

		NJUtil.SendGameEvent(GameEventType.EndofZoomout);
	}


	IEnumerator StartMove(){
		if(character == null ){
			character = PlayerController. charInstanceObj .transform ;
		}

		while(true){
			// Both positions are compared in world space, since the point and the character may
			// sit under different parents.
			Vector3 topPos = NJUtil.GetPosWorld ( startSmoothPoint);
			Vector3 characterPos = NJUtil.GetPosWorld (character);

			if (topPos.y < characterPos.y && currentState == GameState.InPlay_Jumping) {
				StartCoroutine ("FollowCharacter_SmoothMove");
				yield break;
			}

			if (!isInGamePause) {
				// Translate moves along the camera's own up axis.
				movingCamera.Translate(Vector3.up * cameraSpeed * Time.deltaTime );
				slowMovingCamera.Translate(Vector3.up * (cameraSpeed * slowSpeed) * Time.deltaTime);
			}

			yield return null;
		}	
	}
	#region 배경 전환 


	IEnumerator BackgroundChange_Slow(){
		while(true){

			float guideYPos = NJUtil.GetPosWorld(slowBottomGuidePosition).y;
			// Compares against the second tile, so a recycle happens once the guide has climbed to
			// the middle tile.
			float moveYPos = NJUtil.GetPosWorld(slowMovingBGs[1]).y;

			if(guideYPos >= moveYPos){
				// The bottom tile moves to one screen height above the current top tile, and the
				// list is rotated to [1, 2, 0] so index 0 is again the lowest. Only indices 0 to 2
				// are used, so the list needs at least three tiles.
				slowMovingBGs[0].localPosition = new Vector3(0 , slowMovingBGs[2].localPosition.y + CommonInfo.BASE_SCREEN_HEIGHT,0);

				slowTempBucket.Clear();

				slowTempBucket.Add(slowMovingBGs[1]);
				slowTempBucket.Add(slowMovingBGs[2]);
				slowTempBucket.Add(slowMovingBGs[0]);

				slowMovingBGs.Clear();
				slowMovingBGs = new List<Transform> (slowTempBucket);
			}	

			yield return null;
		}
	}



	IEnumerator BackgroundChange(){
		while(true){
			float guideYPos = NJUtil.GetPosWorld(bottomGuidePosition).y;
			float moveYPos = NJUtil.GetPosWorld(movingBGs[1]).y;

			if(guideYPos >= moveYPos){
				// Same recycling as the slow set: the bottom tile jumps above the top tile, and
				// the list is reordered so the next check again looks at the middle tile.
				movingBGs[0].localPosition = new Vector3(0 , movingBGs[2].localPosition.y + CommonInfo.BASE_SCREEN_HEIGHT,0);

				tempBucket.Clear();

				tempBucket.Add(movingBGs[1]);
				tempBucket.Add(movingBGs[2]);
				tempBucket.Add(movingBGs[0]);

				movingBGs.Clear();
				movingBGs = new List<Transform> (tempBucket);
			}	

			yield return null;
		}
	}
	#endregion


	IEnumerator FollowCharacter_SmoothMove(){

		if(character == null ){
			character = PlayerController. charInstanceObj .transform ;
		}

		// Captured once at the start, so the camera tries to keep the same distance from the
		// character that it had when following began.
		Vector3 offset = (character.localPosition - movingCamera.localPosition ) * -1;

		Vector3 beforePosition = movingCamera.localPosition;
		Vector3 slowBeforePosition = slowMovingCamera.localPosition;

		while(true){
			Vector3 topPos = NJUtil.GetPosWorld ( startSmoothPoint);
			Vector3 characterPos = NJUtil.GetPosWorld (character);


			// Following ends as soon as the character falls back below the point or the state
			// leaves InPlay_Jumping.
			if(topPos.y > characterPos.y  || currentState != GameState.InPlay_Jumping){
				break;
			}

			Vector3 desiredPosition = character.localPosition + offset;

			Vector3 smoothPosition = Vector3.Lerp(movingCamera.localPosition , desiredPosition ,smoothSpeed );
			// Moves only upward. Example: at camera y 100 and a desired y of 200, smoothing gives
			// 120, and the slow camera rises (120 - 100) × 0.5 = 10.
			if(beforePosition.y <= smoothPosition.y){
				movingCamera.localPosition = new Vector3(0 , smoothPosition.y, 0 );
				float upDistance = (movingCamera .localPosition.y - beforePosition.y ) * slowSpeed;

				slowMovingCamera.localPosition = new Vector3(0 , slowMovingCamera.localPosition.y + upDistance  , 0 );
				beforePosition = movingCamera.localPosition;
			}

			yield return null;

		}
		// Hands control back to constant scrolling, except in the tutorial, where touches drive
		// it.
		if(!DataManager.GetData.commonInfo.GetEnableTutorial()){
			StartCoroutine ("StartMove");
		}
	}




	IEnumerator ChangeBackGround(){
		
		int fadeOutIndex = 0;
		int fadeInIndex = 0;

		// Copied once, so a stage change during the fade does not alter which layers this run
		// blends.
		int enableStage = currentStage;

		// Stage 1 or lower skips the fade and snaps everything to the first artwork.
		if (enableStage <= 1)
		{
			widgetMainA.alpha = 1;
			widgetMainB.alpha = 0;

			mainTextureA1.mainTexture = bgAList[0];
			mainTextureA2.mainTexture = bgBList[0];


			for (int i = 0 ;i < widget_bgObjects.Length ; i++)
			{
				widget_bgObjects[i].alpha = i == 0? 1 : 0;
				slowBG_A [i].alpha = (i == 0)? 1 :0;
				slowBG_B [i].alpha = (i == 0)? 1 :0;
				slowBG_C [i].alpha = (i == 0)? 1 :0;
			}

			yield break;
		}
		else if( enableStage > widget_bgObjects.Length)
		{
			// Stages past the last layer keep replaying the fade between the last two layers.
			fadeOutIndex = widget_bgObjects.Length -2;
			fadeInIndex = widget_bgObjects.Length -1;
		}
		else{
			// Example: at stage 3 the layer at index 1 fades out and the one at index 2 fades in.
			fadeOutIndex = enableStage -2;
			fadeInIndex =enableStage -1;
		}

		float changeTime = 1;
		float stackTime = 0;

		Color nonAlphaColor = new Color (1,1,1,1);
		Color alphaColor = new Color (1,1,1,0);

		//색상 초기화 
		for (int i = 0 ;i < widget_bgObjects.Length ; i++) {
			widget_bgObjects [i].alpha = (fadeOutIndex == i) ? 1 : 0;

			slowBG_A [i].alpha = (fadeOutIndex == i) ? 1 : 0;
			slowBG_B [i].alpha = (fadeOutIndex == i) ? 1 : 0;
			slowBG_C [i].alpha = (fadeOutIndex == i) ? 1 : 0;
		}

		UIWidget mainFadeOut = null;
		UIWidget mainFadeIn = null;

		// Main textures alternate by parity so the incoming art always goes on the hidden widget.
		// At stage 2, A gets entry 0, B gets entry 1, and A fades out. At stage 3, A gets entry 2,
		// B keeps entry 1, and B fades out.
		if (enableStage % 2 == 0) {
			if(1 < enableStage && enableStage <= bgAList.Length ){
				mainTextureA1.mainTexture = bgAList[enableStage-2];
				mainTextureA2.mainTexture = bgBList[enableStage-2];

				mainTextureB1.mainTexture = bgAList[enableStage-1];
				mainTextureB2.mainTexture = bgBList[enableStage-1];

				mainFadeOut = widgetMainA;
				mainFadeIn = widgetMainB;

			}

		}
		else{
			if( 1< enableStage && enableStage <= bgAList.Length){
				mainTextureA1.mainTexture = bgAList[enableStage-1];
				mainTextureA2.mainTexture = bgBList[enableStage-1];

				mainTextureB1.mainTexture = bgAList[enableStage-2];
				mainTextureB2.mainTexture = bgBList[enableStage-2];

				mainFadeOut = widgetMainB;
				mainFadeIn = widgetMainA;
			}
		}

		while(true){
			if(mainFadeOut != null){
				mainFadeOut.color = Color.Lerp(nonAlphaColor , alphaColor , stackTime / changeTime);
			}


			if(mainFadeIn != null){
				mainFadeIn.color = Color.Lerp(alphaColor , nonAlphaColor , stackTime / changeTime);
			}

			widget_bgObjects[fadeOutIndex].color = Color.Lerp(nonAlphaColor , alphaColor , stackTime / changeTime);
			widget_bgObjects[fadeInIndex].color = Color.Lerp(alphaColor , nonAlphaColor , stackTime / changeTime);

			slowBG_A [fadeOutIndex].color = Color.Lerp(nonAlphaColor , alphaColor , stackTime / changeTime);
			slowBG_A [fadeInIndex].color = Color.Lerp(alphaColor , nonAlphaColor , stackTime / changeTime);

			slowBG_B [fadeOutIndex].color =  Color.Lerp(nonAlphaColor , alphaColor , stackTime / changeTime);
			slowBG_B [fadeInIndex].color = Color.Lerp(alphaColor , nonAlphaColor , stackTime / changeTime);

			slowBG_C [fadeOutIndex].color = Color.Lerp(nonAlphaColor , alphaColor , stackTime / changeTime);
			slowBG_C [fadeInIndex].color = Color.Lerp(alphaColor , nonAlphaColor , stackTime / changeTime);

			// stackTime is clamped to changeTime, so exact equality occurs and the loop exits
			// after drawing the fully faded frame, about one second in.
			if(stackTime == changeTime){
				break;
			}

			yield return null;
			stackTime += Time.deltaTime;

			if(stackTime > changeTime){
				stackTime = changeTime;
			}
		}
	}

	IEnumerator SmoothFixed2Blur(){
		yield return null;
	}


}
