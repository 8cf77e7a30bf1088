// The three scenes, built in code as the engine's loader would build them from scene files: the
// objects and fields that the game's scripts look up. Art is a blank placeholder (plain materials
// and colours, silent clips); a button is its name as a caption, with a collider.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each scene's objects in code. Register must run before Engine.LoadNow, which looks a
/// builder up by name. Every camera here sits at z −10 with orthographic size 8, so the view spans
/// y from −8 to 8 and x from about −5.33 to 5.33.
/// </summary>
public static class Scenes
{
	// Text grid of the player's screen: 4.5 columns to a world unit.
	const float ColumnsPerUnit = 4.5f;

	/// <summary>
	/// Registering a name a second time replaces its builder.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Loading", Loading);
		Engine.RegisterScene("ModeSelection", ModeSelection);
		Engine.RegisterScene("GamePlay", GamePlay);
	}

	/// <summary>
	/// LoadNow destroys every root object not flagged kept, so these services outlive this scene
	/// only if something flags them.
	/// </summary>
	static void Loading()
	{
		GameObject services = Obj("Services");
		services.AddComponent<CompositeManager>();
		services.AddComponent<CBManager>();
		// The InAppIDs field is not public, so it is filled by reflection.
		Set(services.AddComponent<InAppManager>(), "InAppIDs", GD.InappIDs);
		SoundManager sound = services.AddComponent<SoundManager>();
		// Each source gets a silent clip whose length is in seconds of game time. The stub
		// AudioSource reports isPlaying for that long after Play, so the 60-second background clip
		// counts as playing for 1800 frames at 30 frames a second.
		sound.BgSound = Source("BgSound", services, 60f);
		sound.ButtonSound = Source("ButtonSound", services, 0.1f);
		sound.StartSound = Source("StartSound", services, 0.5f);
		sound.RestartSound = Source("RestartSound", services, 0.5f);
		sound.BankTickSound = Source("BankTickSound", services, 0.1f);
		sound.BankTickSound.gameObject.AddComponent<BankTickSound>();
		sound.SoundBlasterSound = Source("SoundBlasterSound", services, 0.5f);
		sound.CellMergerSound = Source("CellMergerSound", services, 0.2f);
		sound.NoMovesSound = Source("NoMovesSound", services, 1f);
		sound.BgClip = new AudioClip("Bg", 60f);
		sound.GameOverClip = new AudioClip("GameOver", 60f);
		// The logo's material has alpha 0, and Player.Screen skips a text whose enabled renderer
		// has alpha at or below 0. So the app name stays off the printed screen until its colour
		// is raised.
		GameObject logo = Text("Logo", null, 0f, 0f, GD.APPNAME).gameObject;
		logo.AddComponent<Renderer>().material = new Material(new Color(1f, 1f, 1f, 0f));
		// LoadNow defers Awake until the builder returns, so this field is already true when
		// LoadingGameplay wakes.
		logo.AddComponent<LoadingGameplay>().IsChnageScene = true;
		Cam("Main Camera");
	}

	static void ModeSelection()
	{
		// The script gets this scene's only camera through its Cam field.
		Obj("ModeSelection").AddComponent<ModeSelection>().Cam = Cam("Main Camera");
		// Worked place: y 2 maps to screen y (2/8+1)/2×960 = 600, which Player.Screen prints on
		// row (960−600)/960×32 = 12. The nine-letter caption starts at column 24−4 = 20.
		Button("Mode20Btn", null, 0f, 2f);
		Button("Mode30Btn", null, 0f, 0f);
		Button("Mode40Btn", null, 0f, -2f);
	}

	static void GamePlay()
	{
		// The camera is not named Main Camera. PlayGround reaches it through mainCam.
		Camera cam = Cam("GamePlayCam");
		GameObject header = Obj("HeaderRef");
		Button("RestartBtn", header, -3.4f, 7.3f);
		Button("HighScoreBtn", header, 0f, 7.3f);
		Button("ShareBtn", header, 3.6f, 7.3f);
		// SoundOnBtn and SoundOffBtn share one point and depth, so their captions and colliders
		// overlap exactly.
		GameObject soundOn = Button("SoundOnBtn", header, -3.4f, 6.5f);
		GameObject soundOff = Button("SoundOffBtn", header, -3.4f, 6.5f);
		Button("NoAdsBtn", header, 3.6f, 6.5f);
		TextMesh best = Text("BestText", header, 0f, 6.5f);
		GameObject tutorial = Obj("TutorialRef", null, 0f, 5f);
		// y 11 is above the view: (11/8+1)/2×960 = 1140 pixels, past Player.Screen's 960 limit. So
		// the help text and its OK button, at world y 9, are not printed until moved into view.
		GameObject help = Obj("ChalangeModeHelp", null, 0f, 11f);
		Button("HelpOKbtn", help, 0f, -2f, -5f);
		// The hand starts at (−10, −10), outside the view on both axes.
		GameObject hand = Obj("HandPointer", null, -10f, -10f, -6f);
		TextMesh handImg = Text("HandImg", hand, 0.7f, -0.45f, "hand");
		// Alpha 0 hides the hand image from the printed screen, as with the logo.
		handImg.gameObject.AddComponent<Renderer>().material = new Material(new Color(1f, 1f, 1f, 0f));

		GameObject ground = Obj("PlayGround");
		PlayGround playGround = ground.AddComponent<PlayGround>();
		playGround.mainCam = cam;
		playGround.BGColor = new[] { new Color(0.9f, 1f, 0.9f), new Color(0.9f, 0.9f, 1f), new Color(1f, 0.9f, 0.9f) };
		playGround.TutorialMsgTxt = Text("TutorialMsg", tutorial, 0f, 7.3f);
		// Local z −4 puts these nearer the camera than the header's other texts. Player.Screen
		// draws far texts first, so these overwrite any text sharing their cells.
		playGround.Mode20 = Button("Mode20Btn", header, -2.6f, 5.5f, -4f);
		playGround.Mode30 = Button("Mode30Btn", header, 2.6f, 5.5f, -4f);
		playGround.Mode40 = Button("Mode40Btn", header, 2.6f, 5.5f, -4f);
		playGround.CurrentMode = Text("CurrentMode", header, 0f, 5.5f);
		// The prefab is an asset: never woken, updated, found or printed itself. Copies made by
		// Engine.Copy start as ordinary scene objects.
		playGround.CellPrefab = Cell();
		// z 1 places the bank background behind the bank label at z −1.
		playGround.BankCellBg = Obj("BankCellBg", ground, 0f, -1.3f, 1f);
		playGround.BankCellBg.AddComponent<Renderer>();
		playGround.HandPointer = hand;
		playGround.HandImg = handImg.gameObject;
		playGround.HeaderRef = header;
		playGround.TutorialRef = tutorial;
		playGround.ChalangeModeHelp = help;
		playGround.BankCellMat = Materials(3);
		// The label starts empty, so Player.Screen skips it until a script gives it text.
		playGround.Label = Text("BankLabel", ground, 0f, -1.3f, string.Empty, -1f);

		GameObject banner = Obj("AchievementBanner", null, 0f, 5f, -5f);
		// AchievementMsg is not public, so it is set by reflection.
		Set(banner.AddComponent<AchievementsManager>(), "AchievementMsg", Text("AchievementMsg", banner, 0f, 7.2f));

		InputManager input = Obj("InputManager").AddComponent<InputManager>();
		input.SoundOnBtn = soundOn;
		input.SoundOffBtn = soundOff;
		input.ScoreText = Text("ScoreText", null, 0f, 5f, "0");
		// One TextMesh serves both scripts: PlayGround reaches it as ScoreRef, and InputManager as
		// ScoreText.
		playGround.ScoreRef = input.ScoreText.gameObject;
		// BankText and PlayGround.Label are the same TextMesh.
		input.BankText = playGround.Label;
		// GOTitle at y 12 and ScoreText2 at y −12 start outside the view. The game-over texts and
		// buttons below are placed relative to ScoreText2, so the whole window stays off the
		// printed screen until moved.
		input.GOTitle = Text("GOTitle", null, 0f, 12f, "Game Over");
		input.ScoreText2 = Text("ScoreText2", null, 0f, -12f);
		GameObject gameOver = input.ScoreText2.gameObject;
		input.BestScore = Text("BestScore", gameOver, 0f, -0.9f);
		input.BestText = best;
		input.Mode20 = Button("Mode20Btn_two", gameOver, -2.6f, -2.14f);
		input.Mode30 = Button("Mode30Btn_two", gameOver, 0f, -2.14f);
		input.Mode40 = Button("Mode40Btn_two", gameOver, 2.6f, -2.14f);
		Button("RestartBtn2", gameOver, -2.6f, -3.6f);
		Button("GameCenterBtn", gameOver, 2.6f, -3.6f);
		input.ScoreBlaster = Particles("ScoreBlaster");
		input.BestScoreBlaster = Particles("BestScoreBlaster");
		input.BestScoreBlasterColor = Materials(3);
		input.GOverWindowTxtColor = new[] { Color.white, Color.white, Color.white };
		input.Playground = ground;
		input.HeaderRef = header;
		input.ButtonIcons = Materials(3);
	}

	/// <summary>The cell prefab: a tile with its label, forecast bubble, glow, multiplier badge and border.</summary>
	static GameObject Cell()
	{
		GameObject cell = Engine.Asset("Cell");
		Cells cells = cell.AddComponent<Cells>();
		// The box is 2 by 1.4 units, centred on the cell and scaled by its world scale.
		cell.AddComponent<MeshCollider>().size = new Vector3(2f, 1.4f, 1f);
		cell.AddComponent<LineRenderer>();
		cell.AddComponent<AudioSource>();
		cells.Label = Shrinker("Label", cell, 0f, 0f, -0.5f);
		cells.Bubble = Obj("Bubble", cell, 0.8f, 0.45f, -0.6f);
		cells.Forecast = Shrinker("Forecast", cells.Bubble, 0f, 0f, 0f);
		// The glow's renderer starts disabled, so Player.Screen skips its text until a script
		// enables it.
		cells.Glow = Text("Glow", cell, 0f, 0f, "<    >", 0.2f).gameObject;
		cells.Glow.AddComponent<Renderer>().enabled = false;
		cells.MultiplierBg = Obj("MultiplierBg", cell, -0.8f, 0.45f, -0.6f);
		cells.MultiplierBg.AddComponent<Renderer>();
		cells.MultiplierTxt = Text("MultiplierTxt", cells.MultiplierBg, 0f, 0f);
		cells.whiteBg = Obj("whiteBg", cell, 0f, 0f, 0.3f).AddComponent<Renderer>();
		cells.Border = Obj("Border", cell, 0f, 0f, 0.25f).AddComponent<Renderer>();
		// These materials are not part of the cell's own tree. Engine.Copy therefore leaves them
		// unmapped, and every cell copy points at these same Material objects.
		cells.twocellcolor = Materials(3);
		cells.fourcellcolor = Materials(3);
		cells.eightandabovecellcolor = Materials(6);
		cells.bubleColor = Materials(3);
		cells.borderColor = Materials(3);
		cells.multiplierColor = Materials(3);
		cells.lineColor = Materials(3);
		cells.glowColor = Materials(3);
		cells.selection = new AudioClip("selection", 0.1f);
		cells.bankDrop = new AudioClip("bankDrop", 0.1f);
		return cell;
	}

	/// <summary>
	/// Position is set after parenting, so x, y and z are local to the parent, or world coordinates
	/// when parent is null.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The default empty text is something Player.Screen never prints.
	/// </summary>
	static TextMesh Text(string name, GameObject parent, float x, float y, string text = "", float z = 0f)
	{
		TextMesh t = Obj(name, parent, x, y, z).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	static GameObject Button(string name, GameObject parent, float x, float y, float z = 0f)
	{
		GameObject go = Text(name, parent, x, y, name, z).gameObject;
		// Collider width matches caption width. The 48 columns cover 2×8×640/960 ≈ 10.67 units, or
		// 4.5 columns a unit. So RestartBtn, with 10 letters, gets a box 10/4.5 ≈ 2.22 units wide
		// and 0.5 high.
		go.AddComponent<BoxCollider>().size = new Vector3(name.Length / ColumnsPerUnit, 0.5f, 1f);
		return go;
	}

	static TextShrinker Shrinker(string name, GameObject parent, float x, float y, float z)
	{
		TextShrinker shrinker = Obj(name, parent, x, y, z).AddComponent<TextShrinker>();
		shrinker.t = shrinker.gameObject.AddComponent<TextMesh>();
		// limits and sizes are not public and are set by reflection as parallel arrays of three
		// entries each.
		Set(shrinker, "limits", new[] { 1, 3, 4 });
		Set(shrinker, "sizes", new[] { 0.1f, 0.08f, 0.06f });
		return shrinker;
	}

	static Camera Cam(string name)
	{
		Camera cam = Obj(name, null, 0f, 0f, -10f).AddComponent<Camera>();
		// Size 8 replaces the stub camera's default of 5 and is half the view's height in world
		// units.
		cam.orthographicSize = 8f;
		return cam;
	}

	static AudioSource Source(string name, GameObject parent, float clipLength)
	{
		AudioSource source = Obj(name, parent).AddComponent<AudioSource>();
		source.clip = new AudioClip(name, clipLength);
		return source;
	}

	static ParticleSystem Particles(string name)
	{
		GameObject go = Obj(name);
		go.AddComponent<Renderer>();
		return go.AddComponent<ParticleSystem>();
	}

	static Material[] Materials(int count)
	{
		Material[] materials = new Material[count];
		for (int i = 0; i < count; i++)
		{
			// Each entry is its own white Material, so recolouring one changes no other entry.
			materials[i] = new Material(Color.white);
		}
		return materials;
	}

	/// <summary>A serialized field that is not public, set as the scene loader sets it.</summary>
	static void Set(object target, string field, object value)
	{
		// With these flags, a private field declared on a base class is not found. When GetField
		// finds no field it returns null, and SetValue then throws NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
