using UnityEngine;

/// <summary>
/// The level's ball. The level's physics (the host's part) set IsShotOver once it has been shot.
/// </summary>
public class BallUnit : MonoBehaviour {
    public bool IsShotOver;
}
