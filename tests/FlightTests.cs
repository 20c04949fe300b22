/*
 * xUnit tests of the flight itself. Each test starts a run through Game.Flight with the tutorial
 * marked done plus any saved values it needs. It then drives the run with scripted commands
 * (press, move, release, wait) or with Game.Until on a condition, and reads MoveCamera's state,
 * energy, speed, texts and position. Allies and enemies are placed in front of the player with
 * Game.Ahead to force a meeting. Long runs set isTimeless and isDebugShield so they last until the
 * awaited distance.
 */
using System.Linq;
using UnityEngine;
using VacuumShaders.CurvedWorld;
using Xunit;

public class FlightTests
{
	/// <summary>
	/// Key and value pair given to every setup call in this class, setting TUTORIAL_FINISH to 1.
	/// </summary>
	static readonly (string, int) Trained = ("TUTORIAL_FINISH", 1);

	[Fact]
	public void StartGameBeginsTheFlight()
	{
		MoveCamera m = Game.Flight(Trained);
		Assert.Equal(MoveCamera.GameState.Play, m.state);
		Assert.Equal(m.maxEnergy, m.energy);
		Assert.Equal(m.topSpeed, m.speed);
		Assert.Equal("0", m.scoreText_Play.text);
		Assert.Equal(0, SingletonMonoBehaviour<AdManager>.Instance.videoAdnetworkNo);

		Game.Run("wait 1.1");
		Assert.True(m.letterBox == null);
		Assert.False(m.titlePanel.activeSelf);
		Assert.True(m.playPanel.activeSelf);
	}

	[Fact]
	public void DragSteersWithinTheGroundAndTheWidth()
	{
		MoveCamera m = Game.Flight(Trained);
		// The press lands on the screen centre of the 750 by 1334 screen, and the move goes to the
		// right edge and 600 pixels up. This gives powerX 0.5 and powerY about -0.45, so after 3 s
		// the player sits at the side limit clampWidth and low, near y 0.5.
		Game.Run("press 375 667", "move 750 67", "wait 3");
		Assert.Equal(0.5f, m.powerX);
		Assert.Equal(-0.45f, m.powerY, 2);
		Assert.Equal(m.clampWidth, m.transform.position.x);
		Assert.Equal(0.5f, m.transform.position.y, 1);
		// Close to the ground, the pitch is held well under the 41.5 degrees that the drag asks for.
		Assert.InRange(m.mainCamera.transform.eulerAngles.x, 0, 20);
		Assert.InRange(m.speed, 8, 9);
		Assert.InRange((Game.Main.player.transform.position - m.transform.position).magnitude, 0.5f, 1.5f);
		Animator animator = Game.Main.player.GetComponent<Animator>();
		Assert.Equal(m.powerX, animator.GetFloat("Turn"));
		Assert.Equal(m.speed, animator.GetFloat("Speed"), 1);

		// With the drag released, speed falls back from the 8 to 9 held while steering, and powerX
		// returns towards 0 within 2 s.
		Game.Run("release", "wait 2");
		Assert.InRange(m.speed, 4, 6.5f);
		Assert.InRange(m.powerX, 0, 0.1f);
	}

	[Fact]
	public void APressOnTheUIStartsNoDrag()
	{
		MoveCamera m = Game.Flight(Trained);
		// The press is marked as landing on a UI element, so the move after it must start no touch
		// and leave x at 0.
		Game.Run("ui 375 667", "move 750 667", "wait 1");
		Assert.False(m.isTouching);
		Assert.Equal(0, m.transform.position.x);
	}

