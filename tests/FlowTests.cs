/*
 * xUnit tests of the flow around the flight: pause and resume, the chance panel and revive,
 * purchased users, the results screen with its saved totals, the level meter and its video reward,
 * and sharing. Each test sets up through Game.New or Game.Flight with saved values, plays clicks
 * on named handlers, waits and background changes, and then checks MoveCamera, PlayerPrefs and
 * Time.timeScale. The purchase flag sits in the static Utils store, so the test that sets it puts
 * it back in finally.
 */
using System;
using UnityEngine;
using Xunit;

public class FlowTests
{
	static readonly (string, int) Trained = ("TUTORIAL_FINISH", 1);

	[Fact]
	public void PauseStopsTimeAndResumeCountsDownToGo()
	{
		MoveCamera m = Game.New(Trained, ("BEST_DISTANCE", 5));
		// Going to the background before the run starts leaves the state at Ready; only the
		// running game pauses.
		Game.Run("background true");
		Assert.Equal(MoveCamera.GameState.Ready, m.state);

		Game.Run("click DisplayStageSelect", "click StartGame", "wait 3", "background true");
		Assert.Equal(MoveCamera.GameState.Pause, m.state);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("PAUSE", m.countDownText.text);
		Assert.Equal(m.totalDistance + "M", m.distanceText_Pause.text);
		Assert.Equal("BEST " + m.totalDistance + "M", m.bestDistanceText_Pause.text);
		Assert.False(Game.Sound.audioBGM.isPlaying);
		Assert.True(SingletonMonoBehaviour<SystemManager>.Instance.blur.enabled);
		// At time scale 0, a further 1 s wait leaves z unchanged.
		float z = m.transform.position.z;
		Game.Run("wait 1");
		Assert.Equal(z, m.transform.position.z);

		// The countdown moves while time scale is still 0. At 0.6 s it reads 2; by 1.6 s it reads
		// GO!, with play, time scale 1 and music back, and the pause panel stays 0.5 s more.
		Game.Run("click Pause false", "wait 0.6");
		Assert.Equal("2", m.countDownText.text);
		Assert.Equal(MoveCamera.GameState.Pause, m.state);
		Game.Run("wait 1");
		Assert.Equal("GO!", m.countDownText.text);
		Assert.Equal(MoveCamera.GameState.Play, m.state);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Game.Sound.audioBGM.isPlaying);
		Assert.True(m.playPanel.activeSelf && m.pausePanel.activeSelf);
		Game.Run("wait 0.5");
		Assert.False(m.pausePanel.activeSelf);

