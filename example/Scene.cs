/*
 * Builds the whole game scene in code: a camera rig carrying MoveCamera and its title UI, a long
 * ground box, the player, the inactive bird prefabs that MainScript spawns from, and one object
 * per manager. After the hand-set fields are in place, Fill gives each still-null public object
 * field of MoveCamera, MainScript, SoundManager and SystemManager a placeholder. As a result,
 * those scripts meet no null when Awake and Start run on the frame that Program.Start runs after
 * Build. The layer numbers are handed to MoveCamera as bit masks, so they must match the layers
 * given to the ground, the player and the ally prefab.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

/// <summary>
/// What the game's Unity scene holds, built in code: the rig and cameras, the player, the ground, the
/// prefabs, the managers, and a UI object for each object field the scripts leave to the scene.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Layer numbers for the ground, the player and the ally birds; MoveCamera gets them below as
	/// masks, so layer 8 becomes 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int GroundLayer = 8, PlayerLayer = 9, AllyLayer = 10;

	public static void Build()
	{
		Transform canvas = new GameObject("Canvas").transform;

		GameObject rig = new GameObject("MoveCamera");
		rig.transform.position = new Vector3(0, 20, 0);
		MoveCamera moveCamera = rig.AddComponent<MoveCamera>();
		// The MainCamera tag is what lets Camera.main find this camera, and MainScript.ChangeTime
		// paints its background.
		moveCamera.mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		moveCamera.mainCamera.AddComponent<Camera>();
		// Parented to the rig, so the main camera follows wherever MoveCamera moves the rig.
		moveCamera.mainCamera.transform.SetParent(rig.transform);
		moveCamera.subCamera = new GameObject("Sub Camera");
		moveCamera.subCamera.AddComponent<Camera>();
		moveCamera.minSpeed = 4;
		moveCamera.clampHeight = 30;
		moveCamera.clampWidth = 30;
		moveCamera.fullEnergyColor = new Color(0.4f, 0.9f, 1);
		moveCamera.emptyEnergyColor = new Color(1, 0.2f, 0.2f);
		moveCamera.groundLayer = 1 << GroundLayer;
		moveCamera.playerLayer = 1 << PlayerLayer;
		moveCamera.allyLayer = 1 << AllyLayer;
		moveCamera.CurvedWorldController = new GameObject("CurvedWorld").AddComponent<CurvedWorld_Controller>();
		moveCamera.titlePanel = UI("titlePanel", canvas);
		moveCamera.title = UI("title", moveCamera.titlePanel.transform);
		// Hidden at first, so its SwipeSelectStage gets no Update until something shows the stage
		// select.
		moveCamera.stageSelect = UI("stageSelect", moveCamera.titlePanel.transform);
		moveCamera.stageSelect.AddComponent<SwipeSelectStage>();
		moveCamera.stageSelect.SetActive(false);
		moveCamera.letterBox = UI("letterBox", canvas);
		moveCamera.letterBox.SetActive(false);

		GameObject ground = new GameObject("Ground") { layer = GroundLayer };
		BoxCollider groundBox = ground.AddComponent<BoxCollider>();
		// A box 10 high centred at y = -5 spans y -10 to 0, so its top face is the ground at
		// height 0, 1000 wide in x and 1,000,000 long in z.
		groundBox.center = new Vector3(0, -5, 0);
		groundBox.size = new Vector3(1000, 10, 1000000);

		MainScript main = Manager<MainScript>();
		main.player = new GameObject("Player") { layer = PlayerLayer };
		// The player starts at the rig's height, one metre ahead of it in z.
		main.player.transform.position = new Vector3(0, 20, 1);
		main.player.AddComponent<Animator>();
		main.player.AddComponent<BoxCollider>();
		new GameObject("Body").AddComponent<SkinnedMeshRenderer>().transform.SetParent(main.player.transform);
		main.playerMat = new Material { name = "playerMat" };
		main.allyBirdPrefab = Prefab("AllyBird", AllyLayer);
		main.allyBirdPrefab.AddComponent<AllyAnimal>();
		// Only the ally's box is a trigger, which is what lets AllyAnimal.OnTriggerEnter fire; the
		// enemy keeps a solid box on layer 0.
		main.allyBirdPrefab.GetComponent<BoxCollider>().isTrigger = true;
		main.enemyBirdPrefab = Prefab("EnemyBird", 0);
		main.stageNameTextPrefab = UI("StageName", canvas);
		main.stageNameTextPrefab.AddComponent<Text>();
		main.stageNameTextPrefab.SetActive(false);
		main.notification = UI("notification", canvas);
		main.notification.AddComponent<Text>();
		// y 425 is the resting place that MainScript's Notification slides the text back to after
		// showing it at 325.
		main.notification.transform.localPosition = new Vector3(0, 425, 0);

		// Runs after the hand-set fields, so those are no longer null and Fill leaves them as they
		// are; the managers created after this loop are never filled.
		foreach (object owner in new object[] { moveCamera, main, Manager<SoundManager>(), Manager<SystemManager>() })
			Fill(owner, canvas);
		Manager<LevelManager>();
		Manager<ColorManager>();
		Manager<DebugManager>();
		Manager<AdManager>();
		Manager<AnalyticsManager>();
	}

	static T Manager<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();

	/// <summary>
	/// Every UI object carries an Image and a CanvasGroup, so either can be fetched later with
	/// GetComponent, for example for FadeCanvasGrounp.
	/// </summary>
	static GameObject UI(string name, Transform parent)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent);
		g.AddComponent<Image>();
		g.AddComponent<CanvasGroup>();
		return g;
	}

	// An inactive bird with a 2 m box.
	static GameObject Prefab(string name, int layer)
	{
		GameObject g = new GameObject(name) { layer = layer };
		g.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		// Prefabs stay inactive; Pool.GetInstance clones one and activates only the copy.
		g.SetActive(false);
		return g;
	}

	// Each object field still empty, and not one the game sets itself, gets an object of its type: a UI
	// object (arrays of 11), a component on one, or a named sound or font asset.
	static void Fill(object owner, Transform canvas)
	{
		// Only null fields are filled, and fields marked ReadOnly are skipped.
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
			.Where(f => f.GetValue(owner) == null && !f.IsDefined(typeof(ReadOnlyAttribute))))
		{
			System.Type t = f.FieldType;
			if (t == typeof(GameObject))
				f.SetValue(owner, UI(f.Name, canvas));
			else if (t == typeof(GameObject[]))
				f.SetValue(owner, Enumerable.Range(0, 11).Select(i => UI(f.Name + "[" + i + "]", canvas)).ToArray());
			else if (typeof(Component).IsAssignableFrom(t))
			{
				GameObject g = UI(f.Name, canvas);
				// GetComponent is tried first because UI already added Image and CanvasGroup: a
				// field of type Image gets that existing one, while a Text field falls through to
				// AddComponent.
				f.SetValue(owner, Call(g, "GetComponent", t) ?? Call(g, "AddComponent", t));
			}
			else if (t == typeof(AudioClip))
				f.SetValue(owner, new AudioClip { name = f.Name });
			else if (t == typeof(AudioClip[]))
				f.SetValue(owner, Enumerable.Range(0, 3).Select(i => new AudioClip { name = f.Name + "[" + i + "]" }).ToArray());
			else if (t == typeof(Font))
				f.SetValue(owner, new Font { name = f.Name });
		}
	}

	/// <summary>
	/// Builds GetComponent&lt;t&gt; or AddComponent&lt;t&gt; by reflection, because the field type
	/// is known only at run time.
	/// </summary>
	static object Call(GameObject g, string method, System.Type t) => typeof(GameObject).GetMethod(method).MakeGenericMethod(t).Invoke(g, null);
}
