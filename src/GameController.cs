/*
 * Scene-wide controller reached through the static _instance. Awake caches sibling components and
 * sets the frame rate, and each Update advances mLogicScheduler with a frame counter. The counter
 * is passed before it is incremented, so the scheduler sees 0 on the first frame.
 */
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public static GameController _instance;

    public ShakeCamera shakeCamera = null;
    /// <summary>
    /// Counts Update calls since this component started updating; other code reads it through
    /// logicLoopIndex.
    /// </summary>
    int mLogicLoopIndex;
    [HideInInspector]
    public int logicLoopIndex { get { return mLogicLoopIndex; } }
    [HideInInspector]
    public CommonWorkFlow.UIBase.PanelManager pm;
    [HideInInspector]
    public CommonWorkFlow.UIBase.BaseView currentView;
    [HideInInspector]
    public AudioSource m_AudioSource;
    public bool m_EditTest = false;
    public AudioSource audioCtrl;

    /// <summary>
    /// OnLocalLoop drives this once per Update. Other code reaches it through _instance, for
    /// example the ad cooldown in SDKSupervisorDemo.
    /// </summary>
    public LogicScheduler mLogicScheduler = new LogicScheduler();

    private void Awake()
    {
        _instance = this;
        _webRequestMonitor = this.GetComponent<WebRequestMonitor>();
        Application.targetFrameRate = TimeHelper.TargetFrameRate;

        // Unity ignores targetFrameRate while vSync is on, so vSync is switched off here.
        QualitySettings.vSyncCount = 0; 

        m_AudioSource = this.GetComponent<AudioSource>();
    }

    [HideInInspector]
    public WebRequestMonitor _webRequestMonitor = null;
    private void initGameCtrl()
    {
        pm = CommonWorkFlow.UIBase.PanelManager.instance;
    }

    private void Update()
    {
        OnLocalLoop();
        mLogicLoopIndex ++;
    }

    void OnLocalLoop( )
    {
        mLogicScheduler.OnLogicLoop(mLogicLoopIndex);
    }

    void LoadDB()
    {
      
    }
    #region open WindowOrOpt
    public void OpenUiMain()
    {
    }
    #endregion

    public bool NotNetWork()
    {
        return Application.internetReachability == NetworkReachability.NotReachable;
        // NotReachable是什么都没有，此方法才可用。
    }
}
