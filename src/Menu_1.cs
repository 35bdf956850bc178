/*
 * Runs the main menu. Start counts launches in PlayerPrefs, seeds the default volume on the first
 * launch, and settles on one music AudioSource that survives scene loads, binding the volume
 * slider to it and to the saved preference. ResizeUI lays out the logo, buttons and a side options
 * panel from the screen size and is re-run by UIResizer. The panel slides in and out through
 * coroutines; isWorked blocks a second slide while one runs, and optionsEnabled records whether
 * the panel is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Menu_1 : MonoBehaviour, IPointerClickHandler
{
	public Button start;
	public Button options;
	public Button quit;
	public Image optionPanel;
	public Image logo;
	public Slider musicLevel;
	public Text volumeText;
	public Toggle graphic;
	public Toggle blur;
	public Toggle mute;
	public bool optionsEnabled;
	public bool isWorked;
    public AudioSource musicPlayer;
    
	void OnEnable()
	{
		UIResizer.UIResize += ResizeUI;
	}

	void OnDisable()
	{
		UIResizer.UIResize -= ResizeUI;
	}
	// Use this for initialization
	void Start ()
	{
        // GetInt returns 0 for a missing key, so the first launch stores 1.
        PlayerPrefs.SetInt("StartsCount", PlayerPrefs.GetInt("StartsCount") + 1);

        if (PlayerPrefs.GetInt("StartsCount") == 1)
            PlayerPrefs.SetFloat("MusicVolume", 0.33f);

        Debug.Log(PlayerPrefs.GetInt("StartsCount"));

        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();

        // When this scene's musicPlayer is the only source, it is kept across scene loads and
        // becomes the shared player.
        if (audioSources.Length == 1)
        {
            DontDestroyOnLoad(musicPlayer.gameObject);

            // The saved volume is pushed into the slider before the listener is added, so this
            // assignment does not trigger a save.
            musicPlayer.volume = musicLevel.value = PlayerPrefs.GetFloat("MusicVolume");
            musicLevel.onValueChanged.AddListener(delegate (float value)
            {
                musicPlayer.volume = value;

                // Saves the slider's value, which at this point equals the value passed to the
                // listener.
                PlayerPrefs.SetFloat("MusicVolume", musicLevel.value);
            });

            // Play is skipped when the player is already playing, so music carried over from an
            // earlier scene continues without restarting.
            if (!musicPlayer.isPlaying)
                musicPlayer.Play();
        }
        else
        {
            // With more than one source, this scene's own player is destroyed and the kept one,
            // at whichever index FindObjectsOfType returns it, becomes the player.
            Destroy(musicPlayer.gameObject);

            // Of the first two sources found, takes whichever is not the one just marked for
            // destruction.
            musicPlayer = audioSources[0] == musicPlayer ? audioSources[1] : audioSources[0];

            musicPlayer.volume = musicLevel.value = PlayerPrefs.GetFloat("MusicVolume");
            musicLevel.onValueChanged.AddListener(delegate (float value)
            {
                musicPlayer.volume = value;

                PlayerPrefs.SetFloat("MusicVolume", musicLevel.value);
            });

            if (!musicPlayer.isPlaying)
                musicPlayer.Play();
        }

        // Runs after the player setup; it also marks the options panel as closed.
        ResizeUI();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log(eventData.pointerCurrentRaycast.gameObject);

        // A click anywhere other than the panel itself closes the open panel.
        if (!eventData.pointerCurrentRaycast.gameObject.Equals(optionPanel.gameObject) && optionsEnabled)
            StartCoroutine(CloseOptions());
    }

    public void ResizeUI()
	{
		// On 1920x1080 the logo is 960x270 at (480, -135), offset by half its own size. Sizes use
		// integer division of the screen dimensions.
		logo.rectTransform.sizeDelta = new Vector2(Screen.width / 2, Screen.height / 4);
        logo.rectTransform.anchoredPosition = new Vector2(logo.rectTransform.sizeDelta.x / 2, -logo.rectTransform.sizeDelta.y / 2);

		start.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / 4, Screen.height / 6);
		options.GetComponent<RectTransform>().sizeDelta = quit.GetComponent<RectTransform>().sizeDelta = start.GetComponent<RectTransform>().sizeDelta;

		// Buttons are 480x180 on 1920x1080 and stack downward by one button height: start at (240,
		// 450), options at (240, 270), quit at (240, 90).
		start.GetComponent<RectTransform>().anchoredPosition = new Vector2(start.GetComponent<RectTransform>().sizeDelta.x / 2, Screen.height / 2 - start.GetComponent<RectTransform>().sizeDelta.y / 2);
		options.GetComponent<RectTransform>().anchoredPosition = start.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, options.GetComponent<RectTransform>().sizeDelta.y);
		quit.GetComponent<RectTransform>().anchoredPosition = options.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, quit.GetComponent<RectTransform>().sizeDelta.y);

		optionPanel.rectTransform.sizeDelta = new Vector2(Screen.width / 3, Screen.height);
		// An x of half the panel width is the closed position that CloseOptions slides back to;
		// OpenOptions stops at minus half the width. On 1920x1080 that is 320 and -320.
		optionPanel.rectTransform.anchoredPosition = new Vector2(optionPanel.rectTransform.sizeDelta.x / 2, 0);
        
		// Controls take 80% of the panel width: on 1920x1080 the slider is 512x108 at (0, 135),
		// the label sits above it at (0, 279), and the toggles run down from (0, -135) in steps of
		// 108.
		musicLevel.GetComponent<RectTransform>().sizeDelta = new Vector2(optionPanel.rectTransform.sizeDelta.x - optionPanel.rectTransform.sizeDelta.x * 0.2f, optionPanel.rectTransform.sizeDelta.y / 10);
		musicLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (optionPanel.rectTransform.sizeDelta.y / 8));

		volumeText.rectTransform.sizeDelta = new Vector2(optionPanel.rectTransform.sizeDelta.x - optionPanel.rectTransform.sizeDelta.x * 0.2f, optionPanel.rectTransform.sizeDelta.y / 12);
		volumeText.rectTransform.anchoredPosition = musicLevel.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, volumeText.rectTransform.sizeDelta.y + musicLevel.GetComponent<RectTransform>().sizeDelta.y / 2);

		graphic.GetComponent<RectTransform>().sizeDelta = new Vector2(optionPanel.rectTransform.sizeDelta.x - optionPanel.rectTransform.sizeDelta.x * 0.2f, optionPanel.rectTransform.sizeDelta.y / 10);
		graphic.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(optionPanel.rectTransform.sizeDelta.y / 8));

		blur.GetComponent<RectTransform>().sizeDelta = new Vector2(optionPanel.rectTransform.sizeDelta.x - optionPanel.rectTransform.sizeDelta.x * 0.2f, optionPanel.rectTransform.sizeDelta.y / 10);
		blur.GetComponent<RectTransform>().anchoredPosition = graphic.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, blur.GetComponent<RectTransform>().sizeDelta.y);

		mute.GetComponent<RectTransform>().sizeDelta = new Vector2(optionPanel.rectTransform.sizeDelta.x - optionPanel.rectTransform.sizeDelta.x * 0.2f, optionPanel.rectTransform.sizeDelta.y / 10);
		mute.GetComponent<RectTransform>().anchoredPosition = blur.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, mute.GetComponent<RectTransform>().sizeDelta.y);

        Debug.Log("Resized Options");

		// Because the panel was just put at its closed position, the flag is reset to match; a
		// resize while the panel is open snaps it shut.
		optionsEnabled = false;
	}

	public void StartGame()
	{
		SceneManager.LoadScene(2);
	}

	public void Options()
	{
		// Calls made while a slide is running are ignored.
		if(!optionsEnabled && !isWorked)
		{
			isWorked = true;
			StartCoroutine(OpenOptions());
		}
		else if(optionsEnabled && !isWorked)
		{
			isWorked = true;
			StartCoroutine(CloseOptions());
		}
	}

	IEnumerator OpenOptions()
	{
		// Moves 10 units per frame until x reaches minus half the width: a 640-wide panel goes
		// from 320 to -320 in 64 frames. If the width is not a multiple of 20, the panel stops
		// just past that point.
		while (optionPanel.rectTransform.anchoredPosition.x > -optionPanel.rectTransform.sizeDelta.x / 2)
		{
			optionPanel.rectTransform.anchoredPosition -= new Vector2(10, 0);
			yield return null;
		}

		optionsEnabled = true;
		isWorked = false;
	}

	IEnumerator CloseOptions()
	{
		// Mirror of OpenOptions, moving right 10 units per frame back to half the width.
		while(optionPanel.rectTransform.anchoredPosition.x < optionPanel.rectTransform.sizeDelta.x / 2)
		{
			optionPanel.rectTransform.anchoredPosition += new Vector2(10, 0);
			yield return null;
		}

		optionsEnabled = false;
		isWorked = false;
	}

	public void Quit()
	{
		Application.Quit();
	}
}
