// Stand-in for the NGUI interface library and the SuperBlur camera effect: the widgets keep the
// values the game sets (texts, sprite names, sizes, alpha) for the host to print; nothing is drawn.
// UICenterOnChild centres on a child, tells onCenter, and recentres when enabled, as NGUI does.
using System;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
	public int depth;

	// As in NGUI, the alpha is the colour's own.
	public float alpha { get { return color.a; } set { color.a = value; } }

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public UIAtlas atlas;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public Vector2 clipOffset = Vector2.zero;
}

public class UIAnchor : MonoBehaviour { }

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragStarted;

	// The player starts dragging the list.
	public void Drag()
	{
		if (onDragStarted != null) { onDragStarted(); }
	}
}

public class UIWrapContent : MonoBehaviour { }

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	private GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	// Centres on the child nearest the middle: the one already centred, else the first.
	public void Recenter()
	{
		GameObject target = mCenteredObject != null && mCenteredObject.activeInHierarchy && mCenteredObject.transform.parent == transform
			? mCenteredObject
			: transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.activeInHierarchy);
		if (target != null) { CenterOn(target.transform); }
	}

	public void CenterOn(Transform target)
	{
		mCenteredObject = target.gameObject;
		if (onCenter != null) { onCenter(mCenteredObject); }
	}
}

public class UICamera : MonoBehaviour
{
	public static Camera mainCamera
	{
		get {
			UICamera ui = FindObjectOfType<UICamera>();
			return ui != null ? ui.GetComponent<Camera>() : Camera.main;
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}

namespace SuperBlur
{
	public class SuperBlur : MonoBehaviour { }
}
