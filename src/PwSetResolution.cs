/*
 * Fits a set of NGUI interface groups and one background sprite to the screen shape that
 * GameManager reports. SetResolution reads that shape, then for each transform in targetObject it
 * asks the transform's SetResolutionItem, if there is one, to move its container. It then picks a
 * scale for the transform: the item's own scale, this component's per-shape field, or a fixed
 * factor from GetScaleValue when autoResize is on. It also renames the transform. Last, it sizes
 * the background from the stored original size or a 720-wide default, stretching the height by the
 * factor for that shape. On mobile the work runs once per component; on other platforms every call
 * repeats it.
 */
using UnityEngine;

[AddComponentMenu("PW2/SetResolution")]
public class PwSetResolution : MonoBehaviour {

	/// <summary>
	/// Groups to rescale. Each entry must be set, because the loop calls GetComponent on it and a
	/// null entry throws.
	/// </summary>
	public Transform[] targetObject;
    public UISprite backGroundImage;
    /// <summary>
    /// Original pixel size of the background. If either axis is 0, the hard-coded 720-wide sizes
    /// are used. Otherwise the width is kept and only the height is multiplied by the factor for
    /// the shape.
    /// </summary>
    public Vector2 backGroundImageOriginSize = Vector2.zero;
    /// <summary>
    /// When true, the per-shape scale field below is overwritten with the fixed factor from
    /// GetScaleValue before it is used, so Inspector values for that shape are replaced at run time
    /// and stay replaced.
    /// </summary>
    public bool autoResize;
    /// <summary>
    /// Added to both background dimensions in every case. Nothing here changes it from 0, so the
    /// sizes come out exactly as computed.
    /// </summary>
    private int correctionValue = 0;

    /// <summary>
    /// Fallback scales for groups that have no SetResolutionItem, or whose item has enableScale
    /// off. There is no 9:16 field because that shape always gets scale one.
    /// </summary>
    public Vector3 v3Scale_3v4  = Vector3.one,
                   v3Scale_10v16 = Vector3.one,
                   v3Scale_9v18 = Vector3.one,
                   v3Scale_9v18_5 = Vector3.one,
                   v3Scale_9v19_5 = Vector3.one;

    /// <summary>
    /// Set on the first mobile call so that later calls return at once. It is never reset here.
    /// </summary>
    private bool isAlreadyResize = false;

    /// <summary>
    /// Returns a uniform scale for a screen shape, with 9:16 and any unlisted shape giving
    /// Vector3.one. For example, 9:18 gives 18/16 = 1.125, and 3:4, taken at width 9 as 9:12, gives
    /// 12/16 = 0.75.
    /// </summary>
    public Vector3 GetScaleValue(ResolutionType _type) {
        Vector3 tmpScale = Vector3.one;
        switch (_type) {
            case ResolutionType.resolution_9v16:
                break;
            case ResolutionType.resolution_10v16:
                var scale10v16 = 0.9f;
                tmpScale = new Vector3(scale10v16, scale10v16, scale10v16);
                break;
            case ResolutionType.resolution_3v4:
                var scale3v4 = 0.75f;
                tmpScale = new Vector3(scale3v4, scale3v4, scale3v4);
                break;
            case ResolutionType.resolution_9v18_5:
                var scale9v18_5 = 1.15625f;
                tmpScale = new Vector3(scale9v18_5, scale9v18_5, scale9v18_5);
                break;
            case ResolutionType.resolution_9v18:
            var scale9v18 = 1.125f;
                tmpScale = new Vector3(scale9v18, scale9v18, scale9v18);
                break;
            case ResolutionType.resolution_9v19_5:
            var scale9v19_5 = 1.21875f;
                tmpScale = new Vector3(scale9v19_5, scale9v19_5, scale9v19_5);
                break;
        }
        return tmpScale;
    }

