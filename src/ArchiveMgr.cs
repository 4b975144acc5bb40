/*
 * A singleton, kept across scene loads, that owns the current Archive. Awake loads it and saves
 * straight away, and pausing or quitting saves again. Loading takes one of three paths: a fixed
 * test archive when isTest is set, the file under persistentDataPath when it exists and clearSave
 * is off, or otherwise a fresh Archive with every PlayerPrefs key wiped. Saving first hands the
 * archive to GameMgr.save and then writes it with BinarySaver, and only while the active scene is
 * named game.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;


public class ArchiveMgr : MonoBehaviour {

	[HideInInspector]
	public Archive curArchive;
	private BinarySaver BS = new BinarySaver();
	private string ArchiveName = "AAAA";

	private static ArchiveMgr instance;

	public bool clearSave;

	public bool isTest;

	public static ArchiveMgr getInst() {
		return instance;
	}

	/// <summary>
	/// instance is set here, so getInst returns null until this Awake has run.
	/// </summary>
	void Awake () {
		DontDestroyOnLoad(this.gameObject);
        instance = this;
		LoadGame();
        // This save writes only when the starting scene is game; in any other scene it does
        // nothing.
        SaveGame();
    }

	public void SaveGame()
	{
		SaveArchive();
    }

	public void LoadGame()
	{
		//单机情况读取本地文件中的SaveData
		ReadArchive();
    }

    void SaveByJson()
    {
    }

    void LoadByJson()
    {
    }

		public void SaveArchive()
		{
			string path = Application.persistentDataPath + "/"+ArchiveName;
		// Nothing is written when no archive is loaded or the active scene is not game, so a save
		// made from another scene leaves the file unchanged.
		if(curArchive!=null)
        {
			if(SceneManager.GetActiveScene().name=="game")
				{
					// GameMgr.save receives the archive before serialization, so anything it
					// writes into it reaches the file.
					GameMgr.getInst().save(curArchive);
					BS.SerializeObject(curArchive,path);
				}
			
        }
    }

	//读取本地存储文件中的Archive
	public Archive ReadArchive()
	{	
		string path = Application.persistentDataPath + "/"+ArchiveName;
		Debug.Log("save path:"+ path);
		// Test mode ignores any file. It builds 40 unlocked engines with ids 1 to 40, belt level
		// 1, earn and productivity level 5, and guide index 10. SaveArchive can still write this
		// archive over the real file in the game scene.
		if(isTest)
        {
			curArchive = new Archive();
            curArchive.level = 180;
            curArchive.gold = "156185611253541321161815435163541354397565960";
            curArchive.needExp = "0";
            curArchive.loginNum = 9;
            curArchive.lastOffLineTime = GameDataUtils.getCurTicks();
			curArchive.lvOnlineTime = 0;
			curArchive.subscriptionState = false;
            curArchive.birthDay = GameDataUtils.getCurDayString();
            curArchive.engineDic = new Dictionary<int, EngineInfo>();
            for (int i = 0; i < 40; i++)
            {
                EngineInfo engineInfo = new EngineInfo();
                engineInfo.id = i + 1;
                engineInfo.beltLv = 1;
                engineInfo.earnLv = 5;
                engineInfo.productivityLv = 5;
                engineInfo.state = BeltState.unlock;
                curArchive.engineDic.Add(i + 1, engineInfo);
            }
			curArchive.buffLst = new List<EventBuffInfo>();
			curArchive.guideIndex = 10;
		}
		else
        {
			// Short-circuit evaluation means the file is read only when it exists and clearSave is
			// false; otherwise the fresh-archive branch runs.
			if(BS.hasFile(path)&&clearSave==false&&(curArchive = BS.DeserializeObject(path))!=null)
            {
				// DeserializeObject returns null when the file holds another type: such a file is
				// refused and a fresh archive starts below, as without a file. The first save in the
				// scene named game then replaces it.
				return curArchive;
			}
			else
            {
                //新档案开始
                curArchive = new Archive();
                // A new archive also deletes every PlayerPrefs key, so prefs tied to an earlier
                // save do not outlive it.
                PlayerPrefs.DeleteAll();
                // birthDay has no initializer, so it is null on a new Archive and is always set to
                // today here.
                if (curArchive.birthDay == null)
                {
                    curArchive.birthDay = GameDataUtils.getCurDayString();
                }
            }
		}		
		return curArchive;	
	}

	

    /// <summary>
    /// The player counts as new for the whole day the archive was created, meaning while birthDay
    /// equals today's day string.
    /// </summary>
    public bool isNewPlayer()
    {
        if (curArchive.birthDay == GameDataUtils.getCurDayString())
        {
            return true;
        }
        return false;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log(">>>>>>>>>>>>>>>Archive Pause:" + pauseStatus);
        // Going to the background notifies PlatformHelper and then saves. On returning, if a
        // GameUIMgr exists, GameMgr recomputes the offline seconds and the offline-earnings panel
        // is shown.
        if (pauseStatus)
        {
            PlatformHelper.getInst().applicationQuit();
            SaveGame();
        }
        else
        {
            if (GameUIMgr.getInst())
            {
                GameMgr.getInst().setOfflineSecond();
                GameUIMgr.getInst().showOfflineEarn(false);
            }
        }
    }

    void OnApplicationQuit()
    {
		Debug.Log(">>>>>>>>>>>>>>>Archive Quit:");
        // Same notify-then-save order as pausing; the save still writes only in the game scene.
        PlatformHelper.getInst().applicationQuit();
        SaveGame();
    }
}
