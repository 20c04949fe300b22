using UnityEngine;

/// <summary>
/// An ally bird. Reaching it refills the energy and scores a point; in the tutorial it passes the
/// "hit the shiny animals" step. Then it goes back to its pool.
/// </summary>
public class AllyAnimal : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		MainScript main = SingletonMonoBehaviour<MainScript>.Instance;
		if (other.gameObject != main.player)
			return;

		if (main.isTutorialMode)
		{
			if (main.tutorialNo == 3)
				main.tutorialNo = 4;
		}
		else
		{
			MoveCamera moveCamera = SingletonMonoBehaviour<MoveCamera>.Instance;
			SoundManager sound = SingletonMonoBehaviour<SoundManager>.Instance;
			moveCamera.energy = moveCamera.maxEnergy;
			moveCamera.point++;
			moveCamera.scoreText_Play.text = moveCamera.point + string.Empty;
			sound.PlaySE(sound.SE_get[Random.Range(0, sound.SE_get.Length)]);
		}
		gameObject.SetActive(false);
	}
}
