/*
 * Moves player frame by frame along a parabola from startPosition to endPosition in local space
 * when enabled. The apex sits at local y fMaxHeight and is reached fMaxTime after takeoff.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour
{
    public Transform player;
    public Transform startPosition;
    public Transform endPosition;
    public float fMaxTime = 0.3f;
    public float fMaxHeight = 100f;



    private void OnEnable()
    {
        StartCoroutine("Jump");
    }

    private void OnDisable()
    {

    }

    private IEnumerator Jump()
    {
        Vector3 vStartPos = Vector3.zero;
        Vector3 vEndPos = Vector3.zero;
        Vector3 vPos = Vector3.zero;

        float fV_X = 0;
        float fV_Y = 0;
        float fg = 0;
        float fEndTime = 0;
        float fHeight = 0;
        float fEndHeight = 0;

        vStartPos = startPosition.localPosition;
        vEndPos = endPosition.localPosition;

        fEndHeight = vEndPos.y - vStartPos.y;

        fHeight = fMaxHeight - vStartPos.y;

        // With h = fMaxHeight - start.y, g = 2h/T² and the vertical speed sqrt(2gh) equals 2h/T.
        // For start y 0, height 100 and T 0.3, g is about 2222 and the speed about 667.
        fg = 2.0f * fHeight / (fMaxTime * fMaxTime);

        fV_Y = Mathf.Sqrt(2.0f * fg * fHeight);

        // 방정식 : fg*x^2-2*fV_Y*x+2*fEndHeight

        float a = fg;
        float b = -(2 * fV_Y);
        float c = 2 * fEndHeight;

        float sr = Mathf.Sqrt(b * b - 4 * a * c);

        // An end point above the apex makes the discriminant negative; treating its root as 0 ends
        // the flight at the apex time.
        if (float.IsNaN(sr))
        {
            sr = 0.0f;
        }

        // The larger root is the descending landing; with equal start and end heights it is 2T,
        // here 0.6 s.
        fEndTime = (-b + sr) / (2 * a);
        fV_X = -(vStartPos.x - vEndPos.x) / (fEndTime);
        float stackTime = 0f;
        while (true)
        {
            vPos.x = vStartPos.x + fV_X * stackTime;
            vPos.y = vStartPos.y + fV_Y * stackTime - 0.5f * fg * stackTime * stackTime;
            vPos.z = 0;

            player.localPosition = vPos;

            yield return null;

            if (stackTime >= fEndTime)
            {
                player.localPosition = vEndPos;
                break;
            }
            stackTime += Time.deltaTime;
        }
    }
}
