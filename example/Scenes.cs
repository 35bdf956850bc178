/*
 * Registers one builder per scene with the engine, and its position in the list is its build
 * index, so Program's LoadScene(0) runs Splash. A builder runs only when its scene loads; it
 * creates root objects and their children and assigns the scripts' fields directly. The scripts'
 * Awake and Start come in the next frame, after all the wiring is done. Helpers make UI objects
 * with a RectTransform, physics bodies with a Rigidbody and a box Collider, and bare position
 * markers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's four scenes in build order, built in code as Unity would load them, with the scripts'
/// public fields wired. There is no art: images and clips are blank placeholders.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Loading by name looks up these strings, and a name not listed gives index -1, which
		// LoadScene rejects.
		Engine.AddScene("splash", Splash);
		Engine.AddScene("menu", Menu);
		Engine.AddScene("loading", Loading);
		Engine.AddScene("demo city", City);
	}

	static T UI<T>(string name, Transform parent) where T : Component
	{
		// The RectTransform lets Graphic.rectTransform cast it, and with a null parent the object
		// is a scene root.
		GameObject go = new GameObject(name, typeof(RectTransform));
		// The parent is set after creation and the local position stays zero, so the child sits at
		// its parent's position.
		go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}

	static void Splash()
	{
		Image background = UI<Image>("Background", null);
		StartLoading loading = background.gameObject.AddComponent<StartLoading>();
		loading.backGround = background;
		loading.loadingText = UI<Text>("LoadingText", background.transform);
		loading.circleLoad = UI<Image>("CircleLoad", background.transform);
		loading.animSpeed = 0.005f;
		new GameObject("Resizer").AddComponent<UIResizer>();
		new GameObject("Ads").AddComponent<AdsetusManager>().appKey = "example-app-key";
		new GameObject("Flurry").AddComponent<FlurryManager>().flurryID = "example-flurry-id";
	}

	static void Menu()
	{
		Image background = UI<Image>("Background", null);
		Menu_1 menu = background.gameObject.AddComponent<Menu_1>();
		Transform t = background.transform;
		menu.logo = UI<Image>("Logo", t);
		menu.start = UI<Button>("Start", t);
		menu.options = UI<Button>("Options", t);
		menu.quit = UI<Button>("Quit", t);
		menu.optionPanel = UI<Image>("OptionPanel", t);
		// From here on the controls are children of the option panel, so deactivating that panel
		// makes them inactive too.
		t = menu.optionPanel.transform;
		menu.musicLevel = UI<Slider>("MusicLevel", t);
		menu.volumeText = UI<Text>("VolumeText", t);
		menu.graphic = UI<Toggle>("Graphic", t);
		menu.blur = UI<Toggle>("Blur", t);
		menu.mute = UI<Toggle>("Mute", t);
		// The music player is a separate root object, not a child of Background.
		menu.musicPlayer = new GameObject("MusicPlayer").AddComponent<AudioSource>();
		menu.musicPlayer.clip = new AudioClip { name = "Menu music" };
	}

	static void Loading()
	{
		Image background = UI<Image>("Background", null);
		LoadGameScene loader = background.gameObject.AddComponent<LoadGameScene>();
		loader.loadingText = UI<Text>("LoadingText", background.transform);
		loader.loadBar = UI<Slider>("LoadBar", background.transform);
		loader.checkConnection = UI<Image>("CheckConnection", background.transform);
		loader.clip = new AudioClip { name = "Loading music" };
		loader.animSpeed = 0.005f;
		new GameObject("LoadingPlayer").AddComponent<AudioSource>();
	}

	static void City()
	{
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		UIController ui = canvas.AddComponent<UIController>();
		ui.count = UI<Text>("Score", canvas.transform);
		ui.count.text = "0";
		ui.pausePanel = UI<Image>("PausePanel", canvas.transform).gameObject;
		// The pause panel starts hidden, and its children are inactive along with it.
		ui.pausePanel.SetActive(false);
		Image pad = UI<Image>("Stick", canvas.transform);
		// ScreenPointToLocalPointInRectangle subtracts the pad's position, so for this pad a touch
		// at (250, 230) becomes (50, 30).
		pad.transform.position = new Vector3(200, 200, 0);
		pad.rectTransform.sizeDelta = new Vector2(200, 200);
		UI<Image>("Knob", pad.transform).rectTransform.sizeDelta = new Vector2(100, 100);

		Player player = new GameObject("Player", typeof(Rigidbody), typeof(Animation)).AddComponent<Player>();
		player.GetComponent<Rigidbody>().mass = 4;
		// The Stick sits on the pad object, where Program's touch and drag commands find it.
		player.stick = pad.gameObject.AddComponent<Stick>();
		player.canvas = ui;
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.transform.SetParent(player.transform);
		// The camera is parented first, so this world position becomes a local offset from the
		// player, which is at the origin, and the camera then follows the player.
		camera.transform.position = new Vector3(0, 2, -3);
		camera.transform.localEulerAngles = new Vector3(10, 0, 0);

		// A y of 0.75 is half the 1.5 height, where Physics.Step rests a box on the ground; the
		// bus at 1 and the crates at 1 are likewise half their heights.
		Vehicle car = Body("Car", new Vector3(0, 0.75f, 20), 100, new Vector3(4, 1.5f, 2), typeof(ConstantForce), typeof(Vehicle)).GetComponent<Vehicle>();
		// Turned 90 degrees about y, the car's forward points along +x, the line from CarStart to
		// CarEnd.
		car.transform.localEulerAngles = new Vector3(0, 90, 0);
		car.start = Marker("CarStart", -20, 20);
		car.end = Marker("CarEnd", 20, 20);
		// The bus is not turned and runs along z at x -30, and its box is 8 long on that axis.
		VehicleZ bus = Body("Bus", new Vector3(-30, 1, 0), 100, new Vector3(2.5f, 2, 8), typeof(ConstantForce), typeof(VehicleZ)).GetComponent<VehicleZ>();
		bus.start = Marker("BusStart", -30, -20);
		bus.end = Marker("BusEnd", -30, 20);
		car.gameObject.tag = bus.gameObject.tag = "Vehicle";

		// The civilian has no Rigidbody or Collider, so physics never moves it and raycasts pass
		// through it.
		new GameObject("Civilian", typeof(Animator), typeof(Civilian)).transform.position = new Vector3(6, 0, 10);
		Body("Crate", new Vector3(0, 1, 4), 2, new Vector3(2, 2, 2));
		// Crate spans z 3 to 5 and BigCrate spans 5.5 to 7.5, leaving half a unit between them.
		Body("BigCrate", new Vector3(0, 1, 6.5f), 5, new Vector3(2, 2, 2));
		Body("SideCrate", new Vector3(5, 1, 0), 3, new Vector3(2, 2, 2));
	}

	static GameObject Body(string name, Vector3 position, float mass, Vector3 size, params Type[] components)
	{
		// The given components are added before the Rigidbody and the Collider, so a script passed
		// here comes before its body in component order; all of them exist before any Awake runs.
		GameObject go = new GameObject(name, components);
		go.transform.position = position;
		go.AddComponent<Rigidbody>().mass = mass;
		go.AddComponent<Collider>().size = size;
		return go;
	}

	static GameObject Marker(string name, float x, float z)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, z);
		return go;
	}
}
