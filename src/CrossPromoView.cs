/*
 * Holds one persistent cross-promotion object, created by Init and kept across scene loads. Its
 * IsReady, Show and Hide forward to a private implementation and return false or do nothing while
 * none is set.
 */
using UnityEngine;

public class CrossPromoView : MonoBehaviour
{
    public static CrossPromoView _instance = null;
    private CrossPromoInterface _crossPromoImpl;
    private abstract class CrossPromoInterface 
    {
        public abstract bool IsReady();
        public abstract void Show(float x, float y, float width, float height, float rotation);
        public abstract void Hide();
    }

    // Use this for initialization
    public static void Init()
    {
        // The Unity object bool test treats a destroyed instance as missing too, so Init can
        // create a new one.
        if (!_instance)
        {
            _instance = new GameObject("CrossPromoObj").AddComponent<CrossPromoView>();
            DontDestroyOnLoad(_instance.gameObject);
        }
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public bool IsReady()
    {
        if (_crossPromoImpl == null)
        {
            return false;
        }

        return _crossPromoImpl.IsReady();
    }

    public void Show(float x, float y, float width, float height, float rotation)
    {
        if (_crossPromoImpl == null)
        {
            return;
        }

        _crossPromoImpl.Show(x, y, width, height, rotation);
    }

    public void Hide()
    {
        if (_crossPromoImpl == null)
        {
            return;
        }
        _crossPromoImpl.Hide();
    }
}
