/*
 * Base MonoBehaviour for an SDK coordinator: Awake calls init, which keeps the object alive across
 * scene loads. The three Deploy methods are empty hooks; subclasses fill them in and decide when
 * they run.
 */
using UnityEngine;

namespace CommonWorkFlow.SDKManager
{
    //场景物体的挂载信息
    public class SDKSupervisor : MonoBehaviour , ISupervisorCore
    {
        /// <summary>
        /// 平台消息接收处理
        /// </summary>
        protected AndroidSDKMsgHandler _androidSDKMsgHandler;

        void Awake()
        {
            init();
        }

        /// <summary>
        /// 初始化操作
        /// </summary>
        public virtual void init()
        {
            DontDestroyOnLoad( this.gameObject );
        }

        public virtual void DeployPlatform()
        {

        }

        public virtual void DeployStatistical()
        {
            
        }

        public virtual void DeployUsefulFunc()
        {
            
        }
    }
}
