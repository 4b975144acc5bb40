using UnityEngine;

/// <summary>
/// Component GameController looks up on its own object; nothing calls into it.
/// </summary>
public class WebRequestMonitor : MonoBehaviour {
}
