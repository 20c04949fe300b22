/*
 * Keeps the run's shared state next to MoveCamera. Awake reads the tutorial flag, and Start reads
 * the saved level, uses it as both the start and the current stage, then refreshes the stage text,
 * the performance objects and the upgrade badges. During play outside the tutorial, Update spawns
 * one bird ahead each time the rig's z crosses a new multiple of spawnInterval, taking instances
 * from Pool and parenting them under animalBox. Notifications run as coroutines on MoveCamera, and
 * the coroutine handle is stored there.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene-wide state beside MoveCamera: the player, the stage, the tutorial step, the animals
/// ahead, notifications and the colours of the world.
/// </summary>
public class MainScript : SingletonMonoBehaviour<MainScript>
{
	public GameObject player;
	public Material playerMat;

	[Header("ステージ")]
	[ReadOnly] public bool isTutorialMode;
	[ReadOnly] public int startStageNo;
	[ReadOnly] public int currentStageNo;
	[ReadOnly] public int tutorialNo;

	[Header("動物")]
	public GameObject allyBirdPrefab;
	public GameObject enemyBirdPrefab;
	public GameObject animalBox;
	//動物を出す間隔(m)と距離(m)
	public float spawnInterval = 50;
	public float spawnAhead = 300;
	int spawnCount;

	[Header("UI")]
	public Camera UICamera;
	public GameObject stageNameTextPrefab;
	public GameObject notification;
	public Font fontEN;
	public Font fontJP;

	[Header("デバッグ")]
	public bool isTimeless;
	public bool isDebugShield;
	[ReadOnly] public bool isLevelUp;

	void Awake()
	{
		// GetBool is true only for a stored 1, so with no TUTORIAL_FINISH key saved the tutorial
		// is on.
		isTutorialMode = !PlayerPrefsEx.GetBool("TUTORIAL_FINISH");
	}

	void Start()
	{
		MoveCamera moveCamera = SingletonMonoBehaviour<MoveCamera>.Instance;
		// With no LEVEL saved, the player starts at level and stage 1.
		moveCamera.playerLevel = PlayerPrefs.GetInt("LEVEL", 1);
		startStageNo = moveCamera.playerLevel;
		currentStageNo = moveCamera.playerLevel;
		moveCamera.UpdateStageSelectText();
		ChangePerformance();
		CheckStatusBtnColor();
	}

	void Update()
	{
		MoveCamera moveCamera = SingletonMonoBehaviour<MoveCamera>.Instance;
		if (moveCamera.state != MoveCamera.GameState.Play || isTutorialMode)
			return;

		//一定距離ごとに前方に動物を出す(3回に1回は敵)
		int count = (int)(moveCamera.transform.position.z / spawnInterval);
		if (count <= spawnCount)
			return;
		// spawnCount jumps to the latest count, so a jump across several intervals in one frame
		// still spawns one bird.
		spawnCount = count;
		// The integer Random.Range(0, 3) returns 0, 1 or 2, so one bird in three is an enemy.
		GameObject prefab = Random.Range(0, 3) == 0 ? enemyBirdPrefab : allyBirdPrefab;
		GameObject g = Pool.GetObjectPool(prefab).GetInstance();
		g.transform.SetParent(animalBox.transform);
		g.transform.position = new Vector3(Random.Range(-moveCamera.clampWidth, moveCamera.clampWidth), Random.Range(5, moveCamera.clampHeight - 1), moveCamera.transform.position.z + spawnAhead);
	}

	public void NotificationText(string text, AudioClip se, float time, bool isJP)
	{
		MoveCamera moveCamera = SingletonMonoBehaviour<MoveCamera>.Instance;
		// An earlier notification is stopped before its slide-back, so the new text takes over the
		// panel from wherever it stands.
		if (moveCamera.notificationCoroutine != null)
			moveCamera.StopCoroutine(moveCamera.notificationCoroutine);
		moveCamera.notificationCoroutine = moveCamera.StartCoroutine(Notification(text, se, time, isJP));
	}

	IEnumerator Notification(string text, AudioClip se, float time, bool isJP)
	{
		Text notificationText = notification.GetComponent<Text>();
		notificationText.text = text;
		notificationText.font = isJP ? fontJP : fontEN;
		if (se != null)
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(se);
		//画面上から出して、time秒後に戻す
		iTween.MoveTo(notification, iTween.Hash("y", 325, "easeType", iTween.EaseType.easeOutQuad, "time", 0.5f, "islocal", true));
		// WaitForSeconds counts scaled time, so with Time.timeScale at 0 the notification stays on
		// screen.
		yield return new WaitForSeconds(time);
		iTween.MoveTo(notification, iTween.Hash("y", 425, "easeType", iTween.EaseType.easeOutQuad, "time", 0.5f, "islocal", true));
	}

	/// <summary>The world takes the stage's colour.</summary>
	public void ChangeTime(int stageNo)
	{
		// stageNo indexes worldColorList directly, so it must lie in 0 to 10.
		Camera.main.backgroundColor = SingletonMonoBehaviour<ColorManager>.Instance.worldColorList[stageNo].color;
	}

	/// <summary>The smooth setting hides the costly effects.</summary>
	public void ChangePerformance()
	{
		// A saved PERFORMANCE of 1 hides PerfomranceUnit; unset or 0 shows it.
		SingletonMonoBehaviour<MoveCamera>.Instance.PerfomranceUnit.SetActive(!PlayerPrefsEx.GetBool("PERFORMANCE"));
	}

	/// <summary>The status buttons show a badge while the points pay for the next upgrade.</summary>
	public void CheckStatusBtnColor()
	{
		MoveCamera moveCamera = SingletonMonoBehaviour<MoveCamera>.Instance;
		LevelManager levelManager = SingletonMonoBehaviour<LevelManager>.Instance;
		int point = PlayerPrefs.GetInt("TOTAL_POINT");
		// With TOTAL_POINT 12, SPEED_LEVEL 1 (price 10) and TIME_LEVEL 2 (price 20), the badge
		// shows because 12 >= 10; missing level keys read as 0, whose price is 5.
		bool canUpgrade = point >= levelManager.PriceList(PlayerPrefs.GetInt("SPEED_LEVEL")) || point >= levelManager.PriceList(PlayerPrefs.GetInt("TIME_LEVEL"));
		moveCamera.stageSelectStatusBtnBadge.SetActive(canUpgrade);
		moveCamera.resultStatusBtnBadge.SetActive(canUpgrade);
	}
}
