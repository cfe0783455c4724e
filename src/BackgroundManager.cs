using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cross-fades between two stacked images: m_BG[0] holds the current sprite and m_BG[1] fades the
/// new one in over it. m_BG needs at least two entries.
/// </summary>
public class BackgroundManager : MonoBehaviour
{
    public UnityEngine.UI.Image[] m_BG;

    private UnityEngine.UI.Image showBG;
    private UnityEngine.UI.Image tweenBg;

    private static Color cAlpha0 = new Color(1, 1, 1, 0);

    public static BackgroundManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void SetBackground(Sprite sprite)
    {
        // The first call shows the sprite at once on both images, with no fade.
        if(showBG == null || tweenBg == null)
        {
            showBG = m_BG[0];
            tweenBg = m_BG[1];

            showBG.gameObject.SetActive(true);
            tweenBg.gameObject.SetActive(true);

            showBG.sprite = tweenBg.sprite = sprite;

            tweenBg.color = Color.white;
        }
        else
        {
            // The old top sprite moves underneath, so stopping a running fade jumps to that sprite
            // rather than to a half-faded mix.
            showBG.sprite = tweenBg.sprite;
            tweenBg.sprite = sprite;

            tweenBg.color = cAlpha0;
            StopAllCoroutines();
            StartCoroutine(TweenBackground());
        }
    }

    IEnumerator TweenBackground()
    {
        float duration = 0.5f;
        yield return new WaitWhile(() =>
        {
            // The alpha goes from 0 to 1 over 0.5 s. The predicate runs each frame, and the last
            // frame before it ends may leave the alpha just under 1, so the end sets it to 1.
            tweenBg.color = Color.Lerp(cAlpha0, Color.white, 1 - (duration / 0.5f));
            duration -= Time.deltaTime;
            return duration > 0;
        });
        tweenBg.color = Color.white;
    }
}
