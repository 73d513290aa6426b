// The scene that the missing Unity scene file held: every object, component and field value that the
// game's scripts read. Art and sound are blank placeholders (named sprites, clips, textures, materials).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class Scene {
	const float FadeTime = 0.5f;
	/// <summary>
	/// Every AudioSource made through Source is added here, so SoundController.ALLSound can take
	/// them all at once; Build clears it first so a second Build does not carry the previous
	/// scene's sources.
	/// </summary>
	static List<AudioSource> sources = new List<AudioSource> ();
	/// <summary>
	/// Background appends each of its three tile sprites here, and Build clears the list between
	/// calls to pick out one background's tiles; it is not cleared at the start of Build.
	/// </summary>
	static List<tk2dSprite> tiles = new List<tk2dSprite> ();

	/// <summary>
	/// Forgets any earlier scene and lays this one out; Engine.Boot then wakes it.
	/// </summary>
	public static void Build(){
		// Runs before any object is made, so everything created below belongs to the new scene.
		Engine.Reset ();
		sources.Clear ();
		// Panels and dialogs.
		CanvasGroup main = Panel ("MainPanel", true, true);
		Anim (main.gameObject, "LineLooping");
		CanvasGroup tutorial = Panel ("TutorialPanel", false, false);
		Anim (tutorial.gameObject, "LineLooping");
		CanvasGroup setting = Panel ("SettingPanel", false, true);
		CanvasGroup result = Panel ("EndPanel", false, true);
		Anim (result.gameObject, "ResultIn");
		CanvasGroup contin = Panel ("ContinPanel", false, true);
		CanvasGroup quit = Panel ("QuitPanel", false, false);
		// A non-fading panel leaves Panel with alpha 1, so the quit panel is set to 0 afterwards;
		// Host.State lists a panel only when it is both active and above alpha 0.
		quit.alpha = 0;
		CanvasGroup noInternet = Panel ("NoInternet", false, false);
		GameObject scorePanel = UI ("ScorePanel");
		Anim (scorePanel, "Score", "ScoreIdle");
		GameObject mainButton = UI ("MainButton");
		Anim (mainButton, "SelfScale2");
		// These two Texts are shared: GameController gets them as Score1T and Score2T, and
		// ScoreManager as Score and ScoreBg.
		Text score = UI ("Score").AddComponent<Text> ();
		Text scoreBg = UI ("ScoreBg").AddComponent<Text> ();
		Image[] removeAd = { Img ("StoreButton"), Img ("RestoreButton") };

		// The world: camera, rider, track, background.
		GameObject cam = Obj ("Main Camera", null, 4, 5);
		cam.AddComponent<Camera> ();
		GameObject rider = Obj ("Rider", null, 0, 5);
		GameObject skeleton = Obj ("RiderSkeleton", rider);
		skeleton.AddComponent<MeshRenderer> ();
		SkeletonAnimation riderAnim = skeleton.AddComponent<SkeletonAnimation> ();
		riderAnim.lengths ["jump_anm"] = 0.5f;
		GameObject ground = Obj ("Ground");
		// Eleven ground meshes under Ground, each with a filter and a renderer; all eleven
		// renderers share the one groundMaterial, which RandomBackground also receives as Ground,
		// so a change to that material shows on every mesh.
		GameObject[] meshes = new GameObject[11];
		List<MeshRenderer> lineGround = new List<MeshRenderer> ();
		Material groundMaterial = new Material { name = "GroundMaterial" };
		for (int i = 0; i < meshes.Length; i++) {
			meshes [i] = Obj ("Mesh" + i, ground);
			meshes [i].AddComponent<MeshFilter> ();
			lineGround.Add (meshes [i].AddComponent<MeshRenderer> ());
			lineGround [i].material = groundMaterial;
		}
		GameObject line = Obj ("Line");
		Engine.MakeAsset (line);
		BezierCollider2D bezier = line.AddComponent<BezierCollider2D> ();
		bezier.pointsQuantity = 30;
		line.AddComponent<LineRenderer> ();
		Obj ("GroundLine", line).AddComponent<LineRenderer> ();
		Obj ("GroundSpecial", line);
		Obj ("FrontLine", line).AddComponent<LineRenderer> ();
		Obj ("EndLine", line).AddComponent<LineRenderer> ();
		BgMovement cloud = Background ("Cloud", 40, cam);
		// The Cloud tiles are dropped here, so only Front's tiles reach fronts and only Back's
		// tiles are left for rb.Back further down.
		tiles.Clear ();
		BgMovement front = Background ("Front", 20, cam);
		tk2dSprite[] fronts = tiles.ToArray ();
		tiles.Clear ();
		BgMovement back = Background ("Back", 30, cam);

		// The scripts.
		GameObject game = Obj ("Game");
		SoundManager sound = game.AddComponent<SoundManager> ();
		sound.Bgm = Source (game, "Bgm", 0); // the one music source, GameController.BGM too
		sound.SoundBGM = new[] { Clip ("Bgm1", 0), Clip ("Bgm2", 0) };
		// Clip lengths in seconds: 0.3 for Up and Down, 1 for Fail, 0 for Loop.
		sound.Sound = new[] { Source (game, "Up", 0.3f), Source (game, "Down", 0.3f), Source (game, "Fail", 1), Source (game, "Loop", 0) };
		sound.Boy = Voices (game, "Boy");
		sound.Girl = Voices (game, "Girl");
		sound.Man = Voices (game, "Man");
		sound.Woman = Voices (game, "Woman");

		GameController gc = game.AddComponent<GameController> ();
		// Host.State reports the mode as the index of the first true entry, so the game starts in
		// mode 1.
		gc.gamePlay = new[] { false, true, false, false };
		gc.MainPanel = main;
		gc.TutorialPanel = tutorial;
		gc.SettingPanel = setting;
		gc.ResultPanel = result;
		gc.ContinPanel = contin;
		gc.QuitPanel = quit;
		gc.PausePanel = Panel ("PausePanel", false, false);
		gc.Pause2Panel = Panel ("Pause2Panel", false, false);
		gc.NoInternetPanel = noInternet;
		gc.ScorePanel = scorePanel;
		gc.RestoreSuccess = Dialog ("RestoreSuccess");
		gc.RestoreFail = Dialog ("RestoreFail");
		gc.PS = Dialog ("PurchaseSuccess");
		gc.PF = Dialog ("PurchaseFail");
		gc.PC = Dialog ("PurchaseCancel");
		gc.Rate = Dialog ("Rate");
		gc.Score1T = score;
		gc.Score2T = scoreBg;
		gc.BestScore = UI ("BestScore", result.gameObject).AddComponent<Text> ();
		gc.BGM = sound.Bgm;
		gc.DBGM = new[] { Clip ("Music1", 0), Clip ("Music2", 0) };
		gc.MainButton = mainButton;
		gc.ShowCharacter = UI ("ShowCharacter");
		gc.RemainTime = UI ("RemainTime", contin.gameObject).AddComponent<Text> ();
		gc.RemainScore = UI ("RemainScore", contin.gameObject).AddComponent<Text> ();
		gc.RemainScoreText = UI ("RemainScoreText", contin.gameObject).AddComponent<Text> ();
		gc.CharImage = Img ("CharImage", contin.gameObject);
		gc.LockImage = Img ("LockImage", contin.gameObject);
		// One icon sprite per CHAR_ACCORD position, nine in all, including position 0.
		gc.Icon = Sprites ("Icon", ChangeCharacter.CHAR_ACCORD.Length);
		gc.ReplayTime = UI ("ReplayTime", gc.Pause2Panel.gameObject).AddComponent<Text> ();
		GameObject bar = UI ("Bar", contin.gameObject);
		gc.barOnce = bar.AddComponent<ScaleTarget> ();
		gc.barOnce.mySelf = (RectTransform)bar.transform;
		gc.barOnce.head = (RectTransform)UI ("BarHead", contin.gameObject).transform;

		CharacterMovement cm = rider.AddComponent<CharacterMovement> ();
		cm.maxAvailableWrong = 1;
		cm.TutorialPanel = tutorial;
		cm.UpDownPanel = Panel ("UpDownPanel", true, false);
		// Panel gives a shown, non-fading panel alpha 1, so this one stays active but starts
		// invisible.
		cm.UpDownPanel.alpha = 0;
		cm.Up = Img ("Up", cm.UpDownPanel.gameObject);
		cm.Down = Img ("Down", cm.UpDownPanel.gameObject);
		cm.UpImage = Sprites ("Up", 2);
		cm.DownImage = Sprites ("Down", 2);
		cm.particleObject = Obj ("Particles", rider);
		cm.Cloud = cloud;
		cm.Front = front;
		cm.Back = back;
		cm.Lighting = Anim (Obj ("Lighting"), "Lighting");

		CameraFollow follow = cam.AddComponent<CameraFollow> ();
		// player is a private serialized field, so it is written through Set rather than assigned.
		Set (follow, "player", rider.transform);
		cam.AddComponent<CameraRotation> ().Multipler = Label ("Multipler", "1");

		GenerationLine gl = game.AddComponent<GenerationLine> ();
		Set (gl, "player", rider.transform);
		Set (gl, "line", line);
		gl.count = 10;
		gl.normalLine = new Material { name = "NormalLine" };
		gl.specialLine = new Material { name = "SpecialLine" };
		gl.LineGround = lineGround;
		gl.T1 = Obj ("T1");
		gl.T1S = gl.T1.AddComponent<SpriteRenderer> ();
		gl.T2 = Obj ("T2");
		gl.T2S = gl.T2.AddComponent<SpriteRenderer> ();
		game.AddComponent<CreateMesh> ().MeshObject = meshes;
		game.AddComponent<TrapController> ();

		ScoreManager sm = game.AddComponent<ScoreManager> ();
		sm.Score = score;
		sm.ScoreBg = scoreBg;

		SoundController sc = game.AddComponent<SoundController> ();
		// Takes a copy of the list as it stands; every Source call has already run by this point:
		// Bgm, the four effects and four voice sets of six, 29 sources in all.
		sc.ALLSound = sources.ToArray ();
		sc.SoundButton = Img ("SoundButton", setting.gameObject);
		sc.mainTexture = Sprites ("Sound", 2);
		// Slider ends at x 100 and 500, with the control and main handles starting at the minimum.
		sc.MinimunD = Rect ("SliderMin", setting.gameObject, 100);
		sc.MaximunD = Rect ("SliderMax", setting.gameObject, 500);
		sc.control = Rect ("SliderControl", setting.gameObject, 100);
		sc.mainControl = Rect ("SliderMain", setting.gameObject, 100);

		EvsarixController ec = game.AddComponent<EvsarixController> ();
		EvsarixSetup es = game.AddComponent<EvsarixSetup> ();
		es.callback = ec;
		es.RemoveAdImage = removeAd;
		// The triggers are in the same order as RemoveAdImage, store button first, then restore.
		es.RemoveAdEvent = new[] { removeAd [0].gameObject.AddComponent<EventTrigger> (), removeAd [1].gameObject.AddComponent<EventTrigger> () };
		es.NoInternet = noInternet.gameObject;

		CPSController cps = game.AddComponent<CPSController> ();
		cps.I1 = Leaderboard ("LeaderboardHome", main.gameObject);
		cps.I2 = Leaderboard ("LeaderboardResult", result.gameObject);

		MovingObjectController mo = game.AddComponent<MovingObjectController> ();
		GameObject ufo = Obj ("Ufo");
		mo.ownAnim = ufo.AddComponent<SkeletonAnimation> ();
		mo.object1Rend = ufo.AddComponent<MeshRenderer> ();
		// The UFO's renderer is disabled and the plane and bird start inactive; ObjectLocation
		// keeps the order ufo, plane, bird.
		mo.object1Rend.enabled = false;
		GameObject plane = Obj ("Plane"), bird = Obj ("Bird");
		mo.object2Rend = new[] { plane.AddComponent<SpriteRenderer> (), bird.AddComponent<SpriteRenderer> () };
		plane.SetActive (false);
		bird.SetActive (false);
		mo.cameraLocation = cam.transform;
		mo.ObjectLocation = new[] { ufo.transform, plane.transform, bird.transform };

		RandomBackground rb = game.AddComponent<RandomBackground> ();
		rb.Fronts = fronts;
		// tiles now holds only the three Back tiles, because it was last cleared just before
		// Background("Back").
		rb.Back = tiles.ToArray ();
		rb.up = Obj ("SkyUp").AddComponent<SpriteRenderer> ();
		rb.down = Obj ("SkyDown").AddComponent<SpriteRenderer> ();
		rb.front = new[] { "front0", "front1", "front2" };
		rb.back = new[] { "back0", "back1", "back2" };
		// Three 1×1 textures named ground0 to ground2, matching the three front and back names
		// above.
		rb.ground = new Texture[] { new Texture2D (1, 1, TextureFormat.ARGB32, false) { name = "ground0" }, new Texture2D (1, 1, TextureFormat.ARGB32, false) { name = "ground1" }, new Texture2D (1, 1, TextureFormat.ARGB32, false) { name = "ground2" } };
		rb.upT = Sprites ("SkyUp", 3);
		rb.downT = Sprites ("SkyDown", 3);
		rb.Ground = groundMaterial;

		game.AddComponent<ButtonAction> ().shareScript = game.AddComponent<EventNativePlugin> ();
		ButtonPosition bp = tutorial.gameObject.AddComponent<ButtonPosition> ();
		bp.own = Rect ("UnlockButton", tutorial.gameObject, 0);
		bp.ownPos = Rect ("UnlockButtonHome", tutorial.gameObject, 0);
		// The unlock button and its home spot sit at x 0, and its shown spot sits at x 200.
		bp.Target = Rect ("UnlockButtonShown", tutorial.gameObject, 200);
		UI ("Hint", tutorial.gameObject).AddComponent<LineRotation> ().DelayTime = 1;
		game.AddComponent<ChangeCharacter> ();
		game.AddComponent<ClickDebug> ();
		UI ("DebugRect").AddComponent<DebugUse> ();
	}

	/// <summary>
	/// The parent is set before the position, so x and y are world coordinates.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0){
		GameObject go = new GameObject (name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.position = new Vector3 (x, y, 0);
		return go;
	}

	/// <summary>
	/// Rect casts the object's transform to RectTransform, which relies on the component added
	/// here.
	/// </summary>
	static GameObject UI(string name, GameObject parent = null){
		GameObject go = Obj (name, parent);
		go.AddComponent<RectTransform> ();
		return go;
	}

	static RectTransform Rect(string name, GameObject parent, float x){
		RectTransform rect = (RectTransform)UI (name, parent).transform;
		// Set after parenting, so the world position is (x, 0, 0).
		rect.position = new Vector3 (x, 0, 0);
		return rect;
	}

	static Image Img(string name, GameObject parent = null){
		return UI (name, parent).AddComponent<Image> ();
	}

	static Text Label(string name, string text){
		Text t = UI (name).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	static GameObject Dialog(string name){
		GameObject go = UI (name);
		// Dialogs start inactive; Host.State lists a dialog only while it is active.
		go.SetActive (false);
		return go;
	}

	/// <summary>
	/// A panel; one that fades carries an Animator with "PanelAlpha" (alpha 1 to 0) and
	/// "PanelAlpha2" (0 to 1).
	/// </summary>
	static CanvasGroup Panel(string name, bool shown, bool fades){
		GameObject go = UI (name);
		CanvasGroup panel = go.AddComponent<CanvasGroup> ();
		// Both alpha and the active state follow shown; for example SettingPanel (false, true)
		// starts inactive at alpha 0, ready to fade in.
		panel.alpha = shown ? 1 : 0;
		go.SetActive (shown);
		if (fades) {
			Animator animator = go.AddComponent<Animator> ();
			// Each clip runs FadeTime seconds, and the lambda maps the clip's progress t onto the
			// captured panel's alpha; "PanelAlpha" ends at 0 and "PanelAlpha2" at 1.
			animator.AddClip ("PanelAlpha", FadeTime, t => panel.alpha = 1 - t);
			animator.AddClip ("PanelAlpha2", FadeTime, t => panel.alpha = t);
		} else {
			// A panel without fades is shown or hidden by its active state alone, so TutorialPanel
			// (false, false) ends up inactive with alpha 1.
			panel.alpha = 1;
		}
		return panel;
	}

	static Animation Anim(GameObject go, params string[] clips){
		Animation animation = go.AddComponent<Animation> ();
		foreach (string clip in clips)
			animation [clip].speed = 1;
		return animation;
	}

	static Sprite[] Sprites(string name, int count){
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites [i] = new Sprite { name = name + i };
		return sprites;
	}

	static AudioClip Clip(string name, float length){
		return new AudioClip { name = name, length = length };
	}

	static AudioSource Source(GameObject host, string name, float length){
		AudioSource source = host.AddComponent<AudioSource> ();
		source.clip = Clip (name, length);
		// Each source is recorded so SoundController can collect it later.
		sources.Add (source);
		return source;
	}

	static AudioSource[] Voices(GameObject host, string name){
		AudioSource[] voices = new AudioSource[6];
		for (int i = 0; i < voices.Length; i++)
			voices [i] = Source (host, name + i, 1.5f);
		return voices;
	}

	static BgMovement Background(string name, float speed, GameObject cam){
		GameObject go = Obj (name, null, 0, 5);
		BgMovement bg = go.AddComponent<BgMovement> ();
		bg.speed = speed;
		bg.MainCamera = cam.transform;
		// The tile spacing of 20 matches the x offsets given to the tiles below.
		bg.SpiritDistacne = 20;
		bg.valueAvailable = -30;
		bg.ChildObject = new Transform[3];
		for (int i = 0; i < bg.ChildObject.Length; i++) {
			// Tile x is i*20−20, so the three tiles sit at −20, 0 and 20 under a parent at (0, 5).
			GameObject tile = Obj (name + "Tile" + i, go, i * 20 - 20, 5);
			tiles.Add (tile.AddComponent<tk2dSprite> ());
			bg.ChildObject [i] = tile.transform;
		}
		return bg;
	}

	static LeaderBoardImage Leaderboard(string name, GameObject parent){
		Image image = Img (name, parent);
		LeaderBoardImage lb = image.gameObject.AddComponent<LeaderBoardImage> ();
		// Four sprites per leaderboard button, named from name0 to name3.
		lb.LeaderboardSprite = Sprites (name, 4);
		lb.ownImage = image;
		return lb;
	}

	/// <summary>
	/// A [SerializeField] private field, as the scene file sets it.
	/// </summary>
	static void Set(object target, string field, object value){
		// With Instance and NonPublic, GetField finds only a field declared on the target's own
		// runtime type; a wrong name makes GetField return null, so the SetValue call throws a
		// NullReferenceException.
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (target, value);
	}
}
