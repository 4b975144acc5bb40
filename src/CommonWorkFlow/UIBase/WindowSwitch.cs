/*
 * Keeps a navigation history of UI panels. Opening a panel hides or keeps the current one and
 * pushes its name on preStack. Closing the current panel pops the stack and shows the panel
 * registered under that name. mPanelDic holds the opened panels by name, curPanel is the visible
 * top, and prePanel follows the stack top. Panels with a BaseView are shown and hidden through
 * OnEnter/OnExit, others through SetActive, and a panel is instantiated from Resources only when
 * the parent has no child of that name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CommonWorkFlow.UIBase
{
    public class WindowSwitch : MonoBehaviour
    {
        /// <summary>
        /// Static handle assigned in Awake; when there are several instances, the last one to wake
        /// replaces it.
        /// </summary>
        public static WindowSwitch instance;
        /// <summary>
        /// Info for the panel named on top of preStack, kept in step by the open, close and clear
        /// paths.
        /// </summary>
        PanelInfo prePanel;
        PanelInfo curPanel;
        /// <summary>
        /// Names of panels to return to, most recent on top. Names are stored rather than
        /// PanelInfo, so each entry is resolved through mPanelDic when it is popped.
        /// </summary>
        Stack<string> preStack;
        /// <summary>
        /// Opened panels keyed by GameObject name. An entry is added the first time a name opens
        /// and removed only when a destroy-on-close panel closes. Later opens under the same name
        /// do not replace the first PanelInfo.
        /// </summary>
        Dictionary<string, PanelInfo> mPanelDic = new Dictionary<string, PanelInfo>();
        void Awake()
        {
            instance = this;
            // preStack is created here rather than at its declaration, so the open paths that push
            // onto it need Awake to have run.
            preStack = new Stack<string>();
        }
        /// <summary>
        /// Returns the view for the named panel. An existing child of parent with that name is
        /// reused and its T component taken, which may be null. Otherwise the prefab at path is
        /// instantiated, renamed to name and given a T component if it lacks one. In both cases the
        /// panel becomes the last sibling, OpenWindow registers it, and then OnReInit runs.
        /// </summary>
        public T OpenWindow<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, bool isNeedOcclusion = true, Transform parent = null, bool isdestory = false) where T : BaseView
        {
            if (parent == null)
            {
                // parent defaults to the PanelManager's UI root, which is also where the name
                // lookup happens.
                parent = PanelManager.instance.UITransform;
            }
            T ret = null;
            // Find searches direct children by name only, so name must match the name given when
            // the prefab was first created.
            Transform inChild = parent.Find(name);
            if (inChild != null)
            {
                if (ret is BaseView)
                {
                    Debug.Log("T is BaseCtrl");
                }
                else
                {
                    ret = inChild.GetComponent<T>();
                }
                // Moving the panel to the last sibling makes the reused panel render above its
                // siblings under the same parent.
                inChild.SetAsLastSibling();
                // Registration comes first, so the view's OnEnter from ShowPanel has already run
                // when OnReInit resets it.
                OpenWindow(inChild.gameObject, openType, isdestory, ret);
                //调用重置方法
                if (ret != null)
                {
                    ret.OnReInit();
                }
            }
            else
            {
                GameObject go = Instantiate(Resources.Load(path)) as GameObject;
                if (go != null)
                {
                    // Passing false for worldPositionStays keeps the prefab's local layout under
                    // the UI parent.
                    go.transform.SetParent(parent, false);
                    // Naming the instance after name lets a later call find it through parent.Find
                    // instead of loading it again.
                    go.name = name;
                    go.transform.SetAsLastSibling();
                    if (ret is BaseView)
                    {
                        Debug.Log("T is BaseCtrl");
                    }
                    else
                    {
                        ret = go.GetComponent<T>();
                        if (ret == null)
                        {
                            // A prefab without a T component gets one added, so on this path the
                            // returned view is non-null.
                            ret = go.AddComponent<T>();
                        }
                    }
                    OpenWindow(go, openType, isdestory, ret);
                    if (ret != null)
                    {
                        ret.OnReInit();
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Decides what happens to the current panel, then shows obj and makes it current. Open_Mul
        /// hides the current panel and pushes it; Open_Single does the same and then prunes the
        /// history through ClearStack. Open_NotDisable pushes but leaves the current panel visible,
        /// while Open_Single_WithFunction and other values leave it and the stack untouched.
        /// Reopening the current panel's own name pushes nothing.
        /// </summary>
        private void OpenWindow(GameObject obj, OpenPanelType openType, bool isDestory, BaseView t)
        {
            switch (openType)
            {
                case OpenPanelType.Open_Mul:
                    if (curPanel != null)
                    {
                        if (curPanel.name != obj.name)
                        {
                            prePanel = curPanel;
                            preStack.Push(prePanel.name);
                            ShowPanel(curPanel.t, false, curPanel.obj);
                        }
                    }
                    break;
                case OpenPanelType.Open_Single:
                    if (curPanel != null)
                    {
                        if (curPanel.name != obj.name)
                        {
                            prePanel = curPanel;
                            preStack.Push(prePanel.name);
                            ShowPanel(curPanel.t, false, curPanel.obj);
                        }
                    }
                    // Pruning runs after the push, so the panel just hidden is popped too unless
                    // it is BuildFuncPanel. For example, with stack [BuildFuncPanel, X], current Y
                    // and Z opening: Y is pushed, then Y and X are popped, leaving
                    // [BuildFuncPanel].
                    ClearStack(true);
                    break;
                case OpenPanelType.Open_Single_WithFunction:
                    break;
                case OpenPanelType.Open_NotDisable:
                    if (curPanel != null)
                    {
                        if (curPanel.name != obj.name)
                        {
                            prePanel = curPanel;
                            preStack.Push(prePanel.name);
                        }
                    }
                    break;
                default:
                    break;
            }
            ShowPanel(t, true, obj);
            // A new PanelInfo is built on every open and becomes curPanel, even when mPanelDic
            // already holds an older entry for this name.
            curPanel = new PanelInfo();
            curPanel.name = obj.name;
            curPanel.obj = obj;
            curPanel.type = openType;
            curPanel.isDestory = isDestory;
            curPanel.t = t;
            if (!(mPanelDic.ContainsKey(curPanel.name)))
            {
                mPanelDic.Add(curPanel.name, curPanel);
            }
        }
        /// <summary>
        /// Opens obj as the current panel and closes it again straight away, so the panel left
        /// showing is whatever PopStack returns. With Open_Mul and a different current panel X, X
        /// is pushed, obj is shown and registered, then obj is hidden and X is popped and shown
        /// again.
        /// </summary>
        public void PreOpenWindow(GameObject obj, OpenPanelType openType, bool isDestory, BaseView t)
        {
            OpenWindow(obj, openType, isDestory, t);
            //当前面板销毁
            CloseCurrentWindow();
        }
        /// <summary>
        /// Uses the same lookup-or-instantiate steps as OpenWindow&lt;T&gt;, but registers the
        /// panel through PreOpenWindow. The panel therefore enters mPanelDic and is closed again,
        /// and OnReInit runs after that close; nothing is returned.
        /// </summary>
        public void PerOpenWindow<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, Transform parent = null, bool isDestory = false) where T : BaseView
        {
            if (parent == null)
            {
                parent = PanelManager.instance.UITransform;
            }
            T ret = null;
            Transform inChild = parent.Find(name);
            if (inChild != null)
            {
                if (ret is BaseView)
                {
                    Debug.Log("T is BaseCtrl");
                }
                else
                {
                    ret = inChild.GetComponent<T>();
                }
                inChild.SetAsLastSibling();
                PreOpenWindow(inChild.gameObject, openType, isDestory, ret);
                //调用重置方法
                if (ret != null)
                {
                    ret.OnReInit();
                }
            }
            else
            {
                GameObject go = Instantiate(Resources.Load(path)) as GameObject;
                if (go != null)
                {
                    go.transform.SetParent(parent, false);
                    go.name = name;
                    go.transform.SetAsLastSibling();
                    if (ret is BaseView)
                    {
                        Debug.Log("T is BaseCtrl");
                    }
                    else
                    {
                        ret = go.GetComponent<T>();
                        if (ret == null)
                        {
                            ret = go.AddComponent<T>();
                        }
                    }
                    PreOpenWindow(go, openType, isDestory, ret);
                    if (ret != null)
                    {
                        ret.OnReInit();
                    }
                }
            }
        }

        /// <summary>
        /// Closes up to count panels in turn and stops early once the history runs out and curPanel
        /// becomes null. A count of 0 or less closes nothing.
        /// </summary>
        public void CloseSomePanel(int count = 2)
        {
            int i = count;
            while (i > 0 && curPanel != null)
            {
                i--;
                CloseCurrentWindow();
            }
        }
        /// <summary>
        /// The history is cleared before closing, so CloseCurrentWindow finds nothing to pop and
        /// leaves no panel current. Only the current panel is hidden; earlier panels keep the state
        /// they had, so ones opened with Open_NotDisable stay visible.
        /// </summary>
        public void CloseAllWindow()
        {
            prePanel = null;
            preStack.Clear();
            CloseCurrentWindow();
        }

        /// <summary>
        /// 关闭当前界面
        /// </summary>
        public void CloseCurrentWindow()
        {
            // Hides the current panel. If it was opened with isDestory, its GameObject is
            // destroyed and its mPanelDic entry dropped, so reopening it loads the prefab again.
            // The top name is then popped; if it is still registered, that panel is shown, made
            // current and reset through OnReInit, otherwise no panel is current.
            if (curPanel != null)
            {
                ShowPanel(curPanel.t, false, curPanel.obj);
                if (curPanel.isDestory)
                {
                    if (mPanelDic.ContainsKey(curPanel.name))
                    {
                        mPanelDic.Remove(curPanel.name);
                    }
                    Destroy(curPanel.obj);
                    curPanel.obj = null;
                    curPanel = null;
                }
                //获取上个界面
                var sName = PopStack();
                prePanel = GetPreObj();
                // A popped name whose panel was destroyed is missing from mPanelDic. It is skipped
                // and curPanel ends null; the next entry down is not tried.
                if (!string.IsNullOrEmpty(sName) && mPanelDic.ContainsKey(sName))
                {
                    curPanel = mPanelDic[sName];
                    ShowPanel(curPanel.t, true, curPanel.obj);
                    // OnEnter has already run inside ShowPanel, so the reset follows the enter, in
                    // the same order as on open.
                    BaseView baseCtrl = curPanel.obj.GetComponent<BaseView>();
                    if (baseCtrl != null)
                    {
                        baseCtrl.OnReInit();
                    }

                }
                else
                {
                    curPanel = null;
                }
            }
        }
        /// <summary>
        /// 显示或隐藏界面
        /// </summary>
        /// <param name="t">类模式</param>
        /// <param name="isShow">true 显示 false 隐藏</param>
        /// <param name="obj">游戏物体</param>
        void ShowPanel(BaseView t, bool isShow, GameObject obj)
        {
            // A panel with a view is toggled only through OnEnter/OnExit, and its active flag is
            // left to the view. Without a view, obj must be non-null because SetActive is called
            // on it.
            if (t != null)
            {
                if (isShow)
                {
                    t.OnEnter();
                }
                else
                {
                    t.OnExit();
                }
            }
            else
            {
                obj.SetActive(isShow);
            }
        }
        /// <summary>
        /// 清楚界面缓存
        /// </summary>
        /// <param name="saveBuilding">是否保留建造界面</param>
        void ClearStack(bool saveBuilding)
        {
            // With saveBuilding set, names are popped from the top until the top is
            // "BuildFuncPanel", which stays along with everything below it, and prePanel takes its
            // registered info. An empty name clears the whole stack. For example, [A,
            // BuildFuncPanel, B, C] with C on top becomes [A, BuildFuncPanel].
            if (saveBuilding)
            {
                string sName = string.Empty;
                while (preStack != null && preStack.Count > 0)
                {
                    sName = preStack.Peek();
                    if (!string.IsNullOrEmpty(sName))
                    {
                        if ("BuildFuncPanel" != sName)
                        {
                            preStack.Pop();
                        }
                        else
                        {
                            if (mPanelDic.ContainsKey(sName))
                            {
                                prePanel = mPanelDic[sName];
                            }
                            else
                            {
                                prePanel = null;
                            }
                            break;
                        }
                    }
                    else
                    {
                        prePanel = null;
                        preStack.Clear();
                        break;
                    }
                }
            }
            else
            {
                prePanel = null;
                preStack.Clear();
            }
        }
        /// <summary>
        /// 栈中弹出一个
        /// </summary>
        /// <returns></returns>
        string PopStack()
        {
            // Returns an empty string for a null or empty stack, which CloseCurrentWindow treats
            // as having no previous panel.
            if (preStack != null && preStack.Count > 0)
            {
                return preStack.Pop();
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取上一个页面信息
        /// </summary>
        /// <returns></returns>
        PanelInfo GetPreObj()
        {
            // Resolves the stack top left after a pop, or returns null when that name is not
            // registered.
            var sName = PeekStack();
            if (mPanelDic.ContainsKey(sName))
            {
                return mPanelDic[sName];
            }
            return null;
        }
        /// <summary>
        /// 获取前一个信息
        /// </summary>
        /// <returns></returns>
        string PeekStack()
        {
            if (preStack != null && preStack.Count > 0)
            {
                return preStack.Peek();
            }
            return string.Empty;
        }
        /// <summary>
        /// 面板信息结构
        /// </summary>
        public class PanelInfo
        {
            /// <summary>
            /// name is the GameObject name and the mPanelDic key. t, when non-null, is the view
            /// whose OnEnter/OnExit replace SetActive, and isDestory makes closing destroy obj.
            /// </summary>
            public string name;
            public GameObject obj;
            public OpenPanelType type;
            public bool isDestory;
            public BaseView t;
            public PanelInfo()
            {
                name = string.Empty;
                obj = null;
                type = OpenPanelType.Open_Mul;
                isDestory = false;
                t = null;
            }
        }
    }
}
