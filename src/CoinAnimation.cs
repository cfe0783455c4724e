using System.Collections;
using UnityEngine;

/// <summary>
/// One flying coin: PlayerInfoItem copies it under its coin root and plays it from the gain's
/// position to the coin icon.
/// </summary>
public class CoinAnimation : MonoBehaviour {
    public float Duration = 0.5f;

    public void Play(Vector3 from, Vector3 to) {
        transform.localPosition = from;
        StartCoroutine(_Fly(from, to));
    }

    private IEnumerator _Fly(Vector3 from, Vector3 to) {
        float time = 0f;
        while (time < Duration) {
            transform.localPosition = Vector3.Lerp(from, to, time / Duration);
            yield return null;
            time += Time.deltaTime;
        }
        transform.localPosition = to;
        Destroy(gameObject);
    }
}
