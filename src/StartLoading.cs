/*
 * Runs the opening splash. It sizes the text and spinner, pulses the text's scale each frame, and
 * after the first frame plus three seconds fades the background, text and spinner together by 0.01
 * alpha per frame. Once the background is nearly transparent, it loads scene index 1. The layout
 * is re-run whenever UIResizer reports a screen size change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartLoading : MonoBehaviour
{
    public Text loadingText;
    public Image backGround;
    public Image circleLoad;

    [Range(0.001f, 0.01f)]
    public float animSpeed;
    
    private bool scaleUp;

    // Use this for initialization
    void Start()
    {
        ResizeUI();
        StartCoroutine(Load());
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
    void Update()
	{
        // Pulses the text between a scale of about 1 and 1.2, as on the loading screen; with
        // animSpeed 0.005 each half swing takes 40 frames.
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

            if(loadingText.rectTransform.localScale.x < 1)
            {   
                scaleUp = true;
            }
        }
	}

	private void ResizeUI()
	{
        loadingText.rectTransform.sizeDelta = new Vector2(Screen.width / 4, Screen.height / 8);

        // Both sides use the screen width, so the spinner stays square: 192x192 on a 1920-wide
        // screen.
        circleLoad.rectTransform.sizeDelta = new Vector2(Screen.width / 10, Screen.width / 10);
    }

	IEnumerator Load()
    {
        // Holds the coroutine until at least one frame has been counted, so the three-second wait
        // starts after rendering has begun.
        while(Time.frameCount < 1)
        {
            yield return null;
        }
        yield return new WaitForSeconds(3.0f);

        // From full opacity, the background needs about 99 frames to fall to 0.01. Only its alpha
        // ends the loop, so the text and spinner fade by the same amount regardless of their own
        // alpha.
        while (backGround.color.a > 0.01f)
        {
            Color bgColor, lColor, cColor;

            bgColor = backGround.color;
            
            lColor = loadingText.color;
            cColor = circleLoad.color;

            bgColor -= new Color(0, 0, 0, 0.01f);
            lColor -= new Color(0, 0, 0, 0.01f);
            cColor -= new Color(0, 0, 0, 0.01f);

            backGround.color = bgColor;
            loadingText.color = lColor;
            circleLoad.color = cColor;

            yield return null;
        }
        SceneManager.LoadScene(1);
    }
}
