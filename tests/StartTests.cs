using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoadingSceneStartsTheGameAtTheIntroScreen ()
	{
		using (GameRun Game = new GameRun ())
		{
			// The loading screen counts the menu scene's progress, then the menu takes over
			bool SawProgress = false;
			for (int Frame = 0; Frame < 300 && !SawProgress; Frame++)
			{
				SawProgress = Game.Run ("wait 0.02", "show").Contains ("%)");
			}
			Assert.True (SawProgress);

			string Intro = Game.Run ("wait 5", "show");
			Assert.True (GameManager.Instance.HasFinishedStartupProcedure);
			Assert.True (GameScenes.Screen (MenuScreenManager.ScreenNames.Intro).activeSelf);
			Assert.Contains ("Intro_Title:", Intro);
			// The store answers unpaid: no price is known
			Assert.Contains ("TopBar_CoinPack_Price: Unavailable", Intro);
			Assert.Equal (12, PlaneManager.Instance.Planes.Count);
			Assert.True (LevelManager.Instance.LevelSelectGenerated);
			Assert.Equal (41, SaveDataManager.Instance.LevelInfo.Count);
			Assert.Equal (10, GameScenes.Levels.LevelSelectContainer.transform.childCount);
		}
	}

	[Fact]
	public void TheIntroScreenMakesRoomForTheTopBannerWhileItIsOpen ()
	{
		using (GameRun Game = GameRun.Started ())
		{
			// 720 pixels at 320 dpi are 360 density pixels, below 400: a 32 high banner, in density pixels
			AdMob_Manager Ads = AdMob_Manager.Instance;
			Assert.True (Ads.BannerWantedVisible);
			Assert.Equal (16, Game.Find ("Intro_Banner").GetComponent<UIWidget> ().height);
			Game.Run ("tap Popup_Message", "tap Btn_Feedback");
			Assert.True (Ads.BannerHiddenByOverlay);
			Game.Run ("tap Btn_Feedback_Close", "tap Btn_Play");
			Assert.False (Ads.BannerWantedVisible || Ads.BannerHiddenByOverlay);
		}
	}
}
