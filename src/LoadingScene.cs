/*
 * Loads the main scene asynchronously while animating a loading image. The coroutine holds back
 * scene activation, steps a displayed percentage one point per frame toward the load progress, and
 * activates the scene only after the display reaches 100. Two texture atlases are requested right
 * after the scene load starts.
 */
using System.Collections;
using System.Collections.Generic;
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//加载界面
public class LoadingScene : MonoBehaviour
{

    private AsyncOperation asyncOperation;
    private float percentage = 0f;

    public Slider mySlider;
    public Image Image;

    public AnimationCurve m_LerpCurve;

    float loadingSpeed = 1.0f;
    private void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        LoadButton();
    }

    //开始加载进度条读取

    private void LoadButton()
    {
        StartCoroutine(StartLoading());
    }


    IEnumerator StartLoading()
    {
        int displayProgress = 0;
        int toProgress = 0;
        // The scene name must be in the build settings for LoadSceneAsync to find it.
        AsyncOperation op = SceneManager.LoadSceneAsync("GameMainScreen");
        PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup");
        PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups");
        // While activation is held back, Unity stops progress at 0.9, which is why the loop waits
        // for 0.9 rather than 1. Without this the scene could switch before the display finishes.
        op.allowSceneActivation = false;
        while (op.progress < 0.9f)
        {
            toProgress = (int)(op.progress * 100);

            // The display advances at most one point per frame, so it lags the real progress. For
            // example, reaching progress 0.5 from 0 takes 50 frames.
            while (displayProgress < toProgress)
            {
                ++displayProgress;
          

                SetLoadingPercentage(displayProgress);
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
        }
        // Once loading reaches 0.9, the display runs on to 100, still one point per frame, before
        // activation.
        toProgress = 100;

        while (displayProgress < toProgress)
        {
            ++displayProgress;
            SetLoadingPercentage(displayProgress);
            yield return new WaitForEndOfFrame();
        }
        op.allowSceneActivation = true;
    }

    private void SetLoadingPercentage(float displayProgress)
    {
        // Only the image alpha changes, taken from the curve at displayProgress times 0.03. The
        // range 0 to 100 therefore samples the curve over 0 to 3; for example, 50 samples it at
        // 1.5.
        Image.color = new Color(1, 1, 1, m_LerpCurve.Evaluate(displayProgress * 0.03f));
    }
}
