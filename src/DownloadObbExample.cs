/*
 * Start-up screen that makes sure the Android expansion file is present before loading the main
 * scene. Start finds the label and button under the first UIRoot. It reports an error when the
 * game is not on Android or external storage is missing, and it shows the download button if the
 * main OBB is absent; otherwise it goes straight to loadLevel. The click handler starts the fetch
 * and the same coroutine. That coroutine polls every half second until the OBB path exists, loads
 * the file through WWW, then either loads the next scene or shows the error.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;

public class DownloadObbExample : MonoBehaviour 
{
	private string expPath;
	private bool downloadStarted = false;
	private UILabel lblMessage = null;
	private UIButton btnDownload = null;
	
	private string logtxt = string.Empty;
	
	private string nextScene = "main";
	
	void Start () 
	{
		List<UIRoot> uiRootList = UIRoot.list;
		// With no UIRoot present, nothing happens and the screen stays idle.
		if(uiRootList.Count != 0) 
		{
			Transform trans = MwUtil.FindChildRecursive(uiRootList[0].transform, "Label");
			if(trans != null)
			{
				lblMessage = trans.GetComponent<UILabel>();
				lblMessage.lineWidth = UITools.Instance.ScreenWidth * 9 / 10;
			}
			Transform trans2 = MwUtil.FindChildRecursive(uiRootList[0].transform, "Button");
			if(trans2 != null)
			{
				btnDownload = trans2.GetComponent<UIButton>();
			}
			
			if (!GooglePlayDownloader.RunningOnAndroid())
			{
				lblMessage.text = "Use GooglePlayDownloader only on Android device!";
				return;
			}

			expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
			{
				lblMessage.text = "External storage is not available!";
				return;
			}

			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath == null)
			{
				lblMessage.text = "Metalwars3 needs to download 350MB of game content. It's recommended to use WIFI.";
				NGUITools.SetActive(btnDownload.gameObject, true);
				return;
			}
			
			StartCoroutine( loadLevel());
		}
	}
	
	void OnClickStartDownload(GameObject go)
	{
		GooglePlayDownloader.FetchOBB ();
		StartCoroutine( loadLevel() );
	}
	
	protected IEnumerator loadLevel()
	{
		NGUITools.SetActive(btnDownload.gameObject, false);
		string mainPath;
		while(true)
		{
		  yield return new WaitForSeconds(0.5F);
		  mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		  lblMessage.text = "...";
		 
		  if(mainPath != null)
		  {
			break;
		  }
		}
		 
		// downloadStarted ensures that only the first coroutine to reach this point loads the file
		// and changes the scene.
		if (!downloadStarted)
		{
		  downloadStarted = true;

		  string url = "file://" + mainPath;
		  lblMessage.text = "LOADING...";
		  WWW www = WWW.LoadFromCacheOrDownload(url, 0);
		  yield return www;
		 
		  lblMessage.text = "LOADING COMPLETE";
		  if (www.error != null)
		  {
			lblMessage.text = "LOADING ERROR : " +  www.error;
		  }
		  else
		  {
			lblMessage.text = "STARTING...";
			Application.LoadLevel(nextScene);
		  }
		 
		} // if (!downloadStarted)
	}
}
