/*
 * Shows the aiming tutorial for a level. Init reads the level's GuidePoint children and its
 * BallUnit, draws a line from the ball through those points, and loops a hand image near the ball
 * on screen. If the level has no guide point or no ball, or the ball has already been shot, the
 * hand is hidden, its coroutine is stopped and the line is emptied. The line renderer is loaded
 * once, reused by later Init calls and destroyed with this component. Instance holds the last
 * PlayGuide to wake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayGuide : MonoBehaviour {
    public static PlayGuide Instance { get; private set; }
    public RectTransform m_Rect;
    public Image Im_Hand;
    public AnimationCurve m_Curve;
    public float m_MoveDuration = 2f;
    public float m_ScaleSpeed = 2f;
    public float m_MoveDistance = 50f;

    private Color ColorStart = Color.white;
    private Color ColorEnd = new Color(1, 1, 1, 0);

    private LineRenderer m_Line;

    private void Awake() {
        Instance = this;
    }

    public void Init(GameObject levelObj) {
        Transform point = levelObj.transform.Find("GuidePoint");
        BallUnit ball = levelObj.GetComponentInChildren<BallUnit>();
        if (point == null || ball == null || ball.IsShotOver) {
            StopAllCoroutines();
            Im_Hand.gameObject.SetActive(false);
            if (m_Line != null) { m_Line.positionCount = 0; }
            return;
        }

        if (m_Line == null) {
            m_Line = Instantiate<LineRenderer>(Resources.Load<LineRenderer>("Player/GuideLine"));
        }

        List<Vector3> moveLine = new List<Vector3>();
        var pos = ball.transform.position;
        pos.y = 0.2f;
        moveLine.Add(pos);

        for (int i = 0; i < point.childCount; i++) {
            pos = point.GetChild(i).position;
            pos.y = 0.2f;
            moveLine.Add(pos);
        }

        m_Line.positionCount = moveLine.Count;
        m_Line.SetPositions(moveLine.ToArray());

        Vector2 screenPos, startPos, endPos;
        screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, moveLine[0]);
        // The ball and the first guide point are projected through the main camera to the screen,
        // then into m_Rect's local space with the UI camera, so the hand can be placed by
        // anchoredPosition.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Rect, screenPos, UIManager.Instance.m_Camera, out startPos);
        screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, moveLine[1]);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Rect, screenPos, UIManager.Instance.m_Camera, out endPos);

        StopAllCoroutines();
        // The hand travels m_MoveDistance away from the first guide point: with start (0,0), the
        // first point at (0,100) and distance 50, it moves to (0,-50).
        StartCoroutine(HandMotion(startPos, startPos + (startPos - endPos).normalized * m_MoveDistance));
        Im_Hand.gameObject.SetActive(true);
    }

    void AddLinePoint(List<Vector3> list, Vector3 point) {
        if (list.Count >= 1) {
            Vector3 start = list[list.Count - 1], end = point;
            // Fills the gap with points about every 0.5 units: a gap of 2.2 gives count 4, adding
            // points at 1/4, 2/4 and 3/4 before the new point.
            int count = (int)(Vector3.Distance(start, end) / 0.5f);
            for (int i = 1; i < count; i++) {
                list.Add(Vector3.Lerp(start, end, i * 1f / count));
            }
        }
        list.Add(point);
    }

    IEnumerator HandMotion(Vector2 startPos, Vector2 endPos) {
        while (true) {
            Im_Hand.rectTransform.anchoredPosition = startPos;
            Im_Hand.transform.localScale = Vector3.one * 0.8f;
            Im_Hand.color = ColorStart;
            yield return new WaitForSeconds(0.5f);

            float duration = 0f;
            yield return new WaitWhile(() => {
                Im_Hand.rectTransform.anchoredPosition = Vector2.Lerp(startPos, endPos, m_Curve.Evaluate(duration / m_MoveDuration));
                // Each frame closes a fraction deltaTime*m_ScaleSpeed of the gap to 1.1, so the
                // scale eases toward it rather than growing linearly.
                Im_Hand.transform.localScale = Vector3.one * Mathf.Lerp(Im_Hand.transform.localScale.x, 1.1f, Time.deltaTime * m_ScaleSpeed);
                duration += Time.deltaTime;
                return duration < m_MoveDuration;
            });

            duration = 0f;
            yield return new WaitWhile(() => {
                Im_Hand.color = Color.Lerp(ColorStart, ColorEnd, duration / 0.5f);
                duration += Time.deltaTime;
                return duration < 0.5f;
            });
        }
    }

    public void HindHand() {
        Im_Hand.gameObject.SetActive(false);
    }

    private void OnDestroy() {
        if (m_Line != null) {
            Destroy(m_Line.gameObject);
        }
    }
}
