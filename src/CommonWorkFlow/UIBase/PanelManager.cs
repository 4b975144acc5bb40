using UnityEngine;

namespace CommonWorkFlow.UIBase
{
    /// <summary>
    /// Holds the UI root that WindowSwitch opens windows under; its own transform unless set.
    /// </summary>
    public class PanelManager : MonoBehaviour
    {
        public static PanelManager instance;
        public Transform UITransform;

        void Awake()
        {
            instance = this;
            if (UITransform == null)
            {
                UITransform = transform;
            }
        }
    }
}
