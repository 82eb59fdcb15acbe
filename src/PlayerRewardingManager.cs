/*
 * Grants a one-time reward stored in the player's PlayFab user data under the PLAYER_REWARD key.
 * checkForRewards starts a coroutine only when AccountManager reports a login. The coroutine reads
 * the key and removes it, and only after that removal succeeds does it add the coins through
 * CurrencyManager and show the earned dialog. Both PlayFab calls are asynchronous, so the
 * coroutine polls local result and error variables that the callbacks fill in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public class PlayerRewardingManager : Singleton<PlayerRewardingManager> {
    private const string REWARD_ID = "PLAYER_REWARD";

    public void checkForRewards() {
        if (Singleton<AccountManager>.Instance.isUserLoggedIn()) {
            StartCoroutine(rewardCheckRoutine());
        }
    }

    private IEnumerator rewardCheckRoutine() {
        GetUserDataRequest request = new GetUserDataRequest();
        request.Keys = new List<string>();
        request.Keys.Add(REWARD_ID);

        GetUserDataResult result = null;
        PlayFabError error = null;
        PlayFabClientAPI.GetUserData(request, (res) => {
            result = res;
        }, (err) => {
            error = err;
        });

        // Waits in 0.1 second steps of unscaled time until one of the two callbacks has fired.
        // Nothing ends the wait if neither fires.
        while(error == null && result == null) {
            yield return new WaitForSecondsRealtime(0.1f);
        }

        if (error != null) {
            Debug.Log("Could not check reward data " + error.ErrorMessage);
        } else {
            string source = null;
            foreach (KeyValuePair<string, UserDataRecord> entry in result.Data) {
                if (entry.Key.Equals(REWARD_ID)) {
                    source = entry.Value.Value;
                }
            }

            if (source != null) {
                UpdateUserDataRequest deleteRequest = new UpdateUserDataRequest();
                deleteRequest.Data = new Dictionary<string, string>();
                // The key is sent with a null value so the reward is taken off the account before
                // it is granted. If this request fails, no coins are given in this pass.
                deleteRequest.Data.Add(REWARD_ID, null);

                // error is reused for the second request and must be null for the wait below to
                // start.
                error = null;

                UpdateUserDataResult deleteResult = null;
                PlayFabClientAPI.UpdateUserData(deleteRequest, (res) => {
                    deleteResult = res;
                }, (err) => error = err);

                while(error == null && deleteResult == null) {
                    yield return new WaitForSecondsRealtime(0.1f);
                }

                if (error == null) {
                    rewardPlayer(source);
                }
            }
        }
    }

    private void rewardPlayer(string source) {
        Debug.Log("Reward nalezen - " + source);
        int coins = parseCoins(source);
        string message = parseMessage(source);

        Singleton<CurrencyManager>.Instance.AddCoins(coins);

        mCoinsEarnedDialogController.show(coins, message);
    }

    private int parseCoins(string source) {
        // Reads the number between coins@= and the next @;. For example, coins@=50@;message@=Hi@;
        // gives 50. Without coins@= the result is 0. A missing @; or non-numeric text makes
        // Substring or int.Parse throw.
        if (source.Contains("coins@=")) {
            source = source.Substring(source.IndexOf("coins@=") + "coins@=".Length);
            return int.Parse(source.Substring(0, source.IndexOf("@;")));
        } else {
            return 0;
        }
    }

    private string parseMessage(string source) {
        // Runs the same scan for message@=, so the example above gives Hi. Without the marker the
        // dialog receives null.
        if (source.Contains("message@=")) {
            source = source.Substring(source.IndexOf("message@=") + "message@=".Length);
            return source.Substring(0, source.IndexOf("@;"));
        } else {
            return null;
        }
    }
}
