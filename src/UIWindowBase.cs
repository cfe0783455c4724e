using UnityEngine;

/// <summary>
/// Base of every window that UIManager opens from UI/Window/&lt;EUIName&gt;. A window lives until Close,
/// which takes it off UIManager's open windows and destroys it.
/// </summary>
public class UIWindowBase : MonoBehaviour
{
    /// <summary>
    /// A window fills its root: it sits at the root's origin at unit scale, whatever the view was
    /// saved with. Overrides call base.Awake() first.
    /// </summary>
    protected virtual void Awake()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public virtual void Close()
    {
        UIManager.Instance.RemoveOpenWindow(this);
        Destroy(gameObject);
    }
}
