/*
 * Wraps the Facebook SDK with a static state that must reach Available before anything is posted.
 * When not yet Available, FacebookStart restarts a coroutine that initializes the SDK, logs in
 * with read permissions and then sets Available; that call returns false, and a later call posts.
 * Once Available, FacebookStart posts a feed share with the given message and returns true. SDK
 * callbacks advance the state that the coroutine polls.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System;
using System.Collections.Generic;

public class FacebookPlugin
{
	private enum State
	{
		Default,
		Initialized,
		Authorized,
		Available,
		Error
	}
	static State state = State.Default;
	
	static float timeScaleTemporarry = 1;
	static Coroutine coroutineInstance;

	public static bool FacebookStart(string message)
	{
		if (state != State.Available) {
			if (coroutineInstance != null) { 
				CoroutineProxy.Cancel(coroutineInstance);
			}
			coroutineInstance = CoroutineProxy.Execution(FacebookInitializeImpliments());
			return false;
		}
		
		var link = new Uri (Config.Get("Url", "Official"));
		
		var link2 = L10n.Get("クレヨンしんちゃん 嵐を呼ぶ 炎のカスカベランナー!!");
		
		var imagePath = Config.Get("Url", "FacebookPostImagePath");
		
		FB.FeedShare (
			string.Empty, 
			link, 
			message, 
			link2, 
			string.Empty,
			new Uri(imagePath), 
			string.Empty,
			null
		);
		return true;
	}


	static IEnumerator FacebookInitializeImpliments()
	{
		// The coroutine polls the state every 1/16 second while the SDK callbacks run.
		var wait = new WaitForSeconds(0.0625f);

		// 初期化が完了するまでループします
		while (true) {
			if (state == State.Default) {
				Initialize ();
				// Waits for OnInitialized, unless Initialize already set Initialized because the
				// SDK was initialized.
				while (state == State.Default) {
					yield return wait;
				}
			}
			
			if (state == State.Initialized) {
				Login ();
				while (state == State.Initialized) {
					yield return wait;
				}
			}

			if (state == State.Authorized) {
				break;
			}
			
			// On error the state goes back to Default, so the next call starts the steps
			// over again.
			if (state == State.Error) {
				state = State.Default;
				yield break;
			}
		}
		state = State.Available;
		yield break;
		
	}
    static void OnInitialized()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            state = State.Initialized;
        }
        else
        {
            state = State.Error;
        }
    }
    /// <summary>
    /// Freezes the game while the SDK's UI hides it, saving the current timeScale, and restores
    /// that value when the game is shown again.
    /// </summary>
    static void OnHideUnity(bool isGameShown)
    {
        if (isGameShown)
        {
            Time.timeScale = timeScaleTemporarry;
        }
        else
        {
            timeScaleTemporarry = Time.timeScale;
            Time.timeScale = 0;
        }
    }
    static void OnAuthorized(ILoginResult result)
    {
        // Success is judged by FB.IsLoggedIn, not by the contents of the result object.
        if (FB.IsLoggedIn)
        {
            state = State.Authorized;
        }
        else
        {
            state = State.Error;
        }
    }
    private static void Initialize()
    {
        if (FB.IsInitialized) {
            FB.ActivateApp();
            state = State.Initialized;
        } else {
            FB.Init( OnInitialized, OnHideUnity);
        }
    }
    private static void Login()
    {
        if (FB.IsLoggedIn) {
            state = State.Authorized;
        } else {
            var permission = new List<string>(){
                "public_profile",
                "email"
            };
            FB.LogInWithReadPermissions(permission, OnAuthorized);
        }
    }
    
}
