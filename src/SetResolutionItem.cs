/*
 * Holds one container's local position for each screen shape, plus per-shape scales that
 * PwSetResolution reads when enableScale is on. SetPosition moves the container to the stored
 * position for the given shape.
 */
using UnityEngine;

[AddComponentMenu("TORRORIX/SetResolutionItem")]
public class SetResolutionItem : MonoBehaviour {

    /// <summary>
    /// The transform that SetPosition moves. It can differ from the transform this component sits
    /// on, which is the one PwSetResolution scales.
    /// </summary>
    public Transform containerTransform;
    /// <summary>
    /// Read only by PwSetResolution. When true, the per-shape scale below replaces that component's
    /// own scale or autoResize factor. At 9:16 it is ignored and the scale is one.
    /// </summary>
    public bool enableScale = true;
    public bool enablePosition = true;
    public Vector3  v3Scale_3v4 = Vector3.one,
                    v3Scale_10v16 = Vector3.one,
                    v3Scale_9v18 = Vector3.one,
                    v3Scale_9v18_5 = Vector3.one,
                    v3Scale_9v19_5 = Vector3.one;
    /// <summary>
    /// Each position defaults to zero, so a shape left unset moves the container to its parent's
    /// origin.
    /// </summary>
    public Vector3  v3Pos_9v16 = Vector3.zero,
                    v3Pos_3v4 = Vector3.zero,
                    v3Pos_10v16 = Vector3.zero,
                    v3Pos_9v18 = Vector3.zero,
                    v3Pos_9v18_5 = Vector3.zero,
                    v3Pos_9v19_5 = Vector3.zero;


    /// <summary>
    /// Returns without change when there is no container or positioning is off. Otherwise it sets
    /// localPosition for the six listed shapes, and any other value leaves the position as it was.
    /// </summary>
    public void SetPosition(ResolutionType resType) {
        if(containerTransform == null || enablePosition == false) {
            return;
        }
        switch(resType) {
            case ResolutionType.resolution_9v16:
                containerTransform.localPosition = v3Pos_9v16;
                break;
            case ResolutionType.resolution_3v4:
                containerTransform.localPosition = v3Pos_3v4;
                break;
            case ResolutionType.resolution_10v16:
                containerTransform.localPosition = v3Pos_10v16;
                break;
            case ResolutionType.resolution_9v18:
                containerTransform.localPosition = v3Pos_9v18;
                break;
            case ResolutionType.resolution_9v18_5:
                containerTransform.localPosition = v3Pos_9v18_5;
                break;
            case ResolutionType.resolution_9v19_5:
                containerTransform.localPosition = v3Pos_9v19_5;
                break;
        }

    }

}
