/*
 * Drives the loading screen shown before scene index 3. Start plays the clip, lays out the bar and
 * text, and picks one of two simulated progress coroutines by the StartsCount preference that the
 * menu increments; both load scene 3 once the bar reaches 100. Each frame, Update pulses the
 * loading text's scale, and the UIResizer event re-runs the layout when the screen size changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadGameScene : MonoBehaviour {

    public Text loadingText;
    public Slider loadBar;
    public AudioClip clip;
    public Image checkConnection;

    [Range (0.001f, 0.01f)]
    public float animSpeed;

    private bool scaleUp;
    private AudioSource audioSource;
	// Use this for initialization
	void Start ()
    {
        checkConnection.gameObject.SetActive(false);
        // Takes whichever AudioSource is found in the loaded scenes and replaces its clip.
        audioSource = FindObjectOfType(typeof(AudioSource)) as AudioSource;
        audioSource.clip = clip;
        audioSource.Play();

        ResizeUI();

        loadBar.value = 0;
        
        // A count of 1 takes the slower fixed path; any other count takes the shorter random one.
        if (PlayerPrefs.GetInt("StartsCount") == 1)
            StartCoroutine(LoadProgress());
        else
            StartCoroutine(LoadProgressSecond());
	}

    private void OnEnable()
    {
        UIResizer.UIResize += ResizeUI;
    }

    private void OnDisable()
    {
        UIResizer.UIResize -= ResizeUI;
    }

    // Update is called once per frame
    void Update () {
        // The scale swings between about 1 and 1.2: with animSpeed 0.005, one rise from 1.0 to 1.2
        // takes 40 frames.
        if(scaleUp)
        {
            if(loadingText.rectTransform.localScale.x < 1.2f)
                loadingText.rectTransform.localScale += new Vector3(animSpeed, animSpeed, 0);
            else
            {
                scaleUp = false;
                loadingText.rectTransform.localScale -= new Vector3(animSpeed, animSpeed, 0);
            }
        }
        else
        {
            loadingText.rectTransform.localScale -= new Vector3(animSpeed, animSpeed, 0);

            if(loadingText.rectTransform.localScale.x < 1f)
            {
                scaleUp = true;
            }
        }
	}

    public void ResizeUI()
    {
        // Sets the bar to 80% of the screen width and one eighth of its height, raised by one
        // eighth of the height; on 1920x1080 that is 1536x135 at (0, 135). Screen.height / 8 uses
        // integer division.
        loadBar.GetComponent<RectTransform>().sizeDelta = new Vector2((Screen.width - Screen.width * 0.2f), Screen.height / 8);
        loadBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Screen.height / 8);

        loadingText.rectTransform.sizeDelta = new Vector2(Screen.width / 4, Screen.height / 8);
        // Aligns the text's right edge with the bar's right edge and lifts it above the bar: on
        // 1920x1080 the text is 480x135 at (528, 297).
        loadingText.rectTransform.anchoredPosition = new Vector2(loadBar.GetComponent<RectTransform>().anchoredPosition.x + loadBar.GetComponent<RectTransform>().sizeDelta.x / 2 - loadingText.rectTransform.sizeDelta.x / 2,
                                                                 loadBar.GetComponent<RectTransform>().anchoredPosition.y + loadingText.rectTransform.sizeDelta.y * 1.2f);
    }

    /// <summary>
    /// Fills 5 and waits five real seconds, then fills the rest without yielding except at exactly
    /// 50, which steps of 5 from 0 reach exactly. So the bar jumps from 5 to 50, pauses 0 to 4
    /// whole seconds (the int overload of Random.Range excludes 5), then jumps to 100.
    /// </summary>
    IEnumerator LoadProgress()
    {
        loadBar.value += 5;
        yield return new WaitForSecondsRealtime(5);
        while (loadBar.value < 100)
        {
            loadBar.value += 5;
            if(loadBar.value == 50)
            {
                yield return new WaitForSecondsRealtime(Random.Range(0, 5));
            }
        }
        SceneManager.LoadScene(3);
    }

    /// <summary>
    /// Adds 0 to 9 per step and waits 0 or 1 whole seconds of real time between steps, so the
    /// duration varies from run to run.
    /// </summary>
    IEnumerator LoadProgressSecond()
    {
        while (loadBar.value < 100)
        {
            loadBar.value += Random.Range(0, 10);
            yield return new WaitForSecondsRealtime(Random.Range(0, 2));
        }
        SceneManager.LoadScene(3);
    }

    /// <summary>
    /// Hides the connection image, which Start also hides.
    /// </summary>
    public void DisableCheckConnect()
    {
        checkConnection.gameObject.SetActive(false);
    }
}
