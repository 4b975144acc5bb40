using UnityEngine;

/// <summary>
/// Camera component GameController holds; nothing calls into it.
/// </summary>
public class ShakeCamera : MonoBehaviour {
}
