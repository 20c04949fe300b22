/*
 * Runs a flying game from the transform this component sits on, which acts as the camera rig. Each
 * frame Update turns a mouse or touch drag into steering values (powerX, powerY) and a forward
 * speed, then moves the rig. LateUpdate sets the camera pitch and places the player model just
 * ahead of the rig. In Play, distance is read from the rig's z position, energy drains as a
 * countdown, and the curved world is bent by Perlin noise. A linecast hit (Crash) or empty energy
 * (TimeOut) leads to a one-time revive offer and then FinishGame, whose result meter and LevelUp
 * coroutines start each other until no carried distance is left. Stage select, pause and the
 * tutorial also live here, and shared game data is read and written through the MainScript,
 * SoundManager, AdManager and LevelManager singletons.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;     // シーンマネージャを使用するため必須
using VacuumShaders.CurvedWorld;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Singleton component on the camera rig. Its position is the flight position, and its z value also
/// serves as the distance travelled in metres.
/// </summary>
public class MoveCamera : SingletonMonoBehaviour<MoveCamera>
{
	//共有変数
	[Header("状態"),ReadOnly] public GameState state = GameState.Ready;
	/// <summary>
	/// Compared with startStageNo to lock stage selection, and used as an index into
	/// LevelManager.levelUpDistance. In this class only LevelUp raises it, clamped to 1..maxLevel.
	/// </summary>
	[ReadOnly]public int playerLevel;
	/// <summary>
	/// Added to the saved TOTAL_POINT total when FinishGame runs.
	/// </summary>
	[ReadOnly]public int point;
	Animator animator;
	/// <summary>
	/// Random row offsets into Mathf.PerlinNoise, picked once in Start, so each run's world bend
	/// follows a different noise path.
	/// </summary>
	float noiseX;
	float noiseY;

	/// <summary>
	/// Target that speed eases down to while nothing is being pressed.
	/// </summary>
	public float minSpeed;
	/// <summary>
	/// Forward units per second used by Move. It is set to topSpeed at launch, to 8 on revive, and
	/// to 50 while boosting.
	/// </summary>
	[ReadOnly]public float speed;
	/// <summary>
	/// Integer part of the rig's z position, refreshed by UpdateUI during Play and used for
	/// milestones, bending, results and sharing.
	/// </summary>
	[ReadOnly]public int totalDistance;
	/// <summary>
	/// Seconds of flight left. UpdateEnergy lowers it by scaled delta time, and StartGame and
	/// Revive refill it to maxEnergy.
	/// </summary>
	[ReadOnly] public float energy;
	public Color fullEnergyColor;
	public Color emptyEnergyColor;
	/// <summary>
	/// Distance straight down from the player position to ground, taken from LateUpdate's second
	/// raycast. The next frame uses it to limit downward pitch.
	/// </summary>
	[ReadOnly] public float heightToGround;
	/// <summary>
	/// Horizontal drag as a fraction of screen width, clamped to -1..1. powerY does the same with
	/// screen height. Both feed Move, camera pitch and the animator.
	/// </summary>
	[Range(-1, 1)]
	public float powerX;
	[Range(-1, 1)]
	public float powerY;

	[Header("数値")]
	public float maxSpeed = 8;
	/// <summary>
	/// Launch speed set by StartGame. It then eases toward maxSpeed or minSpeed.
	/// </summary>
	public float topSpeed = 15;
	/// <summary>
	/// Next distance milestone in metres. UpdateUI raises it by 500 each time it is reached.
	/// </summary>
	int interval = 500;
	/// <summary>
	/// Full energy in seconds. Start replaces it with LevelManager.TimeList for the saved
	/// TIME_LEVEL.
	/// </summary>
	public float maxEnergy = 10;
	/// <summary>
	/// Remaining invulnerability seconds. CheckProtectTime counts it down and mirrors it into
	/// isProtect, and Revive sets it to 5.
	/// </summary>
	[ReadOnly]public float protectTime;
	/// <summary>
	/// Highest player level and highest selectable stage. Reaching it freezes the level meter and
	/// stops distance from accumulating.
	/// </summary>
	int maxLevel = 10;
	/// <summary>
	/// Number of taps on the locked next-stage button since the last interstitial shown from stage
	/// select.
	/// </summary>
	int lockAdCount;

	[Header("フラグ")]
	[ReadOnly]public bool isBoost;	//加速中か
	[ReadOnly]public bool isTouching;
	/// <summary>
	/// Turns true once the eased bend has caught up with the noise target. From then on PerlinCurve
	/// writes the noise values straight into the bend.
	/// </summary>
	[ReadOnly]public bool isSmoothPerling;
	[ReadOnly]public bool isProtect;

	/// <summary>
	/// Ceiling for both the player and the camera height, also used to limit upward pitch.
	/// clampWidth bounds the camera's x position.
	/// </summary>
	public float clampHeight;
	public float clampWidth;
	[Header("レイヤー")]
	public LayerMask groundLayer;
	public LayerMask playerLayer;
	/// <summary>
	/// Together with groundLayer and playerLayer, these layers are left out of the crash linecast.
	/// Anything on any other layer between the camera and the player counts as a hit.
	/// </summary>
	public LayerMask allyLayer;

	[Header("参照モデル")]
	public GameObject letterBox;
	/// <summary>
	/// LateUpdate pitches this camera, and its facing direction decides where the player model is
	/// placed.
	/// </summary>
	public GameObject mainCamera;
	/// <summary>
	/// Switched on by SetEnergyColor while energy is at or below half, and off above half.
	/// </summary>
	public GameObject subCamera;
	/// <summary>
	/// Alpha follows (0.5 - rate) * 2, rising from 0 at half energy to 1 at empty.
	/// </summary>
	public CanvasGroup blackOutCanvasGroup;

	[Header("カーブワールド")]
	public CurvedWorld_Controller CurvedWorldController;

	[Header("タイトル")]
	public GameObject titlePanel;
	public GameObject title;

	[Header("ステージセレクト")]
	public GameObject stageSelect;
	public Text levelText_stageSelect;
	public Text rateText_stageSelect;
	public GameObject[] animalImage;
	public GameObject nextBtn;
	public GameObject nextBtnLockImage;
	public GameObject backBtn;
	public GameObject stageSelectStatusBtnBadge;
	public GameObject flashPanel;

	[Header("チュートリアル")]
	public GameObject tutorialPanel;
	public GameObject tutorialImage01;
	public GameObject tutorialImageFinger;
	[ReadOnly] public GameObject tutorialTarget;
	public GameObject tutorialTargetCircle;

	[Header("コルーチン")]
	public Coroutine notificationCoroutine;
	Coroutine chanceTimerCoroutine;
	/// <summary>
	/// Stored as an IEnumerator rather than a Coroutine, because it is both started and stopped
	/// through StopCoroutine(IEnumerator).
	/// </summary>
	IEnumerator textFadeCoroutine;
	Coroutine animalFadeCoroutine;
	Coroutine flashCoroutine;
	public Coroutine chanceNextBtnCoroutine;

	[Header("設定画面")]
	public GameObject settingPanel;
	public GameObject settingBGMBtn;
	public GameObject settingSEBtn;
	public GameObject settingLanguageBtn_EN;
	public GameObject settingLanguageBtn_JP;
	//ローカライズが必要なオブジェクト
	public GameObject[] settingLocalizeObj;
	public GameObject settingPerformanceBtn_Smooth;
	public GameObject settingPerformanceBtn_Beautiful;
	public GameObject PerfomranceUnit;

	[Header("能力画面")]
	public GameObject statusPanel;
	public Text pointText_Status;
	public GameObject speedBtn;
	public Text speedUp_CurrentText;
	public Text speedUp_NextText;
	public Text speedUp_PriceText;
	public Text speedUp_GradeText;
	public GameObject timeBtn;
	public Text time_CurrentText;
	public Text time_NextText;
	public Text time_PriceText;
	public Text time_GradeText;

	public GameObject btnRemoveAds;
	public GameObject btnRestore;
	public Text removeAdsPriceText;

	[Header("プレイ画面")]
	public GameObject playPanel;
	public Text distanceText_Play;
	public Text scoreText_Play;
	public Image energyBar;
	public Text timeText;

	[Header("チャンス画面")]
	public GameObject chancePanel;
	public Image chanceTimerBase;
	public Image chanceTimerHands;
	/// <summary>
	/// Stays 0 until the player revives, after which it is 1. Crash and TimeOutBlackOut read it to
	/// decide between the revive offer and FinishRewardVideo.
	/// </summary>
	public int chanceCount = 0;
	public GameObject chanceReviveBtn;
	public GameObject chanceSubText_EN;
	public GameObject chanceSubText_JP;
	public GameObject chanceVideoImage;
	public GameObject chanceContinueImage;
	public GameObject chanceNextBtn;

	[Header("一時停止画面")]
	public GameObject pausePanel;
	public GameObject resumeBtn;
	public GameObject homeBtn_Pause;
	public Text countDownText;
	public Text distanceText_Pause;
	public Text bestDistanceText_Pause;

	[Header("結果画面")]
	public GameObject resultPanel;
	public GameObject resultInfoGroup;
	public Text distanceText_Result;
	public Text bestDistanceText_Result;
	public Text scoreText_Result;
	public Text levelText_Result;
	public Text rateText_Result;
	public Image rateMeter_Result;
	public GameObject[] animalImage_Result;
	public GameObject levelUpMeterGroup;
	public GameObject resultDistanceGroup;
	public GameObject resultScoreGroup;
	public GameObject resultReplayBtn;
	public GameObject resultShareBtn;
	public GameObject resultStatusBtn;
	public GameObject resultStatusBtnBadge;

	public GameObject resultVideoBtn;
	public Text resultVideoRewardText;

	public GameObject topBar_Result;

	/// <summary>
	/// Set to true the first time the run passes the saved best, so the best-record notice appears
	/// only once.
	/// </summary>
	bool isBestDistance;

	[Header("位置情報")]
	[ReadOnly]public Vector3 touchDownPos;
	[ReadOnly]public Vector3 swipeDist;

	[Header("端末情報")]
	[ReadOnly] public Vector2 displayResolution;
	/// <summary>
	/// Set during tutorial step 1 and cleared the first frame the smoothed frame rate exceeds 50.
	/// If it is still set when the tutorial ends, performance mode is switched on.
	/// </summary>
	bool isLowSpec = false;

	/// <summary>
	/// Exponentially smoothed unscaled frame time, used only by the tutorial's frame-rate check.
	/// </summary>
	float deltaTime = 0.0f;
	float FPS = 0;

	[Header("設定数値")]
	public float multipleSpeed = 1;

	/// <summary>
	/// Runs once before play. It loads the upgrade values, refills energy, resets the visuals and
	/// leaves only the title panel visible.
	/// </summary>
	void Start()
	{
		animator = SingletonMonoBehaviour<MainScript>.Instance.player.GetComponent<Animator>();
		state = GameState.Ready;
		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install looks up level 0 for
		// both time and speed.
		maxEnergy = SingletonMonoBehaviour<LevelManager>.Instance.TimeList(PlayerPrefs.GetInt("TIME_LEVEL"));
		energy = maxEnergy;
		maxSpeed = SingletonMonoBehaviour<LevelManager>.Instance.SpeedList(PlayerPrefs.GetInt("SPEED_LEVEL"));
        // Rate 1 turns the sub camera off and colours the energy bar with fullEnergyColor.
        SetEnergyColor(1);
		// Overrides the emission that SetEnergyColor(1) just set, so the bird starts white while
		// the bar keeps the full colour.
		SingletonMonoBehaviour<MainScript>.Instance.playerMat.SetColor("_EmissionColor", Color.white);
		displayResolution = new Vector2(Screen.width, Screen.height);
		noiseX = UnityEngine.Random.Range(0,100f);
		noiseY = UnityEngine.Random.Range(0,100f);

		titlePanel.SetActive(true);
		tutorialPanel.SetActive(false);
		playPanel.SetActive(false);
		chancePanel.SetActive(false);
		pausePanel.SetActive(false);
		resultPanel.SetActive(false);
		flashPanel.SetActive(false);
		settingPanel.SetActive(false);
		statusPanel.SetActive(false);

		// Resets the first milestone to 500 m.
		interval = 500;

		// The countdown text stays hidden through the tutorial. Tutorial step 8 shows it again.
		if (SingletonMonoBehaviour<MainScript>.Instance.isTutorialMode)
		{
			timeText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The input and speed code runs in every state. Only the switch at the end limits gameplay to
	/// Play.
	/// </summary>
	void Update()
	{
		// Runs before input so distance and milestones reflect the position left by last frame's
		// Move.
		UpdateUI();

		//タッチ操作
		if (Input.GetMouseButtonDown(0))
		{
			// A press that lands on UI returns from all of Update, so that frame also skips speed
			// easing, steering and Move.
			if (SystemManager.IsHitUI())
			{
				return;
			}
			// Subtracting the leftover swipeDist keeps steering continuous. Example: with
			// swipeDist.x at 100 and a press at x 500, touchDownPos.x becomes 400, so the drag
			// starts at 100 instead of snapping to 0.
			touchDownPos = Input.mousePosition -swipeDist;
			isTouching=true;
		}
		if (Input.GetMouseButtonUp(0))
		{
			isTouching=false;
		}

		if (isTouching)
		{
			// Lerp with Time.deltaTime closes a fraction of the gap each frame. At 60 fps speed
			// moves about 1/60 of the way to maxSpeed per frame.
			speed = Mathf.Lerp(speed, maxSpeed, Time.deltaTime);
			swipeDist = Input.mousePosition-touchDownPos;
		}
		else
		{
			speed = Mathf.Lerp(speed, minSpeed, Time.deltaTime);
			// After release, horizontal steering returns to centre twice as fast as vertical.
			swipeDist.x = Mathf.Lerp(swipeDist.x, 0, Time.deltaTime*2);
			swipeDist.y =Mathf.Lerp(swipeDist.y, 0, Time.deltaTime);
		}

		if(isBoost){
			//加速中は移動速度固定
			speed = 50;
		}

		// Example: a 270-pixel drag to the right on a 1080-pixel-wide screen gives powerX 0.25.
		// Drags longer than the screen clamp to ±1.
		powerX = Mathf.Clamp(swipeDist.x/Screen.width, -1, 1);
		powerY = Mathf.Clamp(swipeDist.y/Screen.height, -1, 1);

		// Ready, Pause, Chance and Finish do nothing here. Steering values are still updated in
		// those states but are not applied.
		switch (state)
		{
			case GameState.Ready:
				//ダイアログ操作中
				break;

			case GameState.Play:
				// Tutorial mode runs its scripted steps before moving and skips both the world
				// bend and the energy drain. The tutorial sets the energy display itself.
				if (SingletonMonoBehaviour<MainScript>.Instance.isTutorialMode)
					Tutorial();
                Move();
				CheckRaycastHit();
				if (!SingletonMonoBehaviour<MainScript>.Instance.isTutorialMode)
				{
					PerlinCurve();
					UpdateEnergy();
				}
				CheckProtectTime();
				break;
		}
	}

	/// <summary>
	/// While protectTime is positive, isProtect is set and protectTime is lowered by scaled delta
	/// time. On the first frame it is at or below zero, the flag clears. Crash reads isProtect to
	/// ignore hits.
	/// </summary>
	void CheckProtectTime()
	{
		if (protectTime > 0)
		{
			if (!isProtect)
				isProtect = true;
			protectTime -= Time.deltaTime;
		}
		else
		{
			if (isProtect)
				isProtect = false;
		}
	}

	/// <summary>
	/// Zeroing the rig's rotation every frame keeps Transform.Translate in Move aligned with world
	/// axes.
	/// </summary>
	void LateUpdate()
	{
		transform.eulerAngles = Vector3.zero;
        switch (state)
        {
            case GameState.Ready:
                //ダイアログ操作中
                break;

            case GameState.Play:
				//飛行機カメラの位置を決める
				Vector3 CamOffset = new Vector3(0, -0.1f, 1);
				Vector3 playerPos = transform.position + mainCamera.transform.TransformDirection(CamOffset);

				//メインカメラの位置を決める
                Vector3 cameraPos = transform.position;
                // Only the camera's x position is bounded. The player position is not clamped
                // sideways.
                cameraPos.x = Mathf.Clamp(cameraPos.x, -clampWidth, clampWidth);

				//地面判定用レイの位置を決める
				Vector3 v = playerPos;
				// The ground probe starts at height 50 above the player's x and z and casts 100
				// units down, so it finds ground between heights 50 and -50.
				v.y = 50;

				//飛行機カメラの向きを決める
				Vector3 angle = mainCamera.transform.eulerAngles;
				// Neutral input gives a pitch of 10 degrees. powerY 1 gives -60 (nose up) and
				// powerY -1 gives 80 (nose down).
				angle.x = -(powerY * 70) + 10;
				// Near the ceiling the upward limit shrinks, and near the ground the downward
				// limit shrinks. Example: 2 units below clampHeight and 1 unit above ground clamps
				// the pitch to -20..20.
				float minRange = -(clampHeight - transform.position.y) * 10;
				float maxRange = heightToGround * 10 + 10;
				angle.x = Mathf.Clamp(angle.x, minRange, maxRange);
				mainCamera.transform.rotation = Quaternion.Slerp(mainCamera.transform.rotation, Quaternion.Euler(angle), Time.deltaTime*2);

				//地面判定
				RaycastHit hit;
                // If ground is found, the player is kept between it and clampHeight, and the
                // camera between 0.5 above it and clampHeight - 1. With no ground hit, no height
                // limit is applied this frame.
                if (Physics.Raycast(v, Vector3.down, out hit, 100, groundLayer))
                {
					//飛行機カメラを地面より上にする
                    playerPos.y = Mathf.Clamp(playerPos.y, hit.point.y, clampHeight);
					//メインカメラを地面より上にする
					cameraPos.y = Mathf.Clamp(cameraPos.y, hit.point.y + 0.5f, clampHeight-1);
                }

                //カメラの反映
				SingletonMonoBehaviour<MainScript>.Instance.player.transform.position = Vector3.Lerp(SingletonMonoBehaviour<MainScript>.Instance.player.transform.position, playerPos, Time.deltaTime * 5);
				// The camera is written directly, while the line above moves the player toward its
				// target at 5 × delta time, so the bird trails behind camera motion.
				transform.position = cameraPos;

				//地面との距離判定
                if (Physics.Raycast(playerPos, Vector3.down, out hit, 100, groundLayer))
                {
                    // Measured from the clamped player position. If nothing is hit, the previous
                    // value is kept.
                    heightToGround = hit.distance;
                }
                break;
        }
    }

    /// <summary>
    /// Animator parameters are fed only while the player object is active and in Play.
    /// </summary>
    void FixedUpdate()
	{
		// FinishGame deactivates the player, so this check stops animator writes on the result
		// screen.
		if(animator.gameObject.activeSelf)
			if (state == GameState.Play)
			{
				animator.SetFloat("Turn", powerX);
				animator.SetFloat("UpDown", powerY);
				animator.SetFloat("Speed", speed);
			}
	}

	/// <summary>
	/// Losing focus during Play enters Pause. Returning to the app leaves the game paused until
	/// Pause(false) runs.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			//アプリが非アクティブになったときの処理
			if (state == GameState.Play)
				Pause(true);
			Debug.Log("applicationWillResignActive or onPause");
		}
		else
		{
			//アプリがアクティブに戻ったときの処理
			Debug.Log("applicationDidBecomeActive or onResume");
		}
	}

    /// <summary>
    /// Only the z step is scaled by delta time. The x and y steps are applied per frame.
    /// </summary>
    void Move()
	{
		// Because x and y are not scaled by delta time, a timeScale of 0 would not stop steering.
		// This guard freezes the rig while paused.
		if (Time.timeScale == 0)
			return;

		float xChange = 0;
		float zChange = 0;
		float yChange = 0;
		xChange = powerX * multipleSpeed;
		zChange = Time.deltaTime * speed * multipleSpeed;
		// Example: powerY 0.3 with multipleSpeed 1 lifts the rig 0.1 units per frame.
		yChange = (powerY/3) * multipleSpeed;

		transform.Translate(xChange, yChange, zChange);
	}

    /// <summary>
    /// Only Play updates the distance text, milestone notices and the best-record check.
    /// </summary>
    void UpdateUI()
	{
		//Playステート更新
		if (state == GameState.Play)
		{
			totalDistance = (int)transform.position.z;
			distanceText_Play.text = totalDistance + "M";

			// The check passes at 500, 1000, 1500 m and so on. Only one milestone advances per
			// frame, so a large jump catches up over following frames.
			if (totalDistance >= interval)
			{
				//大気圏
				if (!SingletonMonoBehaviour<MainScript>.Instance.isTutorialMode)
				{
					// In tutorial mode milestones pass silently, but interval still advances.
					SingletonMonoBehaviour<MainScript>.Instance.NotificationText((interval) + "M", SingletonMonoBehaviour<SoundManager>.Instance.SE_countDown[1], 3,false);

					//ExSpace
					if (interval>500 && interval % 1000 == 0)
					{
						SingletonMonoBehaviour<SoundManager>.Instance.PlayStopSE(SingletonMonoBehaviour<SoundManager>.Instance.SE_Bell,true);
						if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo != 0)
						{
							int random = 1;
							// Re-rolls until the pick differs from the current stage. Example:
							// startStageNo 3 with current stage 2 picks 1 or 3. When startStageNo
							// is 1 the only choice is 1, so the condition ends the loop at once.
							do
							{
								random = UnityEngine.Random.Range(1, SingletonMonoBehaviour<MainScript>.Instance.startStageNo + 1);
							}
							while (random == SingletonMonoBehaviour<MainScript>.Instance.currentStageNo && SingletonMonoBehaviour<MainScript>.Instance.startStageNo != 1);
							SingletonMonoBehaviour<MainScript>.Instance.currentStageNo = random;
							SingletonMonoBehaviour<MainScript>.Instance.ChangeTime(SingletonMonoBehaviour<MainScript>.Instance.currentStageNo);
						}
					}
				}

				interval += 500;
			}

			// Needs a saved best, so the very first run never shows the best-record notice.
			if(PlayerPrefs.HasKey("BEST_DISTANCE") && totalDistance>PlayerPrefs.GetInt("BEST_DISTANCE") && !isBestDistance){
				isBestDistance=true;
				SingletonMonoBehaviour<MainScript>.Instance.NotificationText("<color=#EEC775>BEST RECORD!</color>", SingletonMonoBehaviour<SoundManager>.Instance.SE_LevelUp, 5, false);
			}
		}
	}

	/// <summary>
	/// Skipped entirely when MainScript.isTimeless is set.
	/// </summary>
	void UpdateEnergy(){
		if (SingletonMonoBehaviour<MainScript>.Instance.isTimeless)
			return;

		// TimeOut sets state to Chance, so this guard keeps TimeOut from firing again on later
		// frames.
		if (state != GameState.Play)
			return;

		//エネルギー減少処理
		energy -= Time.deltaTime;
		// The 0.1 offset keeps the display from reading zero too early. Example: energy 0.04 shows
		// "0.1".
		timeText.text = (energy + 0.1f).ToString("N1");

		//エネルギー色調整
		float rate = energy / maxEnergy;

		// Rate drops to 0 or below once energy runs out. Above 0 it only recolours.
		if (rate <= 0)
		{
			//タイムオーバー処理
			TimeOut();
		}
		else
		{
			SetEnergyColor(rate);
		}
	}

	/// <summary>
	/// Input is clamped to 0..1 first, so callers may pass out-of-range values (tutorial steps do).
	/// </summary>
	public void SetEnergyColor(float _rate){
        _rate = Mathf.Clamp(_rate, 0, 1);
		blackOutCanvasGroup.alpha = (0.5f - _rate) * 2;
		energyBar.fillAmount = _rate;

		Color _playerColor = new Color();

		// White sits exactly at half energy. Example: rate 0.75 blends halfway from white to
		// fullEnergyColor, and rate 0.25 blends halfway from emptyEnergyColor to white.
		if (_rate >0.5f)
		{
			if (subCamera.activeSelf)
			{
				subCamera.SetActive(false);
			}
			_playerColor = Color.Lerp(Color.white, fullEnergyColor, (_rate - 0.5f)*2);
		}
		else
		{
			if (!subCamera.activeSelf)
			{
				subCamera.SetActive(true);
			}
			_playerColor = Color.Lerp(emptyEnergyColor, Color.white, _rate * 2);
		}

		SingletonMonoBehaviour<MainScript>.Instance.playerMat.SetColor("_EmissionColor", _playerColor);
		energyBar.color = _playerColor;
	}

	//Linecastで敵を検知
	public void CheckRaycastHit(){
		RaycastHit hit;
		// The line runs from the camera rig to the player model, so any object crossing the gap
		// between them counts. The inverted mask ignores ground, player and ally layers.
		if (Physics.Linecast(transform.position, SingletonMonoBehaviour<MainScript>.Instance.player.transform.position, out hit,~(groundLayer|playerLayer|allyLayer)))
		{
			Debug.Log(hit.collider.gameObject.name + "にヒット（raycast）");
			Crash();
		}
	}

	/// <summary>
	/// Does nothing for the first 1000 m. After that the noise input advances one unit per 1000 m,
	/// so the bend changes slowly.
	/// </summary>
	public void PerlinCurve(){
		if (totalDistance <= 1000)
		{
			return;
		}

		// PerlinNoise is centred on 0 and scaled by 5, giving bends of roughly -2.5..2.5 on each
		// axis.
		float x = (Mathf.PerlinNoise(noiseX, totalDistance / 1000f) - 0.5f) * 5;
		float y = (Mathf.PerlinNoise(noiseY, totalDistance / 1000f) - 0.5f) * 5;
		// When the horizontal bend is positive, the vertical bend is limited to ±0.25.
		if (x > 0)
			y = Mathf.Clamp(y, -0.25f, 0.25f);
		
		// Eases toward the noise at delta time / 5 until both axes are within 0.1. After that,
		// bend values are assigned directly each frame.
		if (!isSmoothPerling)
		{
			//カーブ婉曲処理
			CurvedWorldController._V_CW_Bend_X = Mathf.Lerp(CurvedWorldController._V_CW_Bend_X, x, Time.deltaTime / 5.0f);
			CurvedWorldController._V_CW_Bend_Y = Mathf.Lerp(CurvedWorldController._V_CW_Bend_Y, y, Time.deltaTime / 5.0f);

			//揺れなしに近づいたらフラグを立てる
			bool xFlag = Mathf.Abs(x - CurvedWorldController._V_CW_Bend_X) < 0.1f;
			bool yFlag = Mathf.Abs(y - CurvedWorldController._V_CW_Bend_Y) < 0.1f;
			if (xFlag && yFlag)
			{
				isSmoothPerling = true;
			}
		}
		else
		{
			CurvedWorldController._V_CW_Bend_X = x;
			CurvedWorldController._V_CW_Bend_Y = y;
		}

	}

	/// <summary>
	/// MainScript.tutorialNo holds the step. Steps 0 and 4 run for a single frame to set up. The
	/// other steps wait for the rig's z position to pass a threshold before advancing.
	/// </summary>
	void Tutorial(){
		float t;
		switch (SingletonMonoBehaviour<MainScript>.Instance.tutorialNo)
		{
			case 0://TapOn!
				SingletonMonoBehaviour<MainScript>.Instance.tutorialNo = 1;
				StartCoroutine(SystemManager.FadeCanvasGrounp(tutorialPanel.GetComponent<CanvasGroup>(), 0, 1, true));
				// Loops the finger image left and right in local space as a drag hint.
				iTween.MoveBy(tutorialImageFinger, iTween.Hash("x", -1, "easeType", iTween.EaseType.easeInOutQuad, "loopType", iTween.LoopType.pingPong, "Time", 1.5, "islocal", true));
				tutorialImage01.SetActive(true);
				// An ally taken from the pool is placed 300 ahead at height 10 as the target for
				// the recovery step.
				Pool objectPool = Pool.GetObjectPool(SingletonMonoBehaviour<MainScript>.Instance.allyBirdPrefab);
				GameObject g = objectPool.GetInstance();
				g.transform.SetParent(SingletonMonoBehaviour<MainScript>.Instance.animalBox.transform);
				g.transform.position = new Vector3(0, 10, transform.position.z + 300);
				tutorialTarget = g;
				SingletonMonoBehaviour<MainScript>.Instance.NotificationText(SingletonMonoBehaviour<SystemManager>.Instance.StringLocalizeText("Drag to move", "ドラッグで移動"), null, 5,PlayerPrefs.GetString("LANGUAGE")=="JP");
				break;

			case 1://画面をドラッグで移動 100m地点まで移動
				// Set on every step-1 frame, so the frame-rate check below can clear it only once
				// step 1 is over.
				isLowSpec = true;
				if (transform.position.z > 100)
				{
					SingletonMonoBehaviour<MainScript>.Instance.tutorialNo = 2;
					StartCoroutine(SystemManager.FadeCanvasGrounp(tutorialImage01.GetComponent<CanvasGroup>(), 0, 1, false));
				}
				break;

			case 2://体力ゲージを表示
				// Drains the energy display from full at z 100 to empty at z 300. Example: z 200
				// gives t 0.5 and a half bar.
				t = (transform.position.z -100) / 200;
				SetEnergyColor(1 - t);

				if (transform.position.z > 200)
				{
					SingletonMonoBehaviour<MainScript>.Instance.tutorialNo = 3;
					blackOutCanvasGroup.gameObject.SetActive(true);
					StartCoroutine(SystemManager.FadeCanvasGrounp(tutorialTargetCircle.GetComponent<CanvasGroup>(), 0, 1, true));
					SingletonMonoBehaviour<MainScript>.Instance.NotificationText(SingletonMonoBehaviour<SystemManager>.Instance.StringLocalizeText("<color=#FFDE6A>Hit</color> the shiny animals", "体力を回復"), null, 5, PlayerPrefs.GetString("LANGUAGE") == "JP");
				}
				break;

			case 3://光る動物に衝突で回復
				t = (transform.position.z -100) / 200;
				SetEnergyColor(1 - t);

				// Converts the target from world to screen space, then into the UI camera's world
				// space, so the highlight circle sits over the animal.
				Vector3 viewPos = Camera.main.WorldToScreenPoint(tutorialTarget.transform.position);
				Vector3 screenPos = SingletonMonoBehaviour<MainScript>.Instance.UICamera.ScreenToWorldPoint(viewPos);
				screenPos.z = 10;
				tutorialTargetCircle.transform.position = screenPos;
				// Past z 280 the circle hides. Past z 300 the rig jumps back to z 230 and the hint
				// is shown again, so this step repeats until tutorialNo changes.
				if (transform.position.z > 280 && tutorialTargetCircle.activeSelf)
					tutorialTargetCircle.SetActive(false);
				else if (transform.position.z > 300)
				{
					transform.position = new Vector3(0, 20, 230);
					blackOutCanvasGroup.gameObject.SetActive(true);
					SingletonMonoBehaviour<MainScript>.Instance.NotificationText(SingletonMonoBehaviour<SystemManager>.Instance.StringLocalizeText("<color=#FFDE6A>Hit</color> the shiny animals", "体力を回復"), null, 5, PlayerPrefs.GetString("LANGUAGE") == "JP");
					tutorialTargetCircle.SetActive(true);
				}
				break;

			case 4://成功！body表示　退避場所のメッセージ
				// Restores a full display, then spawns an enemy 200 ahead as the dodge target.
				SetEnergyColor(1);
				SingletonMonoBehaviour<MainScript>.Instance.NotificationText("Good!", null, 5,false);
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_get[0]);
				SingletonMonoBehaviour<MainScript>.Instance.tutorialNo = 5;
                objectPool = Pool.GetObjectPool(SingletonMonoBehaviour<MainScript>.Instance.enemyBirdPrefab);
				g = objectPool.GetInstance();
				g.transform.SetParent(SingletonMonoBehaviour<MainScript>.Instance.animalBox.transform);
                g.transform.position = new Vector3(0, 10, transform.position.z + 200);
				tutorialTarget = g;
				break;

			case 5://緊急回避
				if (transform.position.z > 400)
				{
					SingletonMonoBehaviour<MainScript>.Instance.tutorialNo = 6;
					// The circle reused from the recovery step turns red to mark the animal to
					// avoid.
					tutorialTargetCircle.GetComponent<Image>().color = Color.red;
					StartCoroutine(SystemManager.FadeCanvasGrounp(tutorialTargetCircle.GetComponent<CanvasGroup>(), 0, 1, true));
					SingletonMonoBehaviour<MainScript>.Instance.NotificationText(SingletonMonoBehaviour<SystemManager>.Instance.StringLocalizeText("<color=#FF5656>Avoid</color> the shadow animals", "追突注意！"), null, 5, PlayerPrefs.GetString("LANGUAGE") == "JP");
				}
				break;

			case 6://赤い丸の敵を回避
				viewPos = Camera.main.WorldToScreenPoint(tutorialTarget.transform.position);
				screenPos = SingletonMonoBehaviour<MainScript>.Instance.UICamera.ScreenToWorldPoint(viewPos);
				screenPos.z = 10;
				tutorialTargetCircle.transform.position = screenPos;
				// Reaching z 500 counts as a successful dodge.
				if (transform.position.z > 450 && tutorialTargetCircle.activeSelf)
					tutorialTargetCircle.SetActive(false);
				else if (transform.position.z > 500)
				{
					SingletonMonoBehaviour<MainScript>.Instance.NotificationText("Good!", null, 5, false);
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_get[0]);
					SingletonMonoBehaviour<MainScript>.Instance.tutorialNo = 7;
				}
				break;

			case 7:
				if (transform.position.z > 550)
				{
					SingletonMonoBehaviour<MainScript>.Instance.NotificationText("Ready...", null, 5, false);
					SingletonMonoBehaviour<MainScript>.Instance.tutorialNo = 8;
				}
				break;

			case 8:
				if (transform.position.z > 600)
				{
					SingletonMonoBehaviour<MainScript>.Instance.NotificationText("Start!", null, 5, false);
					timeText.gameObject.SetActive(true);
					SingletonMonoBehaviour<MainScript>.Instance.tutorialNo = 9;
					// Clearing isTutorialMode hands control to the normal Play path, with energy
					// drain, bending and crashes, from the next frame.
					SingletonMonoBehaviour<MainScript>.Instance.isTutorialMode=false;
                    PlayerPrefsEx.SetBool("TUTORIAL_FINISH", true);
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_Bell);

					if(isLowSpec){
						// Performance mode is stored and applied only if no frame after step 1
						// ever passed 50 fps.
						PlayerPrefsEx.SetBool("PERFORMANCE", true);
						SingletonMonoBehaviour<MainScript>.Instance.ChangePerformance();
					}
				}
				break;
		}

		if(isLowSpec){
			// Moves 10% toward the current unscaled frame time each frame. An FPS above 50 means
			// the smoothed frame time is under 20 ms.
			deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
			FPS = 1.0f / deltaTime;
			if(FPS>50)
				isLowSpec=false;
		}
	}

	/// <summary>
	/// Moves the stage preview by one. Moving forward is blocked at maxLevel and beyond playerLevel
	/// unless debug mode is on. Moving back stops at stage 1.
	/// </summary>
	public void SelectStage(bool _next){
		if (_next)
		{
			if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo >= maxLevel && !SingletonMonoBehaviour<DebugManager>.Instance.isDebug)
			{
				return;
			}
			else if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo >= playerLevel && !SingletonMonoBehaviour<DebugManager>.Instance.isDebug)
			{
				// A locked press shakes the lock icon and fades its colour back to white.
				lockAdCount++;
				iTweenExtention.SerialPlay(nextBtnLockImage,
					new iTweenAction(iTween.RotateTo), iTween.Hash("z", -40, "time", 0.2f, "easeType", iTween.EaseType.easeOutQuad),
					new iTweenAction(iTween.RotateTo), iTween.Hash("z", 30, "time", 0.6f, "easeType", iTween.EaseType.easeInOutQuad),
					new iTweenAction(iTween.RotateTo), iTween.Hash("z", -5, "time", 0.6f, "easeType", iTween.EaseType.easeInOutQuad),
					new iTweenAction(iTween.RotateTo), iTween.Hash("z", 0, "time", 0.2f, "easeType", iTween.EaseType.easeInQuad)
				);
				// iTween calls SetLockImageColor by name on this object with values from 0 to 1
				// over one second.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "onupdate", "SetLockImageColor"));
                // A new threshold of 5..9 is rolled on every press. Example: the 6th locked tap
                // shows an interstitial only if the roll is 5, and then the count resets.
                if (lockAdCount > UnityEngine.Random.Range(5, 10))
                {
                    //序盤は動画を視聴させる
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_lockAd);
                    lockAdCount = 0;
                    SingletonMonoBehaviour<AdManager>.Instance.ShowInters();
                }
                else
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_lock);
                }
				return;
			}
		}
		else
		{
			//次を見るのストップ
			iTween.Stop(nextBtnLockImage,"rotate");
			nextBtnLockImage.transform.eulerAngles = Vector3.zero;
			if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo <= 1)
				return;
		}

		// The old label fades and slides a quarter screen width toward the side opposite the move,
		// then is destroyed after 0.5 s. The new label is created in UpdateStageSelectText.
		GameObject previousText = stageSelect.GetComponent<SwipeSelectStage>().textObj;
		stageSelect.GetComponent<SwipeSelectStage>().textObj = null;
		previousText.GetComponent<Text>().color = Color.white;
		StartCoroutine(SystemManager.FadeText(previousText.GetComponent<Text>(), 0, 0.3f, false));
		iTween.MoveTo(previousText, iTween.Hash("x", _next ? -Screen.width / 4 : Screen.width / 4, "easeType", iTween.EaseType.linear, "Time", 0.4, "islocal", true));
		previousText.transform.SetAsFirstSibling();
		Destroy(previousText, 0.5f);

		SingletonMonoBehaviour<MainScript>.Instance.startStageNo += _next ? 1 : -1;
		// The range 1..worldColorList.Length - 1 keeps index 0 of the colour list out of stage
		// selection.
		SingletonMonoBehaviour<MainScript>.Instance.startStageNo = Mathf.Clamp(SingletonMonoBehaviour<MainScript>.Instance.startStageNo, 1, SingletonMonoBehaviour<ColorManager>.Instance.worldColorList.Length-1);
		SingletonMonoBehaviour<MainScript>.Instance.currentStageNo = SingletonMonoBehaviour<MainScript>.Instance.startStageNo;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_stageSelect);
		UpdateStageSelectText();
	}

    /// <summary>
    /// Blends the lock image from the parsed highlight colour to white as _value goes from 0 to 1.
    /// </summary>
    private void SetLockImageColor(float _value)
    {
		Color _startColor = new Color();
		ColorUtility.TryParseHtmlString("#EEC775",out _startColor);
        nextBtnLockImage.GetComponent<Image>().color = Color.Lerp(_startColor, Color.white, _value);
	}

    public void UpdateStageSelectText(){
        // Stops a fade still running on the previous label before starting one on the new label.
        if(textFadeCoroutine!=null){
			StopCoroutine(textFadeCoroutine);
		}

		GameObject nextText = Instantiate(SingletonMonoBehaviour<MainScript>.Instance.stageNameTextPrefab);
		stageSelect.GetComponent<SwipeSelectStage>().textObj = nextText;
		// The label shows the colorName of the world entry indexed by the selected stage.
		nextText.GetComponent<Text>().text = SingletonMonoBehaviour<ColorManager>.Instance.worldColorList[SingletonMonoBehaviour<MainScript>.Instance.startStageNo].colorName;
		nextText.transform.SetParent(stageSelect.transform);
		nextText.gameObject.SetActive(false);
		nextText.transform.localScale = Vector3.one * 0.78f;
		nextText.transform.localPosition = Vector3.zero;

		textFadeCoroutine = SystemManager.FadeText(nextText.GetComponent<Text>(), 0.4f, 0.5f, true);
		StartCoroutine(textFadeCoroutine);

		// Previews the selected stage's look through MainScript.ChangeTime.
		SingletonMonoBehaviour<MainScript>.Instance.ChangeTime(SingletonMonoBehaviour<MainScript>.Instance.startStageNo);

        backBtn.SetActive(true);
		// At or beyond playerLevel the next button is hidden. The lock shows instead, except at
		// maxLevel, where neither appears.
		if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo >= playerLevel)
		{
			if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo == maxLevel)
			{
				nextBtnLockImage.SetActive(false);
			}
			else
			{
				nextBtnLockImage.SetActive(true);
			}
			nextBtn.SetActive(false);
		}
		else{
			nextBtn.SetActive(true);
			nextBtnLockImage.SetActive(false);
		}

        if (animalFadeCoroutine != null)
        {
            StopCoroutine(animalFadeCoroutine);
            animalFadeCoroutine = null;
        }

		// Animal images start at index 2. At stage 1 and at maxLevel all are hidden. Otherwise
		// only the image whose index equals the stage fades in, and the rest are switched off.
		for (int i = 2; i < animalImage.Length; i++)
		{
			if (animalImage[i].gameObject != null)
			{
				if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo == 1 || SingletonMonoBehaviour<MainScript>.Instance.startStageNo == maxLevel)
				{
					animalImage[i].SetActive(false);
				}
				else if(i == SingletonMonoBehaviour<MainScript>.Instance.startStageNo)
				{
					animalFadeCoroutine = StartCoroutine(SystemManager.FadeImageColor(animalImage[i].GetComponent<Image>(), new Color(1, 1, 1, 0), Color.white, 0.4f, 0.5f, true));
				}
				else
				{
					animalImage[i].SetActive(false);
				}
			}
		}

		Debug.Log("startStageNo"+SingletonMonoBehaviour<MainScript>.Instance.startStageNo);
		// Stage 1 has no back button, and the last stage in the colour list never shows a lock.
		if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo <= 1)
		{
			backBtn.SetActive(false);
		}
		else if (SingletonMonoBehaviour<MainScript>.Instance.startStageNo >= SingletonMonoBehaviour<ColorManager>.Instance.worldColorList.Length - 1)
		{
			nextBtnLockImage.SetActive(false);
		}
    }

	/// <summary>
	/// Leaves the title for stage select. The selector itself is activated only on devices
	/// reporting image-effect support.
	/// </summary>
	public void DisplayStageSelect()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_title);
		title.SetActive(false);
		stageSelect.GetComponent<Image>().enabled = true;
		letterBox.SetActive(true);

        if (SystemInfo.supportsImageEffects)
        {
            SingletonMonoBehaviour<SystemManager>.Instance.SetBlur(false);
            stageSelect.SetActive(true);
        }
	}

	//一時停止処理
	public void Pause(bool _pause)
	{
		// Pausing sets state and sound first, and sets timeScale to 0 last.
		if (_pause)
		{
			subCamera.SetActive(false);

			SingletonMonoBehaviour<SoundManager>.Instance.PlayStopSE(SingletonMonoBehaviour<SoundManager>.Instance.SE_Bell, false);
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_pause);
			state = GameState.Pause;
			SingletonMonoBehaviour<SoundManager>.Instance.audioWind.volume = 0;
			SingletonMonoBehaviour<SoundManager>.Instance.PauseBGM(true);
			if (SystemInfo.supportsImageEffects)
			{
				SingletonMonoBehaviour<SystemManager>.Instance.SetBlur(true);
				// With image effects the panel is transparent over a blur. Without them it is a
				// black overlay at 100/255 alpha.
				pausePanel.GetComponent<Image>().color = new Color(0, 0, 0, 0);
			}
			else
			{
				pausePanel.GetComponent<Image>().color = new Color(0, 0, 0, 100f / 255f);
			}

			playPanel.SetActive(false);

			pausePanel.GetComponent<Image>().raycastTarget = true;

			pausePanel.SetActive(true);
            resumeBtn.SetActive(true);
			homeBtn_Pause.SetActive(true);
			countDownText.gameObject.SetActive(true);
			countDownText.text = "PAUSE";
			distanceText_Pause.gameObject.SetActive(true);
			distanceText_Pause.text = totalDistance + "M";
			bestDistanceText_Pause.gameObject.SetActive(true);

			// The saved best is updated only in FinishGame, so during a run that beats it the
			// current distance is shown as the best.
			if (totalDistance > PlayerPrefs.GetInt("BEST_DISTANCE"))
			{
				bestDistanceText_Pause.text = "BEST " + totalDistance + "M";
			}
			else
			{
				bestDistanceText_Pause.text = "BEST " + PlayerPrefs.GetInt("BEST_DISTANCE") + "M";
			}

			Time.timeScale = 0;
		}
		else
		{
			// Unpausing removes the blur right away. State stays Pause until the Resume countdown
			// finishes.
			SingletonMonoBehaviour<SystemManager>.Instance.SetBlur(false);
            subCamera.SetActive(true);
            StartCoroutine(Resume());
		}
	}

	/// <summary>
	/// Uses real-time waits because timeScale is 0 during the countdown. Three half-second ticks
	/// give a 1.5 s countdown before play restarts.
	/// </summary>
	IEnumerator Resume()
	{
		pausePanel.GetComponent<Image>().color = new Color(1, 1, 1, 0);
		resumeBtn.SetActive(false);

		distanceText_Pause.gameObject.SetActive(false);
		bestDistanceText_Pause.gameObject.SetActive(false);
		homeBtn_Pause.SetActive(false);

		countDownText.gameObject.SetActive(true);

		countDownText.text = "3";

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_countDown[0]);

		yield return new WaitForSecondsRealtime(0.5f);

		countDownText.text = "2";

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_countDown[0]);
		yield return new WaitForSecondsRealtime(0.5f);

		countDownText.text = "1";

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_countDown[0]);
		yield return new WaitForSecondsRealtime(0.5f);
		// State and timeScale are restored together, so Move and the energy drain resume on the
		// same frame.
		state = GameState.Play;
		Time.timeScale = 1;
		countDownText.text = "GO!";
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_countDown[1]);

		StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.FadeInBGM(SingletonMonoBehaviour<SoundManager>.Instance.BGM_main,1));

		playPanel.SetActive(true);
		// Touches pass through from GO onward; the panel itself closes half a second later, unless
		// the game has been paused again.
		pausePanel.GetComponent<Image>().raycastTarget = false;
		yield return new WaitForSecondsRealtime(0.5f);
		if (state != GameState.Pause)
			pausePanel.SetActive(false);
	}

	// Start button press
	public void StartGame()
	{
		state = GameState.Play;

		SingletonMonoBehaviour<SoundManager>.Instance.PlayStopSE(SingletonMonoBehaviour<SoundManager>.Instance.SE_Bell,true);
		StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.FadeInBGM(SingletonMonoBehaviour<SoundManager>.Instance.BGM_main,5));
		energy = maxEnergy;
		speed = topSpeed;
		SingletonMonoBehaviour<MainScript>.Instance.player.GetComponent<Animator>().SetTrigger("FlyAway");
		Destroy(letterBox, 1);
		stageSelect.GetComponent<Image>().enabled = false;
        StartCoroutine(SystemManager.FadeCanvasGrounp(titlePanel.GetComponent<CanvasGroup>(), 0, 0.4f, false));
        StartCoroutine(SystemManager.FadeCanvasGrounp(playPanel.GetComponent<CanvasGroup>(), 0, 0.4f, true));

        scoreText_Play.text = 0 + string.Empty;
		SingletonMonoBehaviour<AdManager>.Instance.SetAdnetworkNo();
	}

	/// <summary>
	/// Ignored while invulnerable, while the debug shield is on, and outside Play.
	/// </summary>
	public void Crash()
	{
		// 無敵中ならダメージ無効
		if (isProtect || SingletonMonoBehaviour<MainScript>.Instance.isDebugShield)
		{
			return;
		}
		if (state != GameState.Play)
		{
			return;
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_hit[UnityEngine.Random.Range(0, SingletonMonoBehaviour<SoundManager>.Instance.SE_hit.Length)]);

		// In the tutorial a crash never ends the run. The rig is set back 50 units at height 20,
		// and the blackout fades.
		if (SingletonMonoBehaviour<MainScript>.Instance.isTutorialMode)
		{
			Vector3 pos = transform.position;
			pos.y = 20;
			pos.z -= 50;
			transform.position = pos;
			StartCoroutine(SystemManager.FadeCanvasGrounp(blackOutCanvasGroup, 0, 1, false));
			return;
		}

		state = GameState.Chance;

		playPanel.SetActive(false);
		pausePanel.SetActive(false);
		SingletonMonoBehaviour<SystemManager>.Instance.SetBlur(true);

		//フライアウェイ
		iTween.MoveBy(gameObject, iTween.Hash("z", -5, "easeType", iTween.EaseType.easeOutBack, "Time", 1.5));

		// The first crash hides the bird's body and offers a revive after 1 s. After a revive, a
		// crash goes to FinishRewardVideo.
		if (chanceCount == 0)
		{
			SingletonMonoBehaviour<MainScript>.Instance.player.transform.FindChild("Body").GetComponent<SkinnedMeshRenderer>().enabled = false;
			Invoke(nameof(DisplayChancePanel), 1);
		}
		else
		{
			Invoke(nameof(FinishRewardVideo), 1);
		}
	}

	/// <summary>
	/// Energy ran out. Unlike Crash, it does not check invulnerability.
	/// </summary>
	public void TimeOut(){
		state = GameState.Chance;

		playPanel.SetActive(false);
		pausePanel.SetActive(false);
		StartCoroutine(TimeOutBlackOut());
	}

	/// <summary>
	/// Slows time to 0.1 and darkens the bird from emptyEnergyColor to black over 2 s of unscaled
	/// time. It then branches on chanceCount the same way Crash does.
	/// </summary>
	IEnumerator TimeOutBlackOut()
	{
		StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.FadeBGM(SingletonMonoBehaviour<SoundManager>.Instance.audioWind, SingletonMonoBehaviour<SoundManager>.Instance.audioWind.volume, 0, 1));
		StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.FadeBGM(SingletonMonoBehaviour<SoundManager>.Instance.audioBGM, SingletonMonoBehaviour<SoundManager>.Instance.audioBGM.volume,0.2f,1));
		Time.timeScale = 0.1f;
        for (float timer = 2f; timer >= 0; timer -= Time.unscaledDeltaTime)
		{
			float a = timer / 2f;
            Color playerColor = Color.Lerp(Color.black, emptyEnergyColor, a);
			SingletonMonoBehaviour<MainScript>.Instance.playerMat.SetColor("_EmissionColor", playerColor);

			yield return null;
		}
        if (chanceCount == 0)
        {
            DisplayChancePanel();
        }
        else
        {
            FinishRewardVideo();
        }
	}

	/// <summary>
	/// The revive offer appears only when an ad network index is set (0 or more) and a best
	/// distance is saved. Otherwise, including on the very first run, the game ends at once.
	/// </summary>
	private void DisplayChancePanel()
	{
        //広告の初期化に成功していたら
        if (SingletonMonoBehaviour<AdManager>.Instance.videoAdnetworkNo >= 0 && PlayerPrefs.HasKey("BEST_DISTANCE"))
        {
			state = GameState.Chance;
			playPanel.SetActive(false);
			chancePanel.SetActive(true);
			chanceReviveBtn.SetActive(true);
			chanceNextBtn.SetActive(false);
			// Purchased users see the continue image instead of the video prompt.
			bool isPurchasedUser = Unity.Lang.Utils.GetInt("IS_PURCHASED_USER") != 0;
			chanceSubText_EN.SetActive(!isPurchasedUser);
			chanceSubText_JP.SetActive(!isPurchasedUser);
			chanceVideoImage.SetActive(!isPurchasedUser);
			chanceContinueImage.SetActive(isPurchasedUser);
			chanceTimerCoroutine = StartCoroutine(ChanceTimer());
			SingletonMonoBehaviour<SoundManager>.Instance.audioWind.volume = 0;
			SingletonMonoBehaviour<SoundManager>.Instance.audioBGM.volume = 0.2f;
			// The world keeps drifting at a tenth of normal speed behind the offer.
			Time.timeScale = 0.1f;
		}
        else
        {
            FinishGame();
        }
    }


	/// <summary>
	/// Counts down 5 s of unscaled time. Example: at 2.5 s left the fill is 0.5 and the hand is at
	/// -180 degrees. Running out ends the game, and Revive stops the timer first.
	/// </summary>
	IEnumerator ChanceTimer()
    {
		for (float timer = 5f; timer >= 0; timer -= Time.unscaledDeltaTime)
		{
			chanceTimerBase.fillAmount = timer / 5;
            float angle = (5 - timer) / 5f * -360f;
			chanceTimerHands.transform.eulerAngles = new Vector3(0, 0, angle);
			yield return null;
		}
        chanceTimerCoroutine = null;
        FinishGame();
    }

	/// <summary>
	/// Used after a revive has been spent. It mutes audio, shows the chance panel without the
	/// revive button, fades in the next button and shows a revive-type video.
	/// </summary>
	public void FinishRewardVideo(){
		SingletonMonoBehaviour<SoundManager>.Instance.audioBGM.volume = 0.0f;
		SingletonMonoBehaviour<SoundManager>.Instance.audioWind.volume = 0.0f;
		chancePanel.SetActive(true);
		chanceReviveBtn.SetActive(false);
		chanceNextBtnCoroutine = StartCoroutine(SystemManager.FadeCanvasGrounp(chanceNextBtn.GetComponent<CanvasGroup>(), 0.5f, 0.5f, true));

		SingletonMonoBehaviour<AdManager>.Instance.ShowVideo(AdManager.RewardType.Revive);
	}

	/// <summary>
	/// Adds AdManager.addVideoPoint, set in UpdateScoreMeter to 10% of the threshold, to the saved
	/// total. It then replays the meter from the old total to the new one after 0.5 s.
	/// </summary>
	public void AddRewardPoint(){
		//動画ボタンを非表示
		resultVideoBtn.SetActive(false);

		//動画報酬ボタンを押させないため、表示させるまでボタンを非表示に
		resultReplayBtn.SetActive(false);
		topBar_Result.SetActive(false);
		resultShareBtn.SetActive(false);
		resultStatusBtn.SetActive(false);

		int fromScore = PlayerPrefs.GetInt("TOTAL_DISTANCE");
		int toScore = PlayerPrefs.GetInt("TOTAL_DISTANCE") + SingletonMonoBehaviour<AdManager>.Instance.addVideoPoint;//トータル距離に加算

		// Reads the threshold for the current level, before any level-up the replay may cause.
		int levelUpScore = SingletonMonoBehaviour<LevelManager>.Instance.levelUpDistance[playerLevel];
		PlayerPrefs.SetInt("TOTAL_DISTANCE", toScore);

		StartCoroutine(UpdateScoreMeter(0.5f, fromScore, toScore, levelUpScore));
	}

	/// <summary>
	/// Stops the chance timer, restores the body and refills energy. It grants 5 s of
	/// invulnerability, recentres the rig at x 0 and height 20, and enters the paused countdown
	/// through Pause(false).
	/// </summary>
	public void Revive(){
		
		if (chanceTimerCoroutine != null)
		{
			StopCoroutine(chanceTimerCoroutine);
			chanceTimerCoroutine = null;
		}

		SingletonMonoBehaviour<MainScript>.Instance.player.transform.FindChild("Body").GetComponent<SkinnedMeshRenderer>().enabled = true;
		speed = 8;
		// Marks the revive as used, so the next crash or timeout skips the offer.
		chanceCount = 1;
		SetEnergyColor(1);
		energy = maxEnergy;
		protectTime = 5;
		Vector3 pos = transform.position;
		pos.x= 0;
		pos.y = 20;
		transform.position = pos;
		chancePanel.SetActive(false);
		pausePanel.SetActive(true);
		// Resume needs a frozen world with the pause panel up. It restores timeScale when the
		// countdown ends.
		Time.timeScale = 0;
		Pause(false);

		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendAnalytics("Revive", "totalDistance", "Lv."+playerLevel, totalDistance);
	}


	/// <summary>
	/// Saves the run and builds the result screen. The meter starts at the saved total from before
	/// this run and animates to the new total.
	/// </summary>
	public void FinishGame()
	{
		state = GameState.Finish;
		Time.timeScale = 1;

		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendAnalytics("GameOver", chanceCount == 0 ? "totalDistance" :"totalDistance(Revive)", "Lv."+playerLevel, totalDistance);
		int fromScore = PlayerPrefs.GetInt("TOTAL_DISTANCE");
		int toScore = PlayerPrefs.GetInt("TOTAL_DISTANCE") +totalDistance;

		int levelUpScore = SingletonMonoBehaviour<LevelManager>.Instance.levelUpDistance[playerLevel];
		// At maxLevel the run's distance is not added to the saved total.
		if (playerLevel < maxLevel)
		{
            //total distanceにスコアを加算(表示用に繰越)
            PlayerPrefs.SetInt("TOTAL_DISTANCE", toScore);

		}

		//totalBestDistanceも最大値を保存
		if (PlayerPrefs.HasKey("BEST_DISTANCE"))
		{
			if (totalDistance > PlayerPrefs.GetInt("BEST_DISTANCE"))
			{
				PlayerPrefs.SetInt("BEST_DISTANCE", totalDistance);

				Color yellowColor = new Color();
				ColorUtility.TryParseHtmlString("#FFDE6A",out yellowColor);
				distanceText_Result.color = yellowColor;
				bestDistanceText_Result.color = yellowColor;
			}
		}
		else
		{
			PlayerPrefs.SetInt("BEST_DISTANCE", totalDistance);
		}

		//ポイントに加算
		int toPoint = PlayerPrefs.GetInt("TOTAL_POINT") + point;
		PlayerPrefs.SetInt("TOTAL_POINT", toPoint);

		//枠の色更新
		SingletonMonoBehaviour<MainScript>.Instance.CheckStatusBtnColor();

		//スコアを表示
		scoreText_Result.text = toPoint + string.Empty;
		distanceText_Result.text = totalDistance + "M";
		bestDistanceText_Result.text = "BEST " + PlayerPrefs.GetInt("BEST_DISTANCE") + "M";

		if (playerLevel < maxLevel)
		{
			levelText_Result.text = "LV." + playerLevel;
			rateText_Result.text = fromScore + "M / " + levelUpScore + "M";

			//スコアメーター表示
			rateMeter_Result.fillAmount = (float)fromScore / (float)levelUpScore;
		}
		else
		{
			levelText_Result.text = "LV.MAX";
			rateText_Result.text = "MAX/MAX";
			levelUpMeterGroup.SetActive(false);
		}

		//プレイヤー・味方を削除
		SingletonMonoBehaviour<MainScript>.Instance.player.SetActive(false);

		//リザルト移行時に生き残ったAllyAnimalを削除する
		foreach (Transform t in SingletonMonoBehaviour<MainScript>.Instance.animalBox.transform)
		{
			t.gameObject.SetActive(false);
		}

		if (playPanel.activeSelf)
		{
			StartCoroutine(SystemManager.FadeCanvasGrounp(playPanel.GetComponent<CanvasGroup>(), 0, 0.4f, false));
		}
		blackOutCanvasGroup.alpha = 0;
		chancePanel.SetActive(false);

		//リザルト移行
		StartCoroutine(SystemManager.FadeCanvasGrounp(resultPanel.GetComponent<CanvasGroup>(), 0, 1, true));

		//インフォ群表示
		resultInfoGroup.SetActive(true);
		resultDistanceGroup.SetActive(false);
		StartCoroutine(SystemManager.FadeCanvasGrounp(resultDistanceGroup.GetComponent<CanvasGroup>(), 1, 0.8f, true));
		resultScoreGroup.SetActive(false);
		StartCoroutine(SystemManager.FadeCanvasGrounp(resultScoreGroup.GetComponent<CanvasGroup>(), 1.8f, 0.8f, true));
		resultReplayBtn.SetActive(false);
		topBar_Result.SetActive(false);
		resultShareBtn.SetActive(false);
		resultStatusBtn.SetActive(false);

		if (playerLevel < maxLevel)
		{
			for (int i = 2; i < animalImage_Result.Length; i++)
			{
				if (animalImage_Result[i].gameObject != null)
				{
					// Shows only the animal at index playerLevel + 1, the one the next level
					// unlocks.
					animalImage_Result[i].SetActive(i == playerLevel + 1);
				}
			}
		}

		// A zero-distance run, or one at maxLevel, skips the meter and shows the buttons directly.
		if (totalDistance > 0 && playerLevel < maxLevel)
		{
			StartCoroutine(UpdateScoreMeter(3.4f, fromScore, toScore, levelUpScore));
		}
		else
		{
			//動画部分以外の表示
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultReplayBtn.GetComponent<CanvasGroup>(), 2.6f, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(topBar_Result.GetComponent<CanvasGroup>(), 2.6f, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultShareBtn.GetComponent<CanvasGroup>(), 2.6f, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultStatusBtn.GetComponent<CanvasGroup>(), 2.6f, 0.8f, true));
		}

		SingletonMonoBehaviour<SystemManager>.Instance.SetBlur(true);//スクインのプレイヤー画像取得する前にSetBlur状態にしなきゃだめみたい

		//通知があったら消す
		if (notificationCoroutine != null)
		{
			StopCoroutine(notificationCoroutine);
			notificationCoroutine = null;
			iTween.MoveTo(SingletonMonoBehaviour<MainScript>.Instance.notification, iTween.Hash("y", 425, "easeType", iTween.EaseType.easeOutQuad, "Time", 0.5f, "islocal", true));
		}
		SingletonMonoBehaviour<AdManager>.Instance.ShowBanner();

		SingletonMonoBehaviour<SoundManager>.Instance.audioBGM.volume = 0.2f;
		SingletonMonoBehaviour<SoundManager>.Instance.audioWind.volume = 0;
        // Clears the drag origin and the touch flag, so a press held from gameplay does not carry
        // into the next run's steering.
        touchDownPos = Input.mousePosition;

		isTouching = false;

		// プレイカウント更新
		int playCount = PlayerPrefs.GetInt("PLAY_COUNT");
		PlayerPrefs.SetInt("PLAY_COUNT", playCount + 1);
	}

	/// <summary>
	/// Waits in scaled time, which FinishGame has set back to 1. It then fills the bar over 2 s.
	/// Example: 800 to 1300 with threshold 1000 reaches 1000 at about 0.8 s and hands off to
	/// LevelUp.
	/// </summary>
	IEnumerator UpdateScoreMeter(float _waitTime, int _fromValue, int _toValue, int _levelUpValue)
	{
		Debug.Log("コルーチン開始：" + _fromValue + "~" + _toValue + "/" + _levelUpValue);
		yield return new WaitForSeconds(_waitTime);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayStopSE(SingletonMonoBehaviour<SoundManager>.Instance.SE_meter,true);
		float timer = 0;
		int _distance = _fromValue;
		float fillTime = 2;
		// Lerp ends at t of at most 1, so the last frame can stop short of _toValue. Reaching the
		// threshold is therefore checked again after the loop.
		while (timer <= fillTime)
		{
			_distance = (int)Mathf.Lerp(_fromValue, _toValue, timer / fillTime);
			// Clamping keeps the bar and text from passing the threshold while it animates.
			_distance = Mathf.Clamp(_distance,0,_levelUpValue);
			rateText_Result.text = _distance + "M / " + _levelUpValue + "M";
			//スコアメーター表示
			rateMeter_Result.fillAmount = (float)_distance / (float)_levelUpValue;

			timer += Time.deltaTime;
			// Reaching the threshold mid-fill hands the rest to LevelUp, and this coroutine ends
			// after it.
			if (_distance >= _levelUpValue)
			{
                Coroutine levelUpCoroutine = StartCoroutine(LevelUp(_toValue, _levelUpValue));

                yield return levelUpCoroutine;
                yield break;
			}
			yield return null;
		}

		//最終値に補正
        _distance = _toValue;
        //閾値に届いていたらレベルアップ
        if (_distance >= _levelUpValue)
		{
			Coroutine levelUpCoroutine = StartCoroutine(LevelUp(_toValue, _levelUpValue));

			yield return levelUpCoroutine;
			Debug.Log("コルーチン終了LvUpぴったり");

			//動画部分以外を表示
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultReplayBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(topBar_Result.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultShareBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultStatusBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			yield break;
		}

		rateText_Result.text = _distance + "M / " + _levelUpValue + "M";
		//スコアメーター表示
		rateMeter_Result.fillAmount = (float)_distance / (float)_levelUpValue;


		//レベルが終盤の場合は広告視聴ボタンを表示
		if (_distance > _levelUpValue * 0.9f)
		{
			//広告視聴ボタンを表示
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultVideoBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			iTween.ScaleTo(resultVideoBtn, iTween.Hash("x", 1.2f, "y", 1.2f, "z", 1.2f, "time", 1, "easeType", iTween.EaseType.easeInOutQuad, "loopType", "pingPong"));

			//動画部分以外を表示
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultReplayBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(topBar_Result.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultShareBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultStatusBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));

			//動画の上加算ポイントをセット
			SingletonMonoBehaviour<AdManager>.Instance.addVideoPoint = (int)(_levelUpValue * 0.1f);
			resultVideoRewardText.text = "+" + SingletonMonoBehaviour<AdManager>.Instance.addVideoPoint + "M";
		}
		else
		{
			//動画視聴ボタンを非表示に
			resultVideoBtn.SetActive(false);
			//動画部分以外を表示
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultReplayBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(topBar_Result.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultShareBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
			StartCoroutine(SystemManager.FadeCanvasGrounp(resultStatusBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));
		}

		Debug.Log("コルーチン終了");
	}

	/// <summary>
	/// The share text is built in English or Japanese through StringLocalizeText and includes the
	/// run distance.
	/// </summary>
	public void ShareDistance(){
		string message = SingletonMonoBehaviour<SystemManager>.Instance.StringLocalizeText("I flew the winter sky " + totalDistance + " meters as a bird!","鳥になって冬の空を" + totalDistance + "m飛行！");
		SingletonMonoBehaviour<SystemManager>.Instance.Share(message);
	}

	/// <summary>
	/// Raises the level, saves the carry-over distance and plays the unlock sequence. It then
	/// restarts the meter for the next level with whatever is left.
	/// </summary>
	IEnumerator LevelUp(int _toValue, int _levelUpValue) {
		SingletonMonoBehaviour<MainScript>.Instance.isLevelUp = true;
		//大気圏突入
		SingletonMonoBehaviour<AdManager>.Instance.HideBanner();

		SingletonMonoBehaviour<SoundManager>.Instance.PlayStopSE(SingletonMonoBehaviour<SoundManager>.Instance.SE_meter,false);

		playerLevel++;
		// Index playerLevel is read from levelUpDistance right after this, so the table needs an
		// entry up to maxLevel.
		playerLevel = Mathf.Clamp(playerLevel, 1, maxLevel);
		PlayerPrefs.SetInt("LEVEL", playerLevel);
		// Example: a total of 1300 against a threshold of 1000 saves 300 as the new total.
		int _newTotalDistance = _toValue - _levelUpValue;
		int _levelUpDistance = SingletonMonoBehaviour<LevelManager>.Instance.levelUpDistance[playerLevel];
		PlayerPrefs.SetInt("TOTAL_DISTANCE", _newTotalDistance);

		levelText_Result.text = "LV." + playerLevel;
		rateText_Result.text = 0 + "M / " + _levelUpDistance + "M";
		rateMeter_Result.fillAmount = 0;

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_get[UnityEngine.Random.Range(0, SingletonMonoBehaviour<SoundManager>.Instance.SE_get.Length)]);

		if (flashCoroutine != null)
		{
			StopCoroutine(flashCoroutine);
			flashCoroutine = null;
		}
		flashCoroutine = StartCoroutine(SystemManager.FadeImageColor(flashPanel.GetComponent<Image>(), new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), 0f, 1f, false));

		resultInfoGroup.SetActive(false);
		SingletonMonoBehaviour<SystemManager>.Instance.SetBlur(false);

		// Over 5 s the rig returns to x 0, height 20 and the main camera levels out, while the
		// result info is hidden and the blur removed.
		iTween.MoveTo(gameObject, iTween.Hash("x", 0, "y", 20, "easeType", iTween.EaseType.easeOutQuad, "Time", 5));
        iTween.RotateTo(Camera.main.gameObject, iTween.Hash("x", 0, "easeType", iTween.EaseType.easeOutQuad, "Time", 5));

		yield return new WaitForSeconds(3);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SingletonMonoBehaviour<SoundManager>.Instance.SE_LevelUpBefore);
		yield return new WaitForSeconds(1);
		if (flashCoroutine != null)
		{
			StopCoroutine(flashCoroutine);
			flashCoroutine = null;
		}
		// After 4 s the flash fades back in to white over 3 s. The bend is then flattened and the
		// flash cleared.
		flashCoroutine = StartCoroutine(SystemManager.FadeImageColor(flashPanel.GetComponent<Image>(), new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0f, 3f, true));
		yield return new WaitForSeconds(3);

		//帰還
        CurvedWorldController._V_CW_Bend_X = 0;
		CurvedWorldController._V_CW_Bend_Y = 0;
        yield return new WaitForSeconds(0.5f);
        flashPanel.GetComponent<Image>().color = new Color(1, 1, 1, 0);

        // Names the newly unlocked stage from the colour list and switches the scene to it through
        // ChangeTime.
        SingletonMonoBehaviour<MainScript>.Instance.NotificationText("<color=#FFDE6A>UNLOCK! </color>" + SingletonMonoBehaviour<ColorManager>.Instance.worldColorList[playerLevel].colorName, SingletonMonoBehaviour<SoundManager>.Instance.SE_LevelUp, 3.5f, false);

        SingletonMonoBehaviour<MainScript>.Instance.ChangeTime(playerLevel);

		yield return new WaitForSeconds(3);
		StartCoroutine(SystemManager.FadeCanvasGrounp(resultInfoGroup.GetComponent<CanvasGroup>(),1,1,true));
        yield return new WaitForSeconds(1);

		SingletonMonoBehaviour<SystemManager>.Instance.SetBlur(true);
		SingletonMonoBehaviour<AdManager>.Instance.ShowBanner();
		flashPanel.SetActive(false);

		if (playerLevel < maxLevel)
		{
			for (int i = 2; i < animalImage_Result.Length; i++)
			{
				if (animalImage_Result[i].gameObject != null)
				{
					animalImage_Result[i].SetActive(i == playerLevel + 1);
				}
			}
		}


		// Leftover distance below maxLevel restarts the meter from 0 toward the new threshold,
		// which can chain into another LevelUp.
		if (_newTotalDistance > 0 && playerLevel<maxLevel)
		{
        Debug.Log("コルーチン終了LvUp：残りスコアは" + _newTotalDistance);
			StartCoroutine(UpdateScoreMeter(0.2f, 0, _newTotalDistance, _levelUpDistance));
        }
        else if (playerLevel >= maxLevel)
        {
            levelText_Result.text = "LV.MAX";
            rateText_Result.text = "MAX / MAX";
            levelUpMeterGroup.SetActive(false);

            StartCoroutine(SystemManager.FadeCanvasGrounp(resultReplayBtn.GetComponent<CanvasGroup>(), 0, 0.8f, true));

            // At maxLevel the saved total is zeroed and the level meter is hidden.
            PlayerPrefs.SetInt("TOTAL_DISTANCE", 0);
        }

		SingletonMonoBehaviour<AnalyticsManager>.Instance.SendAnalytics("LevelUp", "PlayCount", "Lv." + playerLevel, PlayerPrefs.GetInt("PLAY_COUNT"));

		// The ad-video counters are reported only for users without the purchase flag.
		if(Unity.Lang.Utils.GetInt("IS_PURCHASED_USER") == 0){
			SingletonMonoBehaviour<AnalyticsManager>.Instance.SendAnalytics("LevelUp", "PointVideCount", "Lv." + playerLevel, PlayerPrefs.GetInt("POINT_VIDEO_COUNT"));
			SingletonMonoBehaviour<AnalyticsManager>.Instance.SendAnalytics("LevelUp", "RevivePlayCount", "Lv." + playerLevel, PlayerPrefs.GetInt("REVIVE_VIDEO_COUNT"));
		}

			yield return null;
	}

	/// <summary>
	/// Ready covers title and stage select. Play can move to Pause and back, or to Chance. Chance
	/// returns to Play on revive or moves to Finish.
	/// </summary>
	public enum GameState
	{
		Ready,
		Play,
		Pause,
		Chance,
		Finish
	}
}