		// A pause just after GO keeps its panel.
		Game.Run("click Pause false", "wait 1.55", "background true", "wait 1");
		Assert.True(m.pausePanel.activeSelf && m.resumeBtn.activeSelf);
	}

	[Fact]
	public void ChanceThenReviveThenTheSecondTimeOutEndsTheRun()
	{
		// A best of 1 counts as saved, so the time-out at 10.1 s leads 2.1 s later to the chance
		// panel rather than the results.
		MoveCamera m = Game.Flight(Trained, ("BEST_DISTANCE", 1));
		Game.Run("wait 10.1", "wait 2.1");
		Assert.True(m.chancePanel.activeSelf && m.chanceReviveBtn.activeSelf && m.chanceVideoImage.activeSelf && m.chanceSubText_EN.activeSelf);
		Assert.False(m.chanceContinueImage.activeSelf);
		Assert.Equal(0.1f, Time.timeScale);
		// 2.5 s into the chance panel its timer is about half gone, which fits the 5 s after which
		// the purchased test's run ends.
		Game.Run("wait 2.5");
		Assert.InRange(m.chanceTimerBase.fillAmount, 0.4f, 0.6f);

		Game.Run("click Revive");
		Assert.True(Game.Main.player.transform.FindChild("Body").GetComponent<SkinnedMeshRenderer>().enabled);
		Assert.Equal(m.maxEnergy, m.energy);
		Assert.Equal(5, m.protectTime);
		Assert.Equal(new Vector3(0, 20, m.transform.position.z), m.transform.position);
		Game.Run("wait 1.6");
		Assert.Equal(MoveCamera.GameState.Play, m.state);

		// 10 s drains the refilled energy again, and this second chance has no Revive, leaving
		// only FinishGame.
		Game.Run("wait 10", "wait 2.1");
		Assert.True(m.chancePanel.activeSelf);
		Assert.False(m.chanceReviveBtn.activeSelf);
		Game.Run("wait 1", "click FinishGame");
		Assert.Equal(MoveCamera.GameState.Finish, m.state);
	}

	[Fact]
	public void APurchasedUserSeesContinueAndTheTimerEndsTheRun()
	{
		Unity.Lang.Utils.SetInt("IS_PURCHASED_USER", 1);
		try
		{
			MoveCamera m = Game.Flight(Trained, ("BEST_DISTANCE", 1));
			Game.Run("wait 10.1", "wait 2.1");
			Assert.True(m.chanceContinueImage.activeSelf);
			Assert.False(m.chanceVideoImage.activeSelf || m.chanceSubText_JP.activeSelf);
			Game.Run("wait 5");
			Assert.Equal(MoveCamera.GameState.Finish, m.state);
		}
		finally
		{
			Unity.Lang.Utils.SetInt("IS_PURCHASED_USER", 0);
		}
	}

	/// <summary>
	/// -1 saves no best: the run's distance is then stored as best but not shown as new. Any run
	/// beats 10, and no run reaches 100000, so only the middle case tints the result distance (blue
	/// under 1).
	/// </summary>
	[Theory]
	[InlineData(-1, false)]
	[InlineData(10, true)]
	[InlineData(100000, false)]
	public void ResultsSaveTheRun(int savedBest, bool newBest)
	{
		// Totals of 100 m and 4 points are saved first; the run adds its distance d and the one
		// ally's point, giving 100 + d and 5.
		MoveCamera m = Game.New(Trained, ("TOTAL_DISTANCE", 100), ("TOTAL_POINT", 4));
		if (savedBest >= 0)
			UnityEngine.PlayerPrefs.SetInt("BEST_DISTANCE", savedBest);
		Game.Run("click DisplayStageSelect", "click StartGame", "wait 3");
		Game.Ahead(Game.Main.allyBirdPrefab, 4);
		Game.Ahead(Game.Main.enemyBirdPrefab, 100);
		Game.Run("wait 1", "click Pause true", "click FinishGame");
		int d = m.totalDistance;
		Assert.Equal(MoveCamera.GameState.Finish, m.state);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(100 + d, PlayerPrefs.GetInt("TOTAL_DISTANCE"));
		Assert.Equal(Math.Max(savedBest, d), PlayerPrefs.GetInt("BEST_DISTANCE"));
		Assert.Equal(newBest, m.distanceText_Result.color.b < 1);
		Assert.Equal(5, PlayerPrefs.GetInt("TOTAL_POINT"));
		Assert.True(m.resultStatusBtnBadge.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("PLAY_COUNT"));
		Assert.Equal(d + "M", m.distanceText_Result.text);
		Assert.Equal("5", m.scoreText_Result.text);
		Assert.Equal("LV.1", m.levelText_Result.text);
		Assert.Equal("100M / 1000M", m.rateText_Result.text);
		Assert.False(Game.Main.player.activeSelf);
		foreach (Transform animal in Game.Main.animalBox.transform)
			Assert.False(animal.gameObject.activeSelf);
		Assert.False(m.resultScoreGroup.activeSelf);
		// Results appear in steps: the score group after 2 s, then after 6 s more the meter has
		// counted from 100M up to 100 + d, and replay and share show.
		Game.Run("wait 2");
		Assert.True(m.resultDistanceGroup.activeSelf && m.resultScoreGroup.activeSelf);
		Assert.False(m.resultReplayBtn.activeSelf);
		Game.Run("wait 6");
		Assert.Equal((100 + d) + "M / 1000M", m.rateText_Result.text);
		Assert.True(m.resultReplayBtn.activeSelf && m.resultShareBtn.activeSelf);
	}

	[Fact]
	public void ARemainderLevelsUpAgain()
	{
		// 2600 plus the run's d pays 1000 for level 1 and 1500 for level 2, leaving 100 + d
		// against the 2000 that level 3 needs.
		MoveCamera m = Game.Flight(Trained, ("TOTAL_DISTANCE", 2600));
		Game.Run("wait 12.2");
		int d = m.totalDistance;
		Game.Run("wait 40");
		Assert.Equal(3, PlayerPrefs.GetInt("LEVEL"));
		Assert.Equal(100 + d, PlayerPrefs.GetInt("TOTAL_DISTANCE"));
		Assert.Equal("LV.3", m.levelText_Result.text);
		Assert.Equal((100 + d) + "M / 2000M", m.rateText_Result.text);
		Assert.Contains("UNLOCK! </color>NOON", Game.Main.notification.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(SingletonMonoBehaviour<ColorManager>.Instance.worldColorList[3].color, Camera.main.backgroundColor);
	}

	[Fact]
	public void AMeterThatEndsJustShortOfItsTargetStillLevelsUp()
	{
		MoveCamera m = Game.Flight(Trained);
		Game.Run("wait 10.1");
		// 1000 M for level 1, then 1505 M from 0 against 1500, whose last frame at 45 fps stops short of 1500.
		PlayerPrefs.SetInt("TOTAL_DISTANCE", 2505 - m.totalDistance);
		Game.Run("wait 2.1");
		// Stepping at 1/45 s matches the frame rate in the comment above. 2505 minus 1000 minus
		// 1500 leaves the meter at 5M of 2000M.
		Game.Until(() => m.rateText_Result.text == "5M / 2000M", 1 / 45f);
		Assert.Equal(3, PlayerPrefs.GetInt("LEVEL"));
	}

	[Fact]
	public void MaxLevelEndsTheMeter()
	{
		// From LEVEL 9 with 7990 saved, the run reaches level 10, shown as MAX. The saved total is
		// cleared to 0 and stays 0 after a reload and another run, with the meter hidden.
		MoveCamera m = Game.Flight(Trained, ("LEVEL", 9), ("TOTAL_DISTANCE", 7990));
		Game.Run("wait 12.2", "wait 20");
		Assert.Equal(10, PlayerPrefs.GetInt("LEVEL"));
		Assert.Equal("LV.MAX", m.levelText_Result.text);
		Assert.Equal("MAX / MAX", m.rateText_Result.text);
		Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_DISTANCE"));

		// The reload builds the scene anew, so MoveCamera is fetched again from its singleton.
		Game.Run("reload", "click DisplayStageSelect", "click StartGame", "wait 12.2", "wait 5.1");
		m = SingletonMonoBehaviour<MoveCamera>.Instance;
		Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_DISTANCE"));
		Assert.Equal("MAX/MAX", m.rateText_Result.text);
		Assert.False(m.levelUpMeterGroup.activeSelf);
	}

	[Fact]
	public void TheRewardVideoAddsTenPercent()
	{
		// 860 plus the run lands between 901 and 999, just under 1000. The video's +100M is 10% of
		// that 1000 target and carries the total to level 2, with total + 100 - 1000 left over.
		MoveCamera m = Game.Flight(Trained, ("TOTAL_DISTANCE", 860));
		Game.Run("wait 12.2", "wait 6");
		int total = PlayerPrefs.GetInt("TOTAL_DISTANCE");
		Assert.InRange(total, 901, 999);
		Assert.Equal("+100M", m.resultVideoRewardText.text);

		Game.Run("click AddRewardPoint");
		Assert.False(m.resultVideoBtn.activeSelf || m.resultReplayBtn.activeSelf);
		Game.Run("wait 20");
		Assert.Equal(2, PlayerPrefs.GetInt("LEVEL"));
		Assert.Equal(total + 100 - 1000, PlayerPrefs.GetInt("TOTAL_DISTANCE"));
	}

	[Fact]
	public void ShareHandsOnTheDistance()
	{
		MoveCamera m = Game.Flight(Trained);
		Game.Run("wait 12.2");
		string output = Game.Output("click ShareDistance");
		// The distance message shows URL-escaped in the text the click prints.
		Assert.Contains(Uri.EscapeDataString("I flew the winter sky " + m.totalDistance + " meters as a bird!"), output);
	}
}
