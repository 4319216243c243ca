/*
 * Startup scene: sets frame rate, tweening, social sign-in and screen sleep, then loads "Game" if
 * a saved mode key exists, otherwise fades the splash sprite to transparent and loads
 * "SpecialIntro" about 2.5 seconds after start.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using UnityEngine.SocialPlatforms.GameCenter;

public class InitializeGame : MonoBehaviour
{
    public tk2dSprite splashScreen;

	private IEnumerator Start ()
	{
		Application.targetFrameRate = 60;
		HOTween.Init (false, false, true);
		HOTween.EnableOverwriteManager ();

		ABLSocial.Authenticate ();
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // -1 is only the fallback for a missing key, so any stored value, even 0, counts as saved
        // state.
        bool stateSaved = PlayerPrefs.GetInt (ABLReplay.TEMP_MODE_KEY, -1) != -1;
		yield return new WaitForSeconds (1.0f);

		if (stateSaved) {
			Application.LoadLevel ("Game");
		} else {
		    yield return new WaitForSeconds (0.5f);

    		HOTween.To(splashScreen, 1.0f, new TweenParms().Prop("color", new Color(0,0,0,0)));

		    StartCoroutine ("GoToSpecialIntro");
		}
	}

    private IEnumerator GoToSpecialIntro ()
    {
        yield return new WaitForSeconds (1.0f);
        Application.LoadLevel ("SpecialIntro");
    }
}
