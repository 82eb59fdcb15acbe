/*
 * Runs scene changes behind a fade overlay and ignores new requests while one is under way.
 * goToScene starts the fade-in and, for any index but -1, loads the scene asynchronously with
 * activation held back. When the fade-in ends, finalTransition runs the caller's action and allows
 * activation. When loading finishes, the routine notifies GlobalCallbacksManager and fades out,
 * and the end of the fade-out clears transiting. With index -1 nothing loads, so the fade-out must
 * come from hideTransition or a panel event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransitionManager : Singleton<SceneTransitionManager> {

    private const string ANIM_PREFAB_FILE = "prefabs/ui/mSceneTransition";

    public static event Action<int> transitionStarted;

    private SceneTransitionAnimationController animController;

    private Action transitionAction;

    private int finalSceneIndex;

    private AsyncOperation asyncLoad;

    private bool transiting;

    public void goToScene(int buildIndex, Action transitionAction = null) {

        // Runs before the busy check, so the arrow hides even when the request is ignored.
        if(TutorialArrow.Instance != null) {
            TutorialArrow.Instance.Hide();
        }

        if (transiting) {
            return;
        }

        transiting = true;
        this.transitionAction = transitionAction;
        finalSceneIndex = buildIndex;

        if (transitionStarted != null) {
            transitionStarted(buildIndex);
        }

        getAnimController().startFadeIn(finalTransition, animationEnd);

        // Cleared so that, with index -1, finalTransition does not touch an operation left from an
        // earlier load.
        asyncLoad = null;

        if(finalSceneIndex != -1) {
            StartCoroutine(sceneTransitionRoutine());
        }
    }

    public void showTransition() {

        getAnimController().setFadedIn();
    }

    public void hideTransition() {
        getAnimController().startFadeOut();
    }

    private void animationEnd() {
        transiting = false;
    }

    private void finalTransition() {

        if (transitionAction != null) {
            transitionAction();
        }

        if (asyncLoad != null) {
            asyncLoad.allowSceneActivation = true;
        }
    }

    private IEnumerator sceneTransitionRoutine() {
        asyncLoad = SceneManager.LoadSceneAsync(finalSceneIndex, LoadSceneMode.Single);
        asyncLoad.priority = 99999;
        asyncLoad.allowSceneActivation = false;
        // With activation off, Unity stops progress at 0.9 and keeps isDone false until
        // finalTransition allows activation, so this loop lasts through the whole fade-in.
        while (!asyncLoad.isDone) {
            animController.setProgress(asyncLoad.progress);
            yield return null;
        }

        yield return new WaitForSecondsRealtime(0.05f);

        Singleton<GlobalCallbacksManager>.Instance.sceneChanged();

        animController.startFadeOut();
    }

    private SceneTransitionAnimationController getAnimController() {
        if(animController == null) {
            loadAnimationPrefab();
        }
        return animController;
    }

    private void loadAnimationPrefab() {
        animController = GameObject.Instantiate(Resources.Load<GameObject>(ANIM_PREFAB_FILE))
            .GetComponent<SceneTransitionAnimationController>();
        DontDestroyOnLoad(animController.gameObject);

        animController.hide();
    }
}