	/// <summary>
	/// Does nothing when targetObject is null or empty. That check runs before the once-only flag,
	/// so an empty call never uses up the single mobile run.
	/// </summary>
	public void SetResolution(int onlyEditor = 0) {
        if (targetObject == null || targetObject.Length == 0) {
            return;
        }

        // On mobile the flag is set before GameManager is checked, so GameManager must exist by
        // the first call. A call made without it still counts as the one run.
        if (Application.isMobilePlatform) {
            if (isAlreadyResize) {
                return;
            }
            else {
                isAlreadyResize = true;
            }
        }

		// With no GameManager instance, or a shape that none of the cases below name, nothing is
		// changed.
		if (EventSingleton<GameManager>.Instance) {
            switch (EventSingleton<GameManager>.Instance.currentResolution) {
                // At 9:16 every group goes back to scale one whatever its item's enableScale says,
                // but the item's 9:16 position is still applied.
                case ResolutionType.resolution_9v16:
                    for (var i = 0; i < targetObject.Length; i++) {
                        var resolutionItem = targetObject[i].GetComponent<SetResolutionItem>();
                        if (resolutionItem != null) {
                            resolutionItem.SetPosition(ResolutionType.resolution_9v16);
                        }
                        targetObject[i].localScale = Vector3.one;
                        // Every processed group is renamed, here and in each case below, so it can
                        // no longer be found by its earlier name.
                        targetObject[i].name = "Rescale_Parent";
                    }

                    if (backGroundImage != null) {
                        // If either axis is 0, there is no stored size and the default 720 by 1280
                        // is used. Otherwise both axes are used as they are. Convert.ToInt32
                        // rounds a float to the nearest integer, with halves going to even, so
                        // 719.5 becomes 720.
                        if (backGroundImageOriginSize.x == 0 || backGroundImageOriginSize.y == 0) {
                            backGroundImage.width = 720 + correctionValue;
                            backGroundImage.height = 1280 + correctionValue;
                        }
                        else {
                            backGroundImage.width = System.Convert.ToInt32(backGroundImageOriginSize.x) + correctionValue;
                            backGroundImage.height = System.Convert.ToInt32(backGroundImageOriginSize.y) + correctionValue;
                        }
                    }
                    break;
                // Scale sources are tried in this order. An item with enableScale on gives its own
                // v3Scale_10v16. Otherwise this component's field is used, first replaced by 0.9
                // when autoResize is on. The shapes below follow the same order.
                case ResolutionType.resolution_10v16:
                    for (var i = 0; i < targetObject.Length; i++) {
                        var resolutionItem = targetObject[i].GetComponent<SetResolutionItem>();
                        if (resolutionItem != null) {
                            resolutionItem.SetPosition(ResolutionType.resolution_10v16);
                            if (resolutionItem.enableScale == true) {
                                targetObject[i].localScale = resolutionItem.v3Scale_10v16;
                            }
                            else {
                                if (autoResize) {
                                    v3Scale_10v16 = GetScaleValue(ResolutionType.resolution_10v16);
                                }
                                targetObject[i].localScale = v3Scale_10v16;
                            }
                        }
                        else {
                            if (autoResize) {
                                v3Scale_10v16 = GetScaleValue(ResolutionType.resolution_10v16);
                            }
                            targetObject[i].localScale = v3Scale_10v16;
                        }
                        targetObject[i].name = "Rescale_Parent";
                    }
                    if (backGroundImage != null) {
                        // The fallback height is 1280 × 0.9 = 1152, which matches the stored-size
                        // branch for a stored height of 1280. The width stays 720 in every shape.
                        if (backGroundImageOriginSize.x == 0 || backGroundImageOriginSize.y == 0) {
                            backGroundImage.width = 720 + correctionValue;
                            backGroundImage.height = 1152 + correctionValue;
                        }
                        else {
                            var tmpWidth = System.Convert.ToInt32(backGroundImageOriginSize.x);
                            // The stored height is rounded to an integer first and only then
                            // multiplied. So a stored 1279.6 becomes 1280, and 1280 × 0.9 = 1152.
                            // Mathf.RoundToInt also rounds halves to even.
                            var tmpHeight = Mathf.RoundToInt((System.Convert.ToInt32(backGroundImageOriginSize.y)) * 0.9f);
                            backGroundImage.width = tmpWidth + correctionValue;
                            backGroundImage.height = tmpHeight + correctionValue;
                        }
                    }
                    break;
                // 3:4 follows the same steps with the factor 0.75.
                case ResolutionType.resolution_3v4:
                    for (var i = 0; i < targetObject.Length; i++) {
                        var resolutionItem = targetObject[i].GetComponent<SetResolutionItem>();
                        if (resolutionItem != null) {
                            resolutionItem.SetPosition(ResolutionType.resolution_3v4);
                            if (resolutionItem.enableScale == true) {
                                targetObject[i].localScale = resolutionItem.v3Scale_3v4;
                            }
                            else {
                                if (autoResize) {
                                    v3Scale_3v4 = GetScaleValue(ResolutionType.resolution_3v4);
                                }
                                targetObject[i].localScale = v3Scale_3v4;
                            }
                        }
                        else {
                            if (autoResize) {
                                v3Scale_3v4 = GetScaleValue(ResolutionType.resolution_3v4);
                            }
                            targetObject[i].localScale = v3Scale_3v4;
                        }
                        targetObject[i].name = "Rescale_Parent";
                    }

                    if (backGroundImage != null) {
                        if (backGroundImageOriginSize.x == 0 || backGroundImageOriginSize.y == 0) {
                            backGroundImage.width = 720 + correctionValue;
                            // 1280 × 0.75 = 960.
                            backGroundImage.height = 960 + correctionValue;
                        }
                        else {
                            var tmpWidth = System.Convert.ToInt32(backGroundImageOriginSize.x);
                            // For example, a stored height of 1000 gives 750.
                            var tmpHeight = Mathf.RoundToInt((System.Convert.ToInt32(backGroundImageOriginSize.y)) * 0.75f);
                            backGroundImage.width = tmpWidth + correctionValue;
                            backGroundImage.height = tmpHeight + correctionValue;
                        }
                    }
                    break;
                // 9:18.5 uses 1.15625, making the background taller than its 9:16 size.
                case ResolutionType.resolution_9v18_5:
                    for (var i = 0; i < targetObject.Length; i++) {
                        var resolutionItem = targetObject[i].GetComponent<SetResolutionItem>();
                        if (resolutionItem != null) {
                            resolutionItem.SetPosition(ResolutionType.resolution_9v18_5);
                            if (resolutionItem.enableScale == true) {
                                targetObject[i].localScale = resolutionItem.v3Scale_9v18_5;
                            }
                            else {
                                if (autoResize) {
                                    v3Scale_9v18_5 = GetScaleValue(ResolutionType.resolution_9v18_5);
                                }
                                targetObject[i].localScale = v3Scale_9v18_5;
                            }
                        }
                        else {
                            if (autoResize) {
                                v3Scale_9v18_5 = GetScaleValue(ResolutionType.resolution_9v18_5);
                            }
                            targetObject[i].localScale = v3Scale_9v18_5;
                        }
                        targetObject[i].name = "Rescale_Parent";
                    }
                    if (backGroundImage != null) {
                        if (backGroundImageOriginSize.x == 0 || backGroundImageOriginSize.y == 0) {
                            backGroundImage.width = 720 + correctionValue;
                            // 1280 × 1.15625 = 1480.
                            backGroundImage.height = 1480 + correctionValue;
                        }
                        else {
                            var tmpWidth = System.Convert.ToInt32(backGroundImageOriginSize.x);
                            // For example, a stored height of 1281 gives 1481.15625, which rounds
                            // to 1481.
                            var tmpHeight = Mathf.RoundToInt((System.Convert.ToInt32(backGroundImageOriginSize.y)) * 1.15625f);
                            backGroundImage.width = tmpWidth + correctionValue;
                            backGroundImage.height = tmpHeight + correctionValue;
                        }
                    }
                    break;
                // 9:18 follows the same steps with the factor 1.125.
                case ResolutionType.resolution_9v18:
                    for (var i = 0; i < targetObject.Length; i++) {
                        var resolutionItem = targetObject[i].GetComponent<SetResolutionItem>();
                        if (resolutionItem != null) {
                            resolutionItem.SetPosition(ResolutionType.resolution_9v18);
                            if (resolutionItem.enableScale == true) {
                                targetObject[i].localScale = resolutionItem.v3Scale_9v18;
                            }
                            else {
                                if (autoResize) {
                                    v3Scale_9v18 = GetScaleValue(ResolutionType.resolution_9v18);
                                }
                                targetObject[i].localScale = v3Scale_9v18;
                            }
                        }
                        else {
                            if (autoResize) {
                                v3Scale_9v18 = GetScaleValue(ResolutionType.resolution_9v18);
                            }
                            targetObject[i].localScale = v3Scale_9v18;
                        }
                        targetObject[i].name = "Rescale_Parent";
                    }
                    if (backGroundImage != null) {
                        if (backGroundImageOriginSize.x == 0 || backGroundImageOriginSize.y == 0) {
                            backGroundImage.width = 720 + correctionValue;
                            // 1280 × 1.125 = 1440.
                            backGroundImage.height = 1440 + correctionValue;
                        }
                        else {
                            var tmpWidth = System.Convert.ToInt32(backGroundImageOriginSize.x);
                            var tmpHeight = Mathf.RoundToInt((System.Convert.ToInt32(backGroundImageOriginSize.y)) * 1.125f);
                            backGroundImage.width = tmpWidth + correctionValue;
                            backGroundImage.height = tmpHeight + correctionValue;
                        }
                    }
                    break;
                // 9:19.5 follows the same steps, with its own item scale, field and factor.
                case ResolutionType.resolution_9v19_5:
                    for (var i = 0; i < targetObject.Length; i++) {
                        var resolutionItem = targetObject[i].GetComponent<SetResolutionItem>();
                        if (resolutionItem != null) {
                            resolutionItem.SetPosition(ResolutionType.resolution_9v19_5);
                            if (resolutionItem.enableScale == true) {
                                targetObject[i].localScale = resolutionItem.v3Scale_9v19_5;
                            }
                            else {
                                if (autoResize) {
                                    v3Scale_9v19_5 = GetScaleValue(ResolutionType.resolution_9v19_5);
                                }
                                targetObject[i].localScale = v3Scale_9v19_5;
                            }
                        }
                        else {
                            if (autoResize) {
                                v3Scale_9v19_5 = GetScaleValue(ResolutionType.resolution_9v19_5);
                            }
                            targetObject[i].localScale = v3Scale_9v19_5;
                        }
                        targetObject[i].name = "Rescale_Parent";
                    }
                    if (backGroundImage != null) {
                        if (backGroundImageOriginSize.x == 0 || backGroundImageOriginSize.y == 0) {
                            backGroundImage.width = 720 + correctionValue;
                            // 1280 × 1.21875 = 1560.
                            backGroundImage.height = 1560 + correctionValue;
                        }
                        else {
                            var tmpWidth = System.Convert.ToInt32(backGroundImageOriginSize.x);
                            // The stored height is multiplied by 1.21875, so a stored 1280 gives
                            // the same 1560 as the fallback.
                            var tmpHeight = Mathf.RoundToInt((System.Convert.ToInt32(backGroundImageOriginSize.y)) * 1.21875f);
                            backGroundImage.width = tmpWidth + correctionValue;
                            backGroundImage.height = tmpHeight + correctionValue;
                        }
                    }
                    break;
            }
		}
	}
}
