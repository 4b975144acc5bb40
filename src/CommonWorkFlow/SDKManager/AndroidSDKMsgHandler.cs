/*
 * Bridges Unity and an Android Java object. Outgoing calls are made by method name on an object
 * obtained from the current activity. Incoming messages arrive as JSON strings and are routed to
 * C# callbacks by their "function" field. _funcCollection is the only shared state and is created
 * in Awake, so DeployReceiveFunc and ReceiveMessage need Awake to have run first. Each function
 * name holds one callback at most; a second registration is logged and ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
using CommonWorkFlow.SDKManager;
using CommonWorkFlow;
using System.Security.Cryptography;
using System.Text;

namespace CommonWorkFlow.SDKManager
{
    public class AndroidSDKMsgHandler : MonoBehaviour , IinteractionEntity
    {

        /// <summary>
        /// Maps a function name to its single callback. ReceiveMessage looks up the incoming
        /// "function" value here.
        /// </summary>
        public Dictionary<string , Callback<JsonObject>> _funcCollection;


        void Awake()
        {
            init();
        }

        public void init()
        {
            _funcCollection = new Dictionary<string, Callback<JsonObject>>();
        }

        public void DeployFunc( string Funcname , params object[] args )
        {
            this.InvokeSDKFunc( Funcname , args);
        }

        /// <summary>
        /// The call goes out before the callback is registered, so a reply that reaches
        /// ReceiveMessage before the registration line runs finds no callback. If the name is
        /// already registered, the call is still sent but the new callback is rejected.
        /// </summary>
        public void DeployFunc(string Funcname, Callback<JsonObject> _cb, params object[] args)
        {
            this.InvokeSDKFunc( Funcname , args);
            this.DeployReceiveFunc( Funcname , _cb );
        }

        /// <summary>
        /// Registration is first-come. A null callback or a name already in use only logs an error
        /// and leaves the dictionary unchanged.
        /// </summary>
        public void DeployReceiveFunc( string Funcname , Callback<JsonObject> _cb )
        {
            if (!_funcCollection.ContainsKey(Funcname))
            {
                if (_cb!=null)
                {
                    _funcCollection.Add(Funcname, _cb);
                }
                else
                {
                    Debug.LogError("-------------------  " + Funcname + "  配置方法的回调不能为空 -------------------");
                }
            }
            else
            {
                Debug.LogError("-------------------  " + Funcname + "  配置方法已存在 -------------------");
            }
           
        }
        /// <summary>
        /// Resolves the target on every call: it reads UnityPlayer's static currentActivity, passes
        /// it to the static "aa" method and invokes Funcname with args on the returned object.
        /// Nothing is cached between calls, and the call needs an Android runtime that has those
        /// Java classes.
        /// </summary>
        public void InvokeSDKFunc( string Funcname , params object[] args){

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass jcla = new AndroidJavaClass("com.f.a.b.c.abc");
            AndroidJavaObject obj = jcla.CallStatic<AndroidJavaObject>("aa", currentActivity);
            obj.Call(Funcname, args);
        }

        
        //收到信息
        public void ReceiveMessage( string json )
        {
            // Expects a JSON object with a string "function" field. That value picks the callback,
            // and the whole parsed object is passed on so the callback can read its own fields.
            JsonObject jsona = SimpleJson.SimpleJson.DeserializeObject<JsonObject>( json );

            string func =jsona.GetString("function");

            if (_funcCollection.ContainsKey(func))
            {
                if (_funcCollection[func] != null)
                {
                    _funcCollection[func](jsona);
                }
                else 
                {
                    Debug.LogError("-------------------  该方法的回调 丢失 -------------------");
                }
            }
            else
            {
                Debug.LogError("-------------------  没有配置 该方法的回调  " + json + " Funcname " + func + " _funcCollection " + _funcCollection.Count+ " -------------------");
            }

        }
    }
}
