/*
 * Checks the title screen, stage select and tutorial flight; each test starts a fresh scene from
 * its own saved prefs and drives it with click, wait, press, move and release commands. The saved
 * LEVEL sets the stage the select opens on and where the next button locks. Sound and ad events
 * are read from captured console output. Tutorial tests run frames until a step number is reached,
 * then check the notice, energy, target and saved prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
	/// <summary>
	/// Tests that fly without this pref meet the tutorial instead.
	/// </summary>
	static readonly (string, int) Trained = ("TUTORIAL_FINISH", 1);
	/// <summary>
	/// Looked up on each call because a stage change replaces the label object.
	/// </summary>
	static Text StageName(MoveCamera m) => m.stageSelect.GetComponent<SwipeSelectStage>().textObj.GetComponent<Text>();

	[Fact]
	public void TheTitleShowsWithTheSavedUpgrades()
	{
		// These two saved upgrade levels are expected to give energy 14 and top speed 9.
		MoveCamera m = Game.New(("TIME_LEVEL", 2), ("SPEED_LEVEL", 1));
		Assert.True(m.titlePanel.activeSelf);
		GameObject[] hidden = { m.playPanel, m.chancePanel, m.pausePanel, m.resultPanel, m.flashPanel, m.settingPanel, m.statusPanel, m.tutorialPanel, m.timeText.gameObject };
		Assert.DoesNotContain(hidden, g => g.activeSelf);
		Assert.Equal(14, m.maxEnergy);
		Assert.Equal(14, m.energy);
		Assert.Equal(9, m.maxSpeed);
	}

	[Fact]
	public void StagesTurnBackAndNextBySwipeDownToStage1()
	{
		// With LEVEL 3 the select opens on stage 3, NOON, with next locked.
		MoveCamera m = Game.New(Trained, ("LEVEL", 3));
		Game.Run("click DisplayStageSelect", "wait 1");
		Assert.False(m.title.activeSelf);
		Assert.True(m.letterBox.activeSelf && m.stageSelect.activeSelf);
		Assert.False(SingletonMonoBehaviour<SystemManager>.Instance.blur.enabled);
		Assert.Equal("NOON", StageName(m).text);
		Assert.True(m.nextBtnLockImage.activeSelf);
		Assert.False(m.nextBtn.activeSelf);

		Text old = StageName(m);
		Game.Run("click SelectStage false", "wait 1");
		// Unity's == reports a destroyed object as null, so the old label is gone.
		Assert.True(old == null);
		Assert.Equal("MORNING", StageName(m).text);
		Assert.Equal(1, StageName(m).color.a);
		Assert.Equal(SingletonMonoBehaviour<ColorManager>.Instance.worldColorList[2].color, Camera.main.backgroundColor);
		Assert.True(m.nextBtn.activeSelf && m.backBtn.activeSelf);
		Assert.False(m.nextBtnLockImage.activeSelf);

		// From stage 2, two backs stop at stage 1, where the back button hides.
		Game.Run("click SelectStage false", "click SelectStage false");
		Assert.Equal(1, Game.Main.startStageNo);
		Assert.False(m.backBtn.activeSelf);
		// A leftward drag of 300 points advances one stage.
		Game.Run("press 600 600", "move 300 600", "release");
		Assert.Equal(2, Game.Main.currentStageNo);
	}

	[Theory]
	[InlineData(3, false, 3)]
	[InlineData(10, false, 10)]
	[InlineData(3, true, 4)]
	public void NextStopsAtTheLockAndAtTheLastStage(int level, bool debug, int stage)
	{
		MoveCamera m = Game.New(Trained, ("LEVEL", level));
		SingletonMonoBehaviour<DebugManager>.Instance.isDebug = debug;
		Game.Run("click DisplayStageSelect");
		// Only at level 3 does the lock show; at 10 the last stage stops next, and debug lets next
		// pass the lock.
		Assert.Equal(level == 3, m.nextBtnLockImage.activeSelf);
		string output = Game.Output("click SelectStage true", "wait 0.1");
		Assert.Equal(stage, Game.Main.startStageNo);
		Assert.Equal(stage == 3, output.Contains("SE_lock"));
	}

	[Fact]
	public void TheLockShakesFadesAndBringsTheInterstitialWithin10Taps()
	{
		MoveCamera m = Game.New(Trained, ("LEVEL", 3));
		Game.Run("click DisplayStageSelect", "click SelectStage true", "wait 0.1");
		// A negative tilt reads as 300 to 359 in eulerAngles.
		Assert.InRange(m.nextBtnLockImage.transform.eulerAngles.z, 300, 359);
		Assert.True(m.nextBtnLockImage.GetComponent<Image>().color.b < 0.9f);
		Game.Run("wait 1.6");
		Assert.Equal(Color.white, m.nextBtnLockImage.GetComponent<Image>().color);
		Assert.Equal(0, m.nextBtnLockImage.transform.eulerAngles.z, 1);

		// With the earlier tap, these nine make ten taps on the lock.
		string output = Game.Output(Enumerable.Repeat("click SelectStage true", 9).ToArray());
		Assert.Contains("ad: interstitial", output);
		Assert.Contains("SE_lockAd", output);
	}

	/// <summary>
	/// Run at 40 frames a second, the tutorial's end marks the device low spec.
	/// </summary>
	[Theory]
	[InlineData(1 / 60f, false)]
	[InlineData(1 / 40f, true)]
	public void TheTutorialTeachesToPlayThenHandsOver(float frameTime, bool lowSpec)
	{
		MoveCamera m = Game.Flight();
		Text notice = Game.Main.notification.GetComponent<Text>();
		Game.Run("wait 0.1");
		Assert.True(m.tutorialPanel.activeSelf);
		Assert.Equal("Drag to move", notice.text);
		Assert.Equal(new Vector3(0, 10, 300), m.tutorialTarget.transform.position);

		// Down to the target's height, then level.
		Game.Run("press 375 667", "move 375 567");
		Game.Until(() => m.transform.position.y < 10.3f, frameTime);
		Game.Run("move 375 667");
		Game.Until(() => m.transform.position.z > 200, frameTime);
		// By z 200 the energy bar has drained to about half.
		Assert.Equal(0.5f, m.energyBar.fillAmount, 1);
		Game.Until(() => Game.Main.tutorialNo == 3, frameTime);
		Assert.Contains("the shiny animals", notice.text);
		Game.Until(() => Game.Main.tutorialNo == 5, frameTime);
		Assert.Equal("Good!", notice.text);
		Assert.Equal(1, m.energyBar.fillAmount);
		// After "Good!" the target sits 200 m ahead of the rig.
		Assert.Equal(m.transform.position.z + 200, m.tutorialTarget.transform.position.z, 0);
		Game.Until(() => Game.Main.tutorialNo == 6, frameTime);
		Assert.Equal(Color.red, m.tutorialTargetCircle.GetComponent<Image>().color);
		Game.Until(() => Game.Main.tutorialNo == 8, frameTime);
		Assert.Equal("Ready...", notice.text);
		Assert.Equal(m.maxEnergy, m.energy);
		Assert.False(m.timeText.gameObject.activeSelf);

		Game.Until(() => Game.Main.tutorialNo == 9, frameTime);
		Assert.Equal("Start!", notice.text);
		Assert.True(m.timeText.gameObject.activeSelf);
		Assert.False(Game.Main.isTutorialMode);
		Assert.True(PlayerPrefsEx.GetBool("TUTORIAL_FINISH"));
		Assert.Equal(lowSpec, PlayerPrefsEx.GetBool("PERFORMANCE"));
		Assert.Equal(!lowSpec, m.PerfomranceUnit.activeSelf);
	}

	[Fact]
	public void MissingTheTargetRepeatsTheStep()
	{
		MoveCamera m = Game.Flight();
		// With no input the rig flies on past the target, then is put back to z 230 and step 3
		// repeats.
		Game.Until(() => m.transform.position.z > 290);
		Game.Until(() => m.transform.position.z < 240);
		Assert.Equal(230, m.transform.position.z, 0);
		Assert.Equal(3, Game.Main.tutorialNo);
		Assert.True(m.tutorialTargetCircle.activeSelf);
	}

	[Fact]
	public void ATutorialCrashSetsTheRigBack50m()
	{
		MoveCamera m = Game.Flight();
		Game.Run("wait 4");
		// A bird 3 m ahead, after four seconds of flight, forces a crash.
		Game.Ahead(Game.Main.enemyBirdPrefab, 3);
		float z = m.transform.position.z;
		Game.Run("wait 0.5");
		Assert.Equal(MoveCamera.GameState.Play, m.state);
		// The crash keeps play going but moves the rig back 40 to 50 m, at height 20.
		Assert.InRange(m.transform.position.z, z - 50, z - 40);
		Assert.Equal(20, m.transform.position.y, 0);
		Game.Run("wait 1.2");
		Assert.False(m.blackOutCanvasGroup.gameObject.activeSelf);
	}
}
