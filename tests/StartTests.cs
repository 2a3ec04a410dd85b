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
			string Loading = Game.Run ("wait 0.1", "show");
			Assert.Contains ("Loading_Progress: Loading", Loading);

			string Intro = Game.Run ("wait 5", "show");
			Assert.True (GameManager.Instance.HasFinishedStartupProcedure);
			Assert.True (GameScenes.Screen (MenuScreenManager.ScreenNames.Intro).activeSelf);
			Assert.Contains ("Intro_Title:", Intro);
			Assert.Equal (12, PlaneManager.Instance.Planes.Count);
			Assert.True (LevelManager.Instance.LevelSelectGenerated);
			Assert.Equal (41, SaveDataManager.Instance.LevelInfo.Count);
			Assert.Equal (10, GameScenes.Levels.LevelSelectContainer.transform.childCount);
		}
	}
}
