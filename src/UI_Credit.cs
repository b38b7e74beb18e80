/*
 * Credits panel that, on each enable, resets its scroll view and then scrolls the name list upward
 * over twenty seconds after a short delay. Disabling the panel stops the scroll.
 */
using UnityEngine;
using System.Collections;

public class UI_Credit : UIMaster {

    public UILabel titleLabel;
    public UIWidget nameWidget;
    public UIPanel scrollViewPanel;

    private Vector3 originPos = Vector3.zero;

    public override void Awake() {
        base.Awake();

        // The widget's starting position is captured once, and every scroll starts from it again.
        originPos = nameWidget.transform.localPosition;

        NJUtil.Resize3vs4(transform);
    }

    void OnEnable() {
        SetUI();
    }

    void OnDisable() {
        this.StopAllCoroutines();
    }


    private void SetUI() {
        // The panel offset and clip are reset so a reopened panel starts at the top.
        scrollViewPanel.transform.localPosition = Vector3.zero;
        scrollViewPanel.clipOffset = Vector2.zero;

        titleLabel.text = MonoSingleton<TableManager>.Instance.GetCaption("lobby_0010");

        StartCoroutine("AutoScroll");
    }

    private IEnumerator AutoScroll() {
        yield return new WaitForSeconds(1.5f);

        nameWidget.transform.localPosition = originPos;

        // The target rises by the widget height minus twice the origin.
        Vector3 movePos = new Vector3(0, nameWidget.height, 0);
        movePos -= originPos * 2f;

        float stackValue = 0f;
        float maxValue = 20;

        Vector3 panelPosition = Vector3.zero;
        Vector2 clipOffset = Vector2.zero;
        while (true) {
            // The fraction grows with real frame time. After 10 seconds it is 0.5, so the panel is
            // halfway to movePos, and the clip offset moves the opposite way to keep the visible
            // window in place.
            panelPosition = Vector3.Lerp(Vector3.zero, movePos, stackValue / maxValue);
            clipOffset.y = -panelPosition.y;

            scrollViewPanel.transform.localPosition = panelPosition;
            scrollViewPanel.clipOffset = clipOffset;

            // The exit check comes after applying the position, so the last frame lands exactly on
            // movePos.
            if (stackValue == maxValue) break;

            yield return null;

            stackValue += Time.deltaTime;
            // Clamping lets the equality check above be reached.
            if (stackValue > maxValue) stackValue = maxValue;
        }
    }

    public void OnClickButton_Close() {
        NJUtil.SendGameEvent(GameEventType.Close_UI, null, PrefabName.UI_Credit);
    }
}
