/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CommonWorkFlow.UIBase
{
    public class UIHelp : MonoBehaviour
    {
    }
}