	[Fact]
	public void MilestonesTheBestRecordAndAnotherStageAt1000m()
	{
		// The saved best of 700 lies between the 500 m and 1000 m notices, so the record message
		// shows between them and is gone again past 1100 m. With LEVEL 3, the stage picked at 1000
		// m must be 1 to 3 but not 3, and the sky takes that stage's colour.
		MoveCamera m = Game.Flight(Trained, ("LEVEL", 3), ("SPEED_LEVEL", 5), ("BEST_DISTANCE", 700));
		// Both flags are set for every Until run here, because those runs last far past the
		// roughly 10 s of energy seen in EnergyRunsOutIntoTimeOut.
		Game.Main.isTimeless = Game.Main.isDebugShield = true;
		UnityEngine.UI.Text notice = Game.Main.notification.GetComponent<UnityEngine.UI.Text>();
		Game.Run("press 375 667");
		Game.Until(() => m.totalDistance >= 500);
		Assert.Equal("500M", notice.text);
		Assert.Equal("500M", m.distanceText_Play.text);
		Game.Until(() => m.totalDistance > 700);
		Assert.Contains("BEST RECORD!", notice.text);
		Game.Until(() => m.totalDistance >= 1000);
		Assert.Equal("1000M", notice.text);
		Assert.NotEqual(3, Game.Main.currentStageNo);
		Assert.InRange(Game.Main.currentStageNo, 1, 3);
		Assert.Equal(SingletonMonoBehaviour<ColorManager>.Instance.worldColorList[Game.Main.currentStageNo].color, Camera.main.backgroundColor);
		Game.Until(() => m.totalDistance > 1100);
		Assert.DoesNotContain("BEST", notice.text);
	}

	[Fact]
	public void EnergyRunsOutIntoTimeOut()
	{
		MoveCamera m = Game.Flight(Trained);
		Game.Run("wait 5");
		// Energy starts at maxEnergy and after 5 s is 5 with the bar half full, so maxEnergy is 10
		// and energy drops by 1 per second. The timer text runs 0.1 ahead, showing 5.1.
		Assert.Equal(5, m.energy, 0);
		Assert.Equal((m.energy + 0.1f).ToString("N1"), m.timeText.text);
		Assert.Equal(0.5f, m.energyBar.fillAmount, 1);

		Game.Run("wait 5.1");
		Assert.Equal(MoveCamera.GameState.Chance, m.state);
		Assert.False(m.playPanel.activeSelf);
		Assert.Equal(0.1f, Time.timeScale);
		Game.Run("wait 2.1");
		Color emission = Game.Main.playerMat.GetColor("_EmissionColor");
		Assert.True(emission.r + emission.g + emission.b < 0.01f);
		// No best distance saved yet: no chance, the results.
		Assert.Equal(MoveCamera.GameState.Finish, m.state);
		Assert.False(m.chancePanel.activeSelf);
	}

	[Fact]
	public void AnAllyRefillsEnergyAndScores()
	{
		MoveCamera m = Game.Flight(Trained);
		Game.Run("wait 3");
		// An ally 4 ahead is met within a second: it is switched off, energy refills to within 1
		// of maxEnergy, and one point is scored.
		GameObject ally = Game.Ahead(Game.Main.allyBirdPrefab, 4);
		Game.Run("wait 1");
		Assert.False(ally.activeSelf);
		Assert.InRange(m.energy, m.maxEnergy - 1, m.maxEnergy);
		Assert.Equal(1, m.point);
		Assert.Equal("1", m.scoreText_Play.text);
	}

	[Fact]
	public void AnimalsSpawnAheadEvery50mOneInThreeAnEnemy()
	{
		MoveCamera m = Game.Flight(Trained, ("SPEED_LEVEL", 5));
		Game.Main.isTimeless = Game.Main.isDebugShield = true;
		Game.Run("press 375 667");
		float spawnedAt = 0;
		int allies = 0, enemies = 0;
		Transform box = Game.Main.animalBox.transform;
		// At each 50 m of z, the newest animal (the one farthest on) must sit 300 ahead, within
		// the width and between 5 and one under clampHeight. Over 30 spawns, 10 enemies are
		// expected at one in three, and the test accepts 2 to 18.
		for (int step = 1; step <= 30; step++)
		{
			Game.Until(() => m.transform.position.z >= step * 50);
			Transform newest = box.Cast<Transform>().OrderBy(t => t.position.z).Last();
			spawnedAt = m.transform.position.z;
			Assert.Equal(spawnedAt + 300, newest.position.z, 0);
			Assert.InRange(newest.position.x, -m.clampWidth, m.clampWidth);
			Assert.InRange(newest.position.y, 5, m.clampHeight - 1);
			if (newest.gameObject.name.StartsWith("Enemy"))
				enemies++;
			else
				allies++;
		}
		Assert.True(enemies >= 2 && enemies <= 18, enemies + " of 30");
		Assert.Equal(30, allies + enemies);
	}

