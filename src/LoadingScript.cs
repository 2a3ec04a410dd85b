using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingScript : MonoBehaviour
{
	public UILabel ProgressPercent;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine("LoadGameScene");
	}

	/// <summary>
	/// Starts services one frame apart, then loads the menu scene.
	/// </summary>
	IEnumerator LoadGameScene()
	{
		float TimeWaited = 0.0f;
		
		//init google analytics
		GoogleAnalytics.Instance.Init();
		yield return new WaitForEndOfFrame();
		
		///ADMOB
		AdMob_Manager.Instance.Init();
		
		//just strait wait for a bit
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		//wait for in-app store before continuing
		TimeWaited = 0.0f;

		// Waits at most 3 unscaled seconds for the in-app store so a store that never becomes
		// ready cannot block loading.
		while(!IAS_Manager.Instance.Main_IASReady && TimeWaited < 3.0f)
		{
			TimeWaited += Time.unscaledDeltaTime;
			yield return null;
		}

		TimeWaited = 0.0f;
		
		//just strait wait for a bit
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		AsyncOperation LoadLevelAsync = SceneManager.LoadSceneAsync("scene_menu");
		
		while(!LoadLevelAsync.isDone)
		{
			// Async progress stops near 0.9 until the scene activates; adding a tenth lets 0.9
			// show as 99%, and the clamp keeps it at or below 100%.
			ProgressPercent.text = "Loading.. (" + Mathf.RoundToInt(Mathf.Clamp(LoadLevelAsync.progress + (LoadLevelAsync.progress / 10.0f), 0, 1) * 100).ToString() + "%)";
			
			yield return null;
		}
	}
}
