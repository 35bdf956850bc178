/*
 * Runs the example's scenes frame by frame on a test engine and checks each behaviour by its
 * numbers: sizes, positions, volumes, forces and frame counts. Every test starts from a fresh
 * engine and empty PlayerPrefs. It loads a scene by build index with Load, advances time with
 * Frames or Until, and reaches objects through Script or Get. Input axes, Time.timeScale and
 * Screen are set directly to stand in for a player.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, then the branches they rest on, through the example's scenes.
public class JobTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this constructor resets the shared state
	/// before every test.
	/// </summary>
	public JobTests()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Scenes.Register();
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Engine.Frame();
	}

	/// <summary>
	/// Stops once done returns true, or after 3600 frames so that a condition that never holds
	/// cannot hang the run. The caller must check the outcome itself.
	/// </summary>
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 3600 && !done(); i++)
			Engine.Frame();
	}

	/// <summary>
	/// Unity finishes a LoadScene only on the next frame, so one frame runs before the caller looks
	/// for the scene's objects.
	/// </summary>
	static void Load(int scene)
	{
		SceneManager.LoadScene(scene);
		Frames(1);
	}

	static T Script<T>() where T : Object
	{
		// Returns null when there is no such object, so Assert.NotNull doubles as a check that a
		// scene has loaded.
		return Object.FindObjectsOfType<T>().FirstOrDefault();
	}

	static T Get<T>(string name)
	{
		return Program.Find(name).GetComponent<T>();
	}

	static PointerEventData Click(string name)
	{
		// Only the raycast target is filled in, which is all the menu's click handler needs to
		// tell a click on the panel from a click elsewhere.
		return new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = Program.Find(name) } };
	}

	static void Near(float x, float y, Vector2 v)
	{
		// Each axis gets a tolerance of 0.01, so an expected 426 rejects 426.67. That makes the
		// 1280-wide layout check prove the third of the width is truncated.
		Assert.True(Math.Abs(v.x - x) < 0.01f && Math.Abs(v.y - y) < 0.01f, v + " is not " + x + ", " + y);
	}

	[Fact]
	public void SplashPulsesTheLabelThenFadesAndLoadsTheMenu()
	{
		Load(0);
		Text label = Get<Text>("LoadingText");
		Image background = Get<Image>("Background");
		Near(480, 135, label.rectTransform.sizeDelta);
		Near(192, 192, Get<RectTransform>("CircleLoad").sizeDelta);
		float low = 2, high = 0;
		// Over 179 frames the label's scale must reach 1 at its lowest and about 1.2 at its
		// highest, while the background stays fully opaque.
		for (int i = 1; i < 180; i++)
		{
			Engine.Frame();
			low = Math.Min(low, label.rectTransform.localScale.x);
			high = Math.Max(high, label.rectTransform.localScale.x);
		}
		Assert.InRange(low, 0.99f, 1);
		Assert.InRange(high, 1.19f, 1.21f);
		Assert.Equal(1, background.color.a);
		// After 50 more frames the fade is half done, at alpha 0.5. After another 52 frames the
		// menu scene is up.
		Frames(50);
		Assert.Equal(0.5f, background.color.a, 2);
		Frames(52);
		Assert.NotNull(Script<Menu_1>());
	}

	[Fact]
	public void ResizerAndAdManagerStayThroughEverySceneLoad()
	{
		Load(0);
		UIResizer resizer = Script<UIResizer>();
		AdsetusManager ads = Script<AdsetusManager>();
		string key = ads.appKey;
		for (int scene = 1; scene <= 3; scene++)
		{
			Load(scene);
			// Unity objects test false once destroyed, so this proves both survived each scene
			// load.
			Assert.True(resizer && ads);
		}
		Assert.Equal(key, ads.appKey);
	}

	[Fact]
	public void FlurryStartsItsSessionThroughTheJavaBridge()
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Load(0);
		// The console is restored before the assert, so a failure still reports normally. The
		// bridge call shows up only as logged text.
		Console.SetOut(console);
		Assert.Contains("com.flurry.android.FlurryAgent$Builder.withLogEnabled.build(com.unity3d.player.UnityPlayer.currentActivity, "
			+ Script<FlurryManager>().flurryID + ")", log.ToString());
	}

	[Fact]
	public void FirstMenuStartCountsTheLaunchAndKeepsPlayingAtAThird()
	{
		Load(1);
		Menu_1 menu = Script<Menu_1>();
		Assert.Equal(1, PlayerPrefs.GetInt("StartsCount"));
		Assert.Equal(0.33f, menu.musicLevel.value);
		Assert.Equal(0.33f, menu.musicPlayer.volume);
		Assert.True(menu.musicPlayer.isPlaying);
		Load(2);
		// The music player must survive the move to the loading scene.
		Assert.True(menu.musicPlayer);
	}

	[Fact]
	public void SliderSetsAndSavesTheVolumeForTheNextLaunch()
	{
		Load(1);
		Script<Menu_1>().musicLevel.value = 0.8f;
		Assert.Equal(0.8f, Script<Menu_1>().musicPlayer.volume);
		// PlayerPrefs is not cleared here, which imitates a second launch that keeps the saved
		// slider value.
		Engine.Reset();
		Scenes.Register();
		Load(1);
		Assert.Equal(0.8f, Script<Menu_1>().musicPlayer.volume);
	}

	[Fact]
	public void MenuLaysOutLogoButtonsAndOptionsFromTheScreenSize()
	{
		Load(1);
		var layout = new[] { ("Logo", 960, 270, 480, -135), ("Start", 480, 180, 240, 450), ("Options", 480, 180, 240, 270),
			("Quit", 480, 180, 240, 90), ("OptionPanel", 640, 1080, 320, 0), ("MusicLevel", 512, 108, 0, 135), ("VolumeText", 512, 90, 0, 279),
			("Graphic", 512, 108, 0, -135), ("Blur", 512, 108, 0, -243), ("Mute", 512, 108, 0, -351) };
		foreach (var (name, width, height, x, y) in layout)
		{
			Near(width, height, Get<RectTransform>(name).sizeDelta);
			Near(x, y, Get<RectTransform>(name).anchoredPosition);
		}
		// At the default screen the option panel is 640 wide and sits at x 320, so it starts off
		// to the right and closed.
		Assert.False(Script<Menu_1>().optionsEnabled);
	}

	[Fact]
	public void OptionsSlidesThePanelOpenAndAClickElsewhereClosesIt()
	{
		Load(1);
		Menu_1 menu = Script<Menu_1>();
		menu.Options();
		// The slide takes 64 frames: after 63 it is still closed, and on the 64th the flag flips
		// and the panel has moved from 320 to -320.
		Frames(63);
		Assert.False(menu.optionsEnabled);
		Frames(1);
		Assert.True(menu.optionsEnabled);
		Near(-320, 0, menu.optionPanel.rectTransform.anchoredPosition);
		// A click on anything but the panel closes an open panel, and the slide back also takes 64
		// frames.
		menu.OnPointerClick(Click("Logo"));
		Frames(64);
		Assert.False(menu.optionsEnabled);
		Near(320, 0, menu.optionPanel.rectTransform.anchoredPosition);
	}

	[Fact]
	public void OptionsIgnoresPressesWhileSlidingAndClicksOnThePanelItself()
	{
		Load(1);
		Menu_1 menu = Script<Menu_1>();
		menu.Options();
		Frames(10);
		// The press on frame 10 is ignored, so the opening still ends at 10 + 53 + 1 = 64 frames.
		menu.Options();
		Frames(53);
		Assert.False(menu.optionsEnabled);
		Frames(1);
		Assert.True(menu.optionsEnabled);
		// A click on the panel itself leaves it open.
		menu.OnPointerClick(Click("OptionPanel"));
		Frames(64);
		Assert.True(menu.optionsEnabled);
		menu.Options();
		Frames(64);
		Assert.False(menu.optionsEnabled);
		Near(320, 0, menu.optionPanel.rectTransform.anchoredPosition);
	}

	[Fact]
	public void StartGameLoadsTheLoadingSceneAndQuitEndsTheProgram()
	{
		Load(1);
		Menu_1 menu = Script<Menu_1>();
		menu.Quit();
		Assert.True(Engine.quit);
		menu.StartGame();
		Assert.NotNull(Script<LoadGameScene>());
	}

	[Fact]
	public void FirstLoadingShowsFiveThenFiftyThenLoadsTheCityEvenWhilePaused()
	{
		Load(1);
		AudioSource music = Script<Menu_1>().musicPlayer;
		Script<Menu_1>().StartGame();
		Frames(1);
		LoadGameScene loader = Script<LoadGameScene>();
		// The loading scene plays the same clip the menu player had.
		Assert.Same(loader.clip, music.clip);
		Near(1536, 135, loader.loadBar.GetComponent<RectTransform>().sizeDelta);
		Near(0, 135, loader.loadBar.GetComponent<RectTransform>().anchoredPosition);
		Near(528, 297, loader.loadingText.rectTransform.anchoredPosition);
		Assert.False(loader.checkConnection.gameObject.activeSelf);
		loader.checkConnection.gameObject.SetActive(true);
		loader.DisableCheckConnect();
		Assert.False(loader.checkConnection.gameObject.activeSelf);
		// With time frozen the bar must still advance, because the loading runs on frame counts
		// rather than scaled time.
		Time.timeScale = 0;
		// With StartsCount at zero the first launch shows 5 for 299 frames, jumps to 50 on frame
		// 300, and loads the city 241 frames later.
		Frames(299);
		Assert.Equal(5, loader.loadBar.value);
		Frames(1);
		Assert.Equal(50, loader.loadBar.value);
		Frames(4 * 60 + 1);
		Assert.NotNull(Script<Player>());
	}

	[Fact]
	public void LaterLoadingClimbsByZeroToNineAFrameToTheCity()
	{
		// A nonzero StartsCount takes the loading scene down its later-launch branch.
		PlayerPrefs.SetInt("StartsCount", 1);
		Load(1);
		Script<Menu_1>().StartGame();
		Frames(1);
		Slider bar = Script<LoadGameScene>().loadBar;
		float last = 0;
		Until(() =>
		{
			Assert.InRange(bar.value - last, 0, 9);
			last = bar.value;
			return Script<Player>() != null;
		});
		// Each step adds 0 to 9, so a bar at 99 can end at up to 99 + 9 = 108.
		Assert.InRange(last, 100, 108);
	}

	[Fact]
	public void ScreenChangeRaisesResizeOnceAndTheMenuLaysOutAgain()
	{
		Load(0);
		Load(1);
		int raised = 0;
		// Two frames after the resolution change the event must have fired exactly once.
		UIResizer.UIChanges count = () => raised++;
		UIResizer.UIResize += count;
		Screen.SetResolution(1280, 720, true);
		Frames(2);
		UIResizer.UIResize -= count;
		Assert.Equal(1, raised);
		// At 1280×720 the logo is half the width and a quarter of the height, 640×180, placed at
		// half its size (320, -90). The panel is a third of the width, 1280 / 3 = 426.67,
		// truncated to 426, with x at 213.
		Near(640, 180, Get<RectTransform>("Logo").sizeDelta);
		Near(320, -90, Get<RectTransform>("Logo").anchoredPosition);
		Near(426, 720, Get<RectTransform>("OptionPanel").sizeDelta);
		Near(213, 0, Get<RectTransform>("OptionPanel").anchoredPosition);
	}

	[Fact]
	public void StickGivesHalfForAFingerHalfwayToThePadsEdge()
	{
		Load(3);
		Stick stick = Script<Stick>();
		// A press at (250, 200) must give horizontal 0.5, vertical 0 and a knob offset of 25.
		stick.OnPointerDown(new PointerEventData { position = new Vector2(250, 200) });
		Assert.Equal(0.5f, stick.Horizontal(), 3);
		Assert.Equal(0, stick.Vertical());
		Near(25, 0, Get<RectTransform>("Knob").anchoredPosition);
	}

	[Fact]
	public void StickCutsLongPullsToLengthOneAndFallsBackToTheKeys()
	{
		Load(3);
		Stick stick = Script<Stick>();
		Input.SetAxis("Horizontal", -1);
		Input.SetAxis("Vertical", 0.25f);
		stick.OnDrag(new PointerEventData { position = new Vector2(300, 300) });
		// A diagonal pull beyond the pad is scaled to length one, so each axis is 1 / √2 ≈ 0.71.
		Assert.Equal(0.71f, stick.Horizontal(), 2);
		Assert.Equal(0.71f, stick.Vertical(), 2);
		// Once the finger lifts, the stick reports the keyboard axes again and the knob returns to
		// the centre.
		stick.OnPointerUp(null);
		Assert.Equal(-1, stick.Horizontal());
		Assert.Equal(0.25f, stick.Vertical());
		Near(0, 0, Get<RectTransform>("Knob").anchoredPosition);
	}

	[Fact]
	public void VerticalWalksEightUnitsASecondAndHorizontalTurnsFiveDegreesAFrame()
	{
		Load(3);
		Transform player = Script<Player>().transform;
		Animation animation = player.GetComponent<Animation>();
		Input.SetAxis("Vertical", 1);
		Frames(60);
		// Sixty frames at full forward move the player 8 units along z.
		Assert.Equal(8, player.position.z, 2);
		Assert.Equal("Run", animation.playing);
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 1);
		Frames(18);
		// Eighteen frames at five degrees each turn the player 18 × 5 = 90 degrees. Turning alone
		// plays Idle, not Run.
		Assert.Equal(90, player.localEulerAngles.y, 2);
		Assert.Equal("Idle", animation.playing);
	}

	[Fact]
	public void JumpLiftsThePlayerWhoLandsAndRunsAgainAfterASecond()
	{
		Load(3);
		Player player = Script<Player>();
		Rigidbody body = player.GetComponent<Rigidbody>();
		player.Jump();
		// The jump sets the vertical speed to 20 / mass. A second Jump in the air leaves it
		// unchanged, so the speed does not add up.
		Assert.Equal(20 / body.mass, body.velocity.y, 3);
		player.Jump();
		Assert.Equal(20 / body.mass, body.velocity.y, 3);
		Input.SetAxis("Vertical", 1);
		Frames(30);
		Assert.True(player.transform.position.y > 0.5f);
		Assert.Equal("Jump", player.GetComponent<Animation>().playing);
		// By 70 frames after the jump the player is back at ground level and running.
		Frames(40);
		Assert.Equal(0, player.transform.position.y);
		Assert.Equal("Run", player.GetComponent<Animation>().playing);
	}

	[Fact]
	public void AttackPushesTheCrateInFrontAndScoresItsMassTimesOneToFour()
	{
		Load(3);
		Player player = Script<Player>();
		Rigidbody crate = Get<Rigidbody>("Crate");
		player.Attack();
		Assert.Equal("Attack Front", player.GetComponent<Animation>().playing);
		// The push sets the crate's speed to 50 / mass, pointing forward along z.
		Assert.Equal(50 / crate.mass, crate.velocity.magnitude, 3);
		Assert.True(crate.velocity.z > 0);
		// The score must equal the crate's mass times some k from 1 to 4, truncated to an integer.
		Assert.Contains(int.Parse(Get<Text>("Score").text), Enumerable.Range(1, 4).Select(k => (int)(crate.mass * k)));
		Input.SetAxis("Vertical", 1);
		player.Jump();
		Frames(60);
		// For 60 frames after the attack the player cannot move, even with forward held and a jump
		// pressed. Movement resumes on frame 61.
		Assert.Equal(0, player.transform.position.z);
		Frames(1);
		Assert.True(player.transform.position.z > 0);
	}

	[Fact]
	public void AttackPushesAVehicleForNoScoreAndNothingOutOfReach()
	{
		Load(3);
		Player player = Script<Player>();
		Rigidbody car = Get<Rigidbody>("Car");
		// This places the player at z 14, level with the car's x, so the car counts as in front
		// and in reach.
		player.transform.position = new Vector3(car.transform.position.x, 0, 14);
		Vector3 before = car.velocity;
		player.Attack();
		// The car's speed changes by 1000 / mass, and hitting a vehicle adds nothing to the score.
		Assert.Equal(1000 / car.mass, (car.velocity - before).magnitude, 2);
		Assert.Equal("0", Get<Text>("Score").text);
		player.transform.position = new Vector3(0, 0, -20);
		// 61 frames lets the attack hold from the first attack run out before the second one.
		Frames(61);
		player.Attack();
		Assert.Equal("0", Get<Text>("Score").text);
	}

	[Fact]
	public void RiseTurnsThePlayerUpright()
	{
		Load(3);
		Player player = Script<Player>();
		player.transform.Rotate(20, 45, 10);
		player.Rise();
		Assert.True(player.transform.localEulerAngles == Vector3.zero);
	}

	[Fact]
	public void PauseFreezesTimeBehindThePanelAndContinueResumes()
	{
		Load(3);
		UIController ui = Script<UIController>();
		ui.Pause();
		Assert.Equal(0, Time.timeScale);
		Assert.True(ui.pausePanel.activeSelf);
		ui.Continue();
		Assert.Equal(1, Time.timeScale);
		Assert.False(ui.pausePanel.activeSelf);
	}

	[Fact]
	public void RestartReloadsTheCityAndMenuLeavesTheNextGameRunning()
	{
		Load(3);
		UIController ui = Script<UIController>();
		ui.Pause();
		ui.Restart();
		Assert.Equal(1, Time.timeScale);
		// Restart reloads the scene, so a new UIController replaces the old one and time runs
		// again at scale 1.
		Assert.NotSame(ui, Script<UIController>());
		Script<UIController>().Pause();
		Script<UIController>().Menu();
		Frames(1);
		Script<Menu_1>().StartGame();
		Until(() => Script<Player>() != null);
		Input.SetAxis("Vertical", 1);
		Frames(30);
		// Leaving the paused game through the menu must not leave the next game frozen: 30 frames
		// of forward move the player more than 3 units.
		Assert.True(Script<Player>().transform.position.z > 3);
	}

	[Fact]
	public void VehiclesDriveToAndFroAndReverseWhenStuck()
	{
		Load(3);
		ConstantForce car = Get<ConstantForce>("Car"), bus = Get<ConstantForce>("Bus");
		Assert.Equal(1000, car.relativeForce.z);
		Assert.True(car.GetComponent<Rigidbody>().velocity.x > 0);
		// Car and bus reverse after passing 20 on their own axes, the car along x and the bus
		// along z.
		Until(() => car.transform.position.x > 20 && bus.transform.position.z > 20);
		Frames(1);
		Assert.Equal(-1000, car.relativeForce.z);
		Assert.Equal(-800, bus.relativeForce.z);
		Rigidbody body = car.GetComponent<Rigidbody>();
		// The huge mass and zero speed pin both vehicles in place, making them count as stuck.
		body.transform.position = new Vector3(0, 0.75f, 20);
		body.velocity = Vector3.zero;
		body.mass = 1e9f;
		Rigidbody busBody = bus.GetComponent<Rigidbody>();
		busBody.transform.position = new Vector3(-30, 0.75f, 0);
		busBody.velocity = Vector3.zero;
		busBody.mass = 1e9f;
		// A stuck vehicle keeps its force for 120 frames and reverses on frame 121. One frame
		// later it has not flipped back, so the reversal happens once.
		Frames(120);
		Assert.Equal(-1000, car.relativeForce.z);
		Assert.Equal(-800, bus.relativeForce.z);
		Frames(1);
		Assert.Equal(1000, car.relativeForce.z);
		Assert.Equal(800, bus.relativeForce.z);
		Frames(1);
		Assert.Equal(1000, car.relativeForce.z);
		Assert.Equal(800, bus.relativeForce.z);
	}

	[Fact]
	public void CivilianIdlesFourSecondsThenWavesFour()
	{
		Load(3);
		Animator animator = Get<Animator>("Civilian");
		// The civilian's states switch at frames 240 and 480, so checks at 120, 360 and 600 each
		// fall mid-phase.
		Frames(120);
		Assert.Equal((int)CivilianAnimation.Idle, animator.GetInteger("State"));
		Frames(240);
		Assert.Equal((int)CivilianAnimation.Wave, animator.GetInteger("State"));
		Frames(240);
		Assert.Equal((int)CivilianAnimation.Idle, animator.GetInteger("State"));
	}

	[Fact]
	public void ReturnToTheMenuKeepsTheFirstPlayerAndDestroysTheSecond()
	{
		Load(1);
		AudioSource kept = Script<Menu_1>().musicPlayer;
		Load(1);
		Menu_1 menu = Script<Menu_1>();
		// The second menu load counts a second start and keeps only the first music player.
		Assert.Equal(2, PlayerPrefs.GetInt("StartsCount"));
		Assert.Same(kept, menu.musicPlayer);
		Assert.Single(Object.FindObjectsOfType<AudioSource>());
		menu.musicLevel.value = 0.5f;
		Assert.Equal(0.5f, kept.volume);
		SceneManager.LoadScene(1);
		// Removing and re-adding kept changes its place in Engine.components before the next
		// frame. The menu must still keep that same player.
		Engine.components.Remove(kept);
		Engine.components.Add(kept);
		Frames(1);
		Assert.Same(kept, Script<Menu_1>().musicPlayer);
	}
}
