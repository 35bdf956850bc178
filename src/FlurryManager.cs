/*
 * On Start, fetches the current Android activity through the Unity player class and builds a
 * Flurry agent with logging enabled, using flurryID as its key.
 */
using UnityEngine;

public class FlurryManager : MonoBehaviour
{
    public string flurryID;

    private void Start()
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject flurryAgentBuilder = new AndroidJavaObject("com.flurry.android.FlurryAgent$Builder");
        // withLogEnabled returns a builder, so the reference is replaced with that result before
        // build is called with the activity.
        flurryAgentBuilder = flurryAgentBuilder.Call<AndroidJavaObject>("withLogEnabled", true);
        flurryAgentBuilder.Call("build", activity, flurryID);
    }
}
