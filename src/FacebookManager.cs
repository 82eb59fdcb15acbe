/*
 * Wraps the Facebook SDK for start-up and app activation, login, profile pictures, link sharing
 * and app invites. Each action stores its caller's callback in a field, and the SDK result
 * handlers answer through that field. Only the latest request's callback is therefore kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using System;

public class FacebookManager : Singleton<FacebookManager> {
    Action<bool, string> loginResult;
    Action shareSuccessCallback;
    Action inviteSuccessCallback;

    public void initialise()
    {
        StartCoroutine(setupRoutine());
    }

    /// <summary>
    /// Activation is attempted once, 7 s after Init, and only if Init has finished by then; there
    /// is no retry.
    /// </summary>
    private IEnumerator setupRoutine()
    {
        FB.Init();

        yield return new WaitForSecondsRealtime(7f);

        if(FB.IsInitialized) FB.ActivateApp();
    }

    public bool isInitialised()
    {
        return FB.IsInitialized;
    }

    public bool isLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public void logOut()
    {
        FB.LogOut();
    }

    public string getUserToken()
    {
        return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.TokenString : null;
    }
    
    /// <summary>
    /// Only one login can be pending. A second call replaces the stored callback, so the first
    /// caller is never answered.
    /// </summary>
    public void tryLogin(Action<bool, string> loginResult)
    {
        this.loginResult = loginResult;
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, loginCallback);
    }

    public void getProfilePicture(string fbid, Action<Texture2D> callback)
    {
        FB.API(
            GameConstants.FACEBOOKPROFILEIMAGE_CONNECTIONSTRING + fbid + "/picture?width=128&height=128",
            HttpMethod.GET,
            (IGraphResult result) =>
            {
                ProfilePhotoCallback(result, callback);
            }
        );
    }

    /// <summary>
    /// Cancelled or failed requests pass null, so callers must handle a missing texture.
    /// </summary>
    private void ProfilePhotoCallback(IGraphResult result, Action<Texture2D> callback)
    {
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            callback.Invoke(result.Texture);
        }
        else
        {
            callback.Invoke(null);
        }
    }

    /// <summary>
    /// On failure the string argument carries the error text, not a token.
    /// </summary>
    void loginCallback(ILoginResult result)
    {
        if(result.AccessToken != null)
        {
            loginResult(true, result.AccessToken.TokenString);
        }
        else
        {
            loginResult(false, result.Error);
        }
    }

    public void shareGame(Action succesCallback)
    {
        shareSuccessCallback = succesCallback;
        FB.ShareLink(
        new System.Uri("https://www.facebook.com/clonearmies/"),
        "Play Clone Armies!",
        string.Empty,
        callback: shareGameResult);
    }

    public void inviteFriend(Action successCallback)
    {
        inviteSuccessCallback = successCallback;
        FB.Mobile.AppInvite(
        new System.Uri("https://fb.me/INVITE_APP_LINK_ID"),
        callback: inviteFriendResult);
    }

    /// <summary>
    /// A cancel or error is only logged; the caller's callback is not invoked.
    /// </summary>
    private void inviteFriendResult(IAppInviteResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Invite error Error: " + result.Error);
        }
        else
        {
            inviteSuccessCallback();
        }
    }

    /// <summary>
    /// A result with or without a post id counts as success. Only a cancel or an error skips the
    /// callback.
    /// </summary>
    private void shareGameResult(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            Debug.Log(result.PostId);
            shareSuccessCallback();
        }
        else
        {
            shareSuccessCallback();
        }
    }

    /// <summary>
    /// Success is reported straight through the passed callback inside the lambda. A cancel or
    /// error produces no call and no log.
    /// </summary>
    public void inviteToGame(Action succesCallback)
    {
        shareSuccessCallback = succesCallback;

        FB.Mobile.AppInvite(
            new System.Uri("https://fb.me/GAME_INVITE_APP_LINK_ID"),
            new System.Uri("http://cdn.example/api/clonearmies/gplay.png"),
            (IAppInviteResult result) =>
            {
                if (!result.Cancelled && String.IsNullOrEmpty(result.Error))
                {
                    succesCallback.Invoke();
                }
            });
    }
}
