/*
 * Persists across scene loads and raises the static UIResize event on any frame where the screen
 * width or height differs from the last recorded size. Layout scripts subscribe to it in OnEnable
 * and unsubscribe in OnDisable.
 */
using UnityEngine;

public class UIResizer : MonoBehaviour
{
    Rect res = new Rect();

    public delegate void UIChanges();
    static public event UIChanges UIResize;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        // Records the starting size so the first Update does not fire the event.
        res.width = Screen.width;
        res.height = Screen.height;
    }

    private void Update()
    {
        if (res.width != Screen.width || res.height != Screen.height)
        {
            // The event is null when nothing is subscribed.
            if (UIResize != null)
                UIResize();
            res.width = Screen.width;
            res.height = Screen.height;
        }
    }
}
