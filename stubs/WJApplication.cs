// Stand-in for the publisher SDK's application base class (WJApplication), the MonoBehaviour that the
// game's ApplicationScene derives from. Its Awake runs SuperOnAwake, whose body keeps the object across loads.
using UnityEngine;

public class WJApplication : MonoBehaviour
{
    protected void Awake()
    {
        SuperOnAwake();
    }

    protected virtual void SuperOnAwake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
