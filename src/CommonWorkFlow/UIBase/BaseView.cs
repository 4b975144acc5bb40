using UnityEngine;

namespace CommonWorkFlow.UIBase
{
    /// <summary>
    /// A window WindowSwitch opens: OnEnter shows it, OnExit hides it, OnReInit refreshes it.
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        public virtual void OnEnter()
        {
            gameObject.SetActive(true);
        }

        public virtual void OnExit()
        {
            gameObject.SetActive(false);
        }

        public virtual void OnReInit()
        {
        }
    }
}
