/*
 * Plays an intro sequence: each enable hides every page and shows the first, then a coroutine
 * reveals the next page after two seconds or a press. On the last page a press records the intro
 * as closed and closes the panel. The content is scaled up for taller aspect ratios.
 */
using System.Collections;
using UnityEngine;

public class UI_Intro : UIMaster {

    public Transform contentTransform;

    public GameObject[] objList;

    int firstIndex;
    bool isPressed;
    public override void Awake() {
        base.Awake();
        CheckResize();
    }

    void OnEnable() {
        RegisterGameEvent(GameEventType.Intro_Escape);
        firstIndex = 0;
        StartCoroutine("AutoNext");
    }

    void OnDisable() {
        StopAllCoroutines();
        UnregisterGameEvent();
    }

	void CheckResize() {
		Vector3 scale = Vector3.one;
		switch (EventSingleton<GameManager>.Instance.currentResolution) {
			case ResolutionType.resolution_9v16:
			case ResolutionType.resolution_9v18_5:
			case ResolutionType.resolution_9v18:
				// Taller screens get a larger content scale, and unlisted resolutions keep scale
				// 1.
				scale *= 1.3f;
				break;
			case ResolutionType.resolution_10v16:
				scale *= 1.25f;
				break;
			case ResolutionType.resolution_9v19_5:
				scale *= 1.4f;
				break;
		}

		contentTransform.localScale = scale;
	}

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public override void HandleGameEvent(GameEvent ge) {
        switch (ge.event_type) {
            case GameEventType.Intro_Escape: {
                    OnPressButton();
                }
                break;
        }
    }

    IEnumerator AutoNext() {
        for (int i = 0; i < objList.Length; i++) {
            objList[i].SetActive(false);
        }
        objList[firstIndex].SetActive(true);

        float maxShowTime = 2f;
        float stackTime = 0f;

        while (true) {

            // Pages are stacked, so earlier pages stay active; a press resets the two-second
            // timer, so with three pages the last appears after at most four seconds.
            if (maxShowTime <= stackTime || isPressed) {
                if (firstIndex < objList.Length - 1) {
                    isPressed = false;
                    stackTime = 0f;
                    objList[++firstIndex].SetActive(true);
                } else {
                    break;
                }
            } else {
                stackTime += Time.deltaTime;
            }

            yield return null;
        }
    }

    public void OnPressButton() {
        if (objList.Length - 1 <= firstIndex) {
            DataManager.GetData.commonInfo.CloseIntro();
            NJUtil.SendGameEvent(GameEventType.Close_UI, PrefabName.UI_Intro);
        } else {
            // This only sets a flag, which AutoNext picks up on its next frame.
            isPressed = true;
        }
    }

}