	[Fact]
	public void AnEnemyOnTheLineCrashesIntoTheChancePanel()
	{
		// A saved best is what leads a crash or time-out into the chance panel; with none saved,
		// EnergyRunsOutIntoTimeOut goes straight to Finish.
		MoveCamera m = Game.Flight(Trained, ("BEST_DISTANCE", 100));
		Game.Run("wait 1");
		Game.Ahead(Game.Main.enemyBirdPrefab, 3);
		Game.Run("wait 0.5");
		Assert.Equal(MoveCamera.GameState.Chance, m.state);
		Assert.False(Game.Main.player.transform.FindChild("Body").GetComponent<SkinnedMeshRenderer>().enabled);
		// A second after the crash, z is lower than at the crash, so the player is pushed back.
		float z = m.transform.position.z;
		Game.Run("wait 1");
		Assert.True(m.transform.position.z < z);
		Assert.True(m.chancePanel.activeSelf);
		Assert.True(m.chanceReviveBtn.activeSelf);
	}

	[Fact]
	public void NoCrashWhileProtectedThenTheSecondCrashEndsTheRun()
	{
		MoveCamera m = Game.Flight(Trained, ("BEST_DISTANCE", 100));
		// The first time-out (10.1 s, then 2.1 s into the chance panel) is revived with 5 of
		// protection. After 1.6 s and 1 s the first enemy does no harm and is switched off. After
		// 4 s more (6.6 s in all) protection is over and the second enemy crashes, and this chance
		// offers Next without Revive.
		Game.Run("wait 10.1", "wait 2.1", "click Revive", "wait 1.6");
		Assert.Equal(MoveCamera.GameState.Play, m.state);
		GameObject enemy = Game.Ahead(Game.Main.enemyBirdPrefab, 3);
		Game.Run("wait 1");
		Assert.Equal(MoveCamera.GameState.Play, m.state);
		enemy.SetActive(false);

		Game.Run("wait 4");
		Game.Ahead(Game.Main.enemyBirdPrefab, 3);
		Game.Run("wait 1.5");
		Assert.Equal(MoveCamera.GameState.Chance, m.state);
		Game.Run("wait 2");
		Assert.False(m.chanceReviveBtn.activeSelf);
		Assert.True(m.chanceNextBtn.activeSelf);
	}

	[Fact]
	public void Past1000mTheWorldBendsWithTheNoise()
	{
		MoveCamera m = Game.Flight(Trained, ("SPEED_LEVEL", 5));
		Game.Main.isTimeless = Game.Main.isDebugShield = true;
		CurvedWorld_Controller curve = m.CurvedWorldController;
		Game.Run("press 375 667");
		// The bend is still 0 at 1000 m and leaves 0 by 1020 m. Once isSmoothPerling is set, it
		// must stay within 2.5 either way.
		Game.Until(() => m.totalDistance >= 1000);
		Assert.Equal(0, curve._V_CW_Bend_X);
		Game.Until(() => m.totalDistance > 1020);
		Assert.NotEqual(0, curve._V_CW_Bend_X);
		Game.Until(() => m.isSmoothPerling);
		Assert.InRange(curve._V_CW_Bend_X, -2.5f, 2.5f);
	}
}
