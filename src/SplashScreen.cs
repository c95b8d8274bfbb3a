/*
 * Starts the analytics session and in-app purchasing, shows the splash for a fixed time, then
 * loads the menu.
 */
using System;
using System.Collections;

[Serializable]
public class SplashScreen : UnityEngine.MonoBehaviour
{
    public virtual System.Collections.IEnumerator Start()
    {
        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, false);
        IAP.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
        // The 2.3-second wait keeps the splash on screen before the Menu scene replaces it.
        yield return new UnityEngine.WaitForSeconds(2.3f);
        UnityEngine.Application.LoadLevel("Menu");
    }

    public virtual void Update()
    {
    }

    public virtual void OnGUI()
    {
    }
}
