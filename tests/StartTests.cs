/*
 * Starts a scene whose saved prefs mark the tutorial finished, goes through stage select into
 * play, and checks the stage name and the running distance label.
 */
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void TitleToStageSelectToFlight()
	{
		MoveCamera m = Game.New(("TUTORIAL_FINISH", 1));
		Game.Run("click DisplayStageSelect", "wait 1");
		Assert.True(m.stageSelect.activeSelf);
		Assert.Equal("DAWN", m.stageSelect.GetComponent<SwipeSelectStage>().textObj.GetComponent<Text>().text);

		Game.Run("click StartGame", "wait 2");
		int distance = m.totalDistance;
		Game.Run("wait 1");
		Assert.Equal(MoveCamera.GameState.Play, m.state);
		Assert.True(m.totalDistance > distance);
		Assert.Equal(m.totalDistance + "M", m.distanceText_Play.text);
	}
}
