/*
 * Previews a skin. Each call plays the out animation on the current copy of RootBall and destroys
 * that copy after 0.5 s. It then builds a new copy with the prefab under its rotate child, hides
 * any trail and plays the in animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowSkinControl : MonoBehaviour {
    public Transform RootBall;

    private Transform m_root;

    public void ShowSkin(GameObject prefab) {
        if (m_root == null) {
            m_root = Instantiate<Transform>(RootBall, transform);
            m_root.gameObject.SetActive(true);
        }
        if (m_root.GetComponentInChildren<MeshRenderer>() == null) {
            // The first copy holds no model, so it is hidden instead of being animated out empty.
            m_root.gameObject.SetActive(false);
        }
        m_root.GetComponentInChildren<Animation>(true).Play("UIShop_SkinShow_Out");
        Destroy(m_root.gameObject, 0.5f);

        m_root = Instantiate<Transform>(RootBall, transform);
        m_root.gameObject.SetActive(true);
        GameObject obj = Instantiate<GameObject>(prefab, m_root.Find("rotate"));
        obj.transform.localPosition = Vector3.zero;
        var trail = obj.GetComponentInChildren<TrailRenderer>();
        if (trail != null) {
            trail.gameObject.SetActive(false);
        }
        m_root.GetComponentInChildren<Animation>().Play("UIShop_SkinShow_In");
    }
}
