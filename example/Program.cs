// Plays the Unity engine's part for the game: builds each scene as the editor would have, from the
// game's classes with their fields set, runs frames of 1/60 s and reads typed commands, one a line.
using System;
using System.Globalization;
using System.Reflection;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {
	const int FRAMES_PER_SECOND = 60;

	public static void Main() {
		start();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			run(line);
		}
	}

	/// <summary>Loads scene 0; no frame runs until a command lets time pass.</summary>
	public static void start() {
		Host.start(buildScene);
	}

	public static void run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		string arg = words.Length > 1 ? words[1] : "";
		try {
			switch (words[0]) {
			case "tap":
				tap(arg);
				break;
			case "wait":
				frames(seconds(arg));
				break;
			case "touch":
				if (arg != "left" && arg != "right") {
					Console.WriteLine("touch left or right, not " + arg);
					break;
				}
				Vector3 position = new Vector3(Screen.width * (arg == "right" ? 0.75f : 0.25f), Screen.height / 2, 0);
				Host.touch(true, position);
				frames(seconds(words[2]));
				Host.touch(false, position);
				frames(1);
				break;
			case "tilt":
				Host.tilt(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "key":
				Host.holdKey(arg);
				frames(1);
				Host.holdKey(null);
				break;
			case "crash":
				Host.send(Object.FindObjectOfType<GrannyHead>().gameObject, "OnCollisionEnter2D", new Collision2D());
				break;
			case "enter":
				GameObject target = find(arg);
				if (target == null) {
					Console.WriteLine("nothing named " + arg);
					break;
				}
				Host.send(Object.FindObjectOfType<Bike>().gameObject, "OnTriggerEnter2D", target.GetComponent<Collider2D>());
				break;
			case "screen":
				screen();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
			}
		} catch (Exception e) {
			Console.WriteLine("cannot run '" + line + "': " + (e.InnerException ?? e).Message);
		}
	}

	static int seconds(string text) {
		return (int) Math.Round(float.Parse(text, CultureInfo.InvariantCulture) * FRAMES_PER_SECOND);
	}

	static void frames(int count) {
		for (int i = 0; i < count && !Host.quit; i++) {
			Host.frame(1f / FRAMES_PER_SECOND);
		}
	}

	// As a UI button's click: the public method, with no argument, of an active script that has it
	static void tap(string method) {
		foreach (GameObject root in Host.roots()) {
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>()) {
				MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				if (m != null) {
					m.Invoke(mb, null);
					return;
				}
			}
		}
		Console.WriteLine("no button for " + method);
	}

	static GameObject find(string name) {
		foreach (GameObject go in Host.scene) {
			if (go.name == name && go.activeInHierarchy) {
				return go;
			}
		}
		return null;
	}

	static void screen() {
		Console.WriteLine("scene " + Application.loadedLevel);
		foreach (GameObject root in Host.roots()) {
			foreach (Transform t in root.GetComponentsInChildren<Transform>()) {
				string line = t.name;
				for (Transform p = t.parent; p != null; p = p.parent) {
					line = "  " + line;
				}
				Text text = t.GetComponent<Text>();
				Image image = t.GetComponent<Image>();
				Button button = t.GetComponent<Button>();
				line += text != null ? " text=\"" + text.text + "\"" : "";
				line += image != null ? " image=" + image.sprite : "";
				line += button != null ? (button.interactable ? " button=on" : " button=off") : "";
				Console.WriteLine(line);
			}
		}
		Bike bike = Object.FindObjectOfType<Bike>();
		if (bike != null) {
			Console.WriteLine("bike at " + bike.transform.position + ", camera at " + Camera.main.transform.position);
		}
	}

	static void buildScene(int index) {
		if (index == 0) {
			add<GlobalObject>("GlobalObject", null);
			add<Startup>("Startup", null).unifiedAds = add<UnifiedAds>("UnifiedAds", null);
		} else if (index == 1) {
			buildMenu();
		} else {
			buildLevel();
		}
	}

	static GameObject create(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent == null ? null : parent.transform;
		return go;
	}

	static T add<T>(string name, GameObject parent) where T : Component, new() {
		return create(name, parent).AddComponent<T>();
	}

	static T prefab<T>(string name) where T : Component, new() {
		T component = add<T>(name, null);
		Host.prefab(component.gameObject);
		return component;
	}

	static Sprite sprite(string name) {
		return new Sprite { name = name };
	}

	static void buildMenu() {
		UIManager ui = add<UIManager>("UIManager", null);
		ui.panels = new GameObject[10];
		for (int i = 0; i < ui.panels.Length; i++) {
			PanelType type = (PanelType) i;
			GameObject panel = ui.panels[i] = create(type.ToString(), null);
			if (type == PanelType.PANEL_MAIN || type == PanelType.PANEL_LEVEL_SELECT) {
				panel.AddComponent<Image>();
			}
			if (!type.isStagePanel()) {
				continue;
			}
			StagePanel stagePanel = panel.AddComponent<StagePanel>();
			stagePanel.restartProgressButton = create("RestartButton", panel);
			stagePanel.restartProgressComponent = create("RestartPrompt", panel);
			stagePanel.restartProgressComponent.SetActive(false);
			for (int level = 1; level <= (type == PanelType.PANEL_DESERT ? 8 : 7); level++) {
				StageButton button = add<StageButton>("Level" + level, panel);
				button.gameObject.AddComponent<Image>();
				button.gameObject.AddComponent<Button>();
				button.level = level;
				button.stageType = (StageType) i;
				button.activeSprite = sprite("active");
				button.selectedSprite = sprite("selected");
				button.completedSprite = sprite("completed");
				button.uncompletedSprite = sprite("locked");
			}
			TimeTrialComponent timeTrial = add<TimeTrialComponent>("TimeTrial", panel);
			timeTrial.timeText = timeTrial.gameObject.AddComponent<Text>();
		}
		ui.getFullVersionButton = add<Button>("GetFullVersion", ui.panels[0]);
		ui.scoreButtons = new ScoreButton[5];
		ui.scoreRowsParent = create("ScoreRows", ui.panels[7]);
		for (int i = 0; i < 5; i++) {
			ScoreButton scoreButton = ui.scoreButtons[i] = add<ScoreButton>("Score_" + (StageType) (i + 1), ui.panels[7]);
			scoreButton.gameObject.AddComponent<Image>();
			scoreButton.normalSprite = sprite("score");
			scoreButton.highlightedSprite = sprite("score_highlighted");
			ScoreRow row = add<ScoreRow>("Row" + (i + 1), ui.scoreRowsParent);
			row.positionText = add<Text>("Position", row.gameObject);
			row.timeText = add<Text>("Time", row.gameObject);
		}
		ui.fullVersionPriceLabel = add<Text>("Price", ui.panels[9]);
		ui.mainMenuPanelBGs = new[] { sprite("main_lite"), sprite("main_full") };
		ui.stageSelectPanelBGs = new[] { sprite("stage_select_lite"), sprite("stage_select_full") };
		UIStageSelectArrow arrow = add<UIStageSelectArrow>("Arrow", ui.panels[6]);
		arrow.gameObject.AddComponent<RectTransform>();
		arrow.offset = 10;
		arrow.speed = 20;
		AudioSource music = add<AudioSource>("MainMenuMusic", null);
		music.clip = new AudioClip { name = "main_menu", length = 20 };
		music.gameObject.AddComponent<MainMenuMusic>();
		add<UnifiedInAppManager>("UnifiedInAppManager", null);
		OpenIAB.listProduct("full_version", "$1.99");
	}

	static void buildLevel() {
		Camera camera = add<Camera>("Main Camera", null);
		camera.transform.position = new Vector3(0, 0, -10);
		camera.gameObject.AddComponent<SmoothFollow>();

		Gameplay gameplay = add<Gameplay>("Gameplay", null);
		GameObject rig = create("BikeRig", null);
		Bike bike = add<Bike>("Bike", rig);
		bike.gameObject.AddComponent<Rigidbody2D>();
		bike.force = new Vector2(20, 0);
		bike.maxSpeed = 10;
		add<GrannyHead>("Head", rig);
		Host.prefab(rig);
		gameplay.bikePrefab = rig;
		gameplay.bike = ((GameObject) Object.Instantiate(rig)).GetComponentsInChildren<Bike>()[0];

		Stage stage = add<Stage>("Stage", null);
		stage.level = Gameplay.getStage();
		stage.stage = Gameplay.getLevel();
		stage.sprite2DPrefab = prefab<SpriteRenderer>("Sprite").gameObject;
		GameObject terrain = create("TerrainPart", null);
		terrain.AddComponent<MeshFilter>();
		terrain.AddComponent<Renderer>();
		terrain.AddComponent<PolygonCollider2D>();
		Host.prefab(terrain);
		stage.terrainPrefab = terrain;
		Collider2D checkpoint = prefab<Collider2D>("Checkpoint");
		checkpoint.isTrigger = true;
		stage.checkpointPrefab = checkpoint.gameObject;
		stage.terrainMaterials = new Material[5];
		for (int i = 0; i < 5; i++) {
			stage.terrainMaterials[i] = new Material { name = "terrain_" + (StageType) (i + 1) };
		}
		stage.terrainParent = create("Terrain", null);
		stage.stageParent = create("Scenery", null);
		stage.checkpointsParent = create("Checkpoints", null);

		SoundManager soundManager = add<SoundManager>("SoundManager", null);
		soundManager.audioPrefab = prefab<AudioSource>("Sound").gameObject;
		soundManager.audioData = new AudioData[20];
		for (int i = 0; i < 20; i++) {
			soundManager.audioData[i] = new AudioData {
				clip = new AudioClip { name = ((SoundManager.SoundFXType) i).ToString(), length = 2 },
				shouldLoop = i == 0 || i == 2 || i == 3,
				shouldAutoDestroy = i > 3
			};
		}

		MegaJumpTrigger megaJump = add<MegaJumpTrigger>("MegaJump", null);
		megaJump.jumpForce = new Vector2(0, 15);
		megaJump.gameObject.AddComponent<Collider2D>().isTrigger = true;

		InGameGUIManager gui = add<InGameGUIManager>("InGameGUI", null);
		GameObject panel = gui.stageCompletedPanel = create("StageCompleted", gui.gameObject);
		UIStageCompleted stageCompleted = panel.AddComponent<UIStageCompleted>();
		stageCompleted.scoresTextsParent = create("Scores", panel);
		for (int level = 1; level <= 8; level++) {
			add<Text>("Level" + level, stageCompleted.scoresTextsParent);
		}
		stageCompleted.totalScoreText = add<Text>("Total", panel);
		panel.SetActive(false);
	}
}
