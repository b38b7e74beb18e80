/*
 * Base class for the panels below. Awake sets the NGUI panel depth from the integer value of the
 * PrefabName member whose name equals the runtime class name. Then, on the 9:19.5 resolution only,
 * it shifts each listed transform by its paired offset. Subclasses override Awake and call base
 * first, and they inherit the event hooks from GameEventHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMaster : GameEventHandler
{
    public PrefabName UIType;

    // 소환형 UI 등에 사용되는 target transform입니다.
    public List<Transform> targetTransform;
    public List<Vector3> movePosition;

    [HideInInspector]
    public UIPanel mPanel;

    public virtual void Awake()
    {
        mPanel = gameObject.GetComponent<UIPanel>();
        if (mPanel != null)
        {
            string[] arrNames = Enum.GetNames(typeof(PrefabName));
            string uiName = GetType().Name;
            // The depth stays 0 when no PrefabName member has the class name, so a subclass
            // missing from the enum draws at depth 0.
            int depth = 0;
            for(int i = 0; i < arrNames.Length; i++)
            {
                if(arrNames[i].Equals(uiName))
                {
                    // Parsing the matched name gives the enum member. Its numeric value becomes
                    // the depth, so the enum's order sets the stacking order between panels.
                    PrefabName prefabName = (PrefabName)Enum.Parse(typeof(PrefabName), arrNames[i]);
                    depth = (int)prefabName;
                    break;
                }
            }

            mPanel.depth = depth;
        }

        // 9:19 해상도 설정에 맞게 지정된 transform의 위치를 변경합니다.
        if (GameManager.Instance.currentResolution == ResolutionType.resolution_9v19_5
            && targetTransform != null && targetTransform.Count > 0 && (targetTransform.Count == movePosition.Count))
        {
            ChangePosition();
        }
    }

    private void ChangePosition()
    {
        for (int i = 0; i < targetTransform.Count; ++i)
        {
            // The offset is added, not assigned, so each target moves relative to where it already
            // sits: (0,100,0) plus (0,-20,0) gives (0,80,0). Indexing pairs targetTransform[i]
            // with movePosition[i], which is why Awake requires the two lists to have equal
            // counts.
            targetTransform[i].localPosition += movePosition[i];
        }
    }

    public override void HandleGameEvent(GameEvent ge)
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
