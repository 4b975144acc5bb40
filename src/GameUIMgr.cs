using UnityEngine;
using System.Collections;

/// <summary>
/// UI manager of the game scene, on its canvas. The scene sets the guide, event, subscription, tip
/// and privacy UIs; the settings, language, rating and new-line panels are made from Resources
/// prefabs under this canvas. At launch it asks for the privacy consent while it is not given,
/// and shows the offline earnings.
/// </summary>
public class GameUIMgr : MonoBehaviour {
	public Guide guide;
	public EventUI eventUI;
	public SubscriptionUI subscriptionUI;
	public CommonTipUI commonTipUI;
	public SecretUI secretUI;

	private const string setPanelPath = "Prefabs/UI/setPanel";
	private const string languagePanelPath = "Prefabs/UI/languagePanel";
	private const string evaluatePanelPath = "Prefabs/UI/evaluatePanel";
	private const string newBeltEffectPath = "Prefabs/UI/openNewBeltEffect";

	private SetUI setUI;
	private MyLanguageUI languageUI;
	private UIEvaluatePanel evaluateUI;

	private static GameUIMgr inst;
	public static GameUIMgr getInst()
	{
		return inst;
	}

	void Awake()
	{
		inst = this;
	}

	void Start()
	{
		if (!GameMgr.getInst().secretAgree)
		{
			secretUI.gameObject.SetActive(true);
			secretUI.transform.SetAsLastSibling();
			secretUI.showStart(() =>
			{
				GameMgr.getInst().secretAgree = true;
			});
		}
		showOfflineEarn(true);
	}

	public void openTip(TipType tipType, System.Action<int> callBack, int tipInt = 0)
	{
		commonTipUI.openTip(tipType, callBack, tipInt);
	}

	public bool havaTip()
	{
		return commonTipUI.havaTip;
	}

	/// <summary>
	/// Opens the offline tip for GameMgr.offLineBuffSecond once the player was away for at least
	/// Config.offlineEarnSecond. At launch it waits until the privacy consent is given.
	/// </summary>
	public void showOfflineEarn(bool isStart)
	{
		if (GameMgr.getInst().offLineSecond < Config.offlineEarnSecond)
		{
			return;
		}
		StartCoroutine(waitShowOfflineEarn(GameMgr.getInst().offLineBuffSecond, isStart));
	}

	IEnumerator waitShowOfflineEarn(int seconds, bool isStart)
	{
		while (isStart && !GameMgr.getInst().secretAgree)
		{
			yield return null;
		}
		openTip(TipType.offLineTip, (state) => { }, seconds);
	}

	public void openSetUI()
	{
		if (setUI == null)
		{
			setUI = createPanel<SetUI>(setPanelPath);
		}
	}

	public void openLanguageUI()
	{
		if (languageUI == null)
		{
			languageUI = createPanel<MyLanguageUI>(languagePanelPath);
		}
	}

	public void openSecret()
	{
		secretUI.gameObject.SetActive(true);
		secretUI.transform.SetAsLastSibling();
		secretUI.showDataMgr();
	}

	/// <summary>
	/// Opens the rating panel for a player who has not rated, at most once a day.
	/// </summary>
	public void autoOpenEvaluateUI()
	{
		string today = GameDataUtils.getCurDayString();
		if (GameMgr.getInst().isEvaluate || GameMgr.getInst().preAutoOpenEvaluateTime == today || evaluateUI != null)
		{
			return;
		}
		GameMgr.getInst().preAutoOpenEvaluateTime = today;
		evaluateUI = createPanel<UIEvaluatePanel>(evaluatePanelPath);
	}

	/// <summary>
	/// Same as autoOpenEvaluateUI once no tip is open.
	/// </summary>
	public void autoOpenEvaluateUIWait()
	{
		StartCoroutine(waitOpenEvaluateUI());
	}

	IEnumerator waitOpenEvaluateUI()
	{
		while (havaTip())
		{
			yield return null;
		}
		autoOpenEvaluateUI();
	}

	public void createNewBeltEffect(int id)
	{
		createPanel<OpenNewBeltEffectUI>(newBeltEffectPath).init(id);
	}

	private T createPanel<T>(string path) where T : Component
	{
		GameObject panel = Instantiate(Resources.Load<GameObject>(path));
		panel.transform.SetParent(transform, false);
		return panel.GetComponent<T>();
	}
}
