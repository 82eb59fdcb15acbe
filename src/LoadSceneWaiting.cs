/*
 * Keeps play paused after a scene loads until both players report that their scene is loaded.
 * Start records the pause state, pauses time, mutes behaviour messages and broadcasts a
 * SceneLoadedRunnableMessage that says whether this side is host. Each arriving message sets
 * hostLoaded or peerLoaded, and once both are set a SceneBothLoadedRunnableMessage goes out. Its
 * handler unmutes messages, restores the earlier pause state, hides this object and shows the
 * auto-buy timer. In solo mode, Update skips the handshake.
 */
using UnityEngine;

public class LoadSceneWaiting : MonoBehaviour
{
    protected static LoadSceneWaiting instance;
    [SerializeField]
    private GameObject autoBuyTimer;
    private bool hostLoaded, peerLoaded, wasPaused, hidden;

    protected virtual void Awake()
    {
        instance = this;
    }

    protected void Start()
    {
        // The state is captured before pausing so that OnBothPlayerScenesLoaded can restore it
        // rather than unpausing unconditionally.
        wasPaused = GameTimeController.instance.isPaused();

        GameTimeController.instance.pauseTime(true);

        MultiplayerGameController.GetInstance().connectionHandler.setBehaviourMessagesEnabled(false);

        MultiplayerGameController.GetInstance().connectionHandler.sendRunnableMessage(new SceneLoadedRunnableMessage(ConnectionController.getInstance().isHost()), true);
    }

    private void Update()
    {
        if(mNetworkBehaviour.SOLO_MODE)
        {
            OnBothPlayerScenesLoaded();
        }
    }

    protected void OnPlayerLoadedScene(bool host)
    {
        Debug.Log("OnPlayerLoadedScene, host = " + host);
        if (host)
        {
            hostLoaded = true;
        }
        else
        {
            peerLoaded = true;
        }


        // Whichever side's message arrives second triggers the broadcast, so the order of arrival
        // does not matter.
        if (hostLoaded && peerLoaded)
        {
            MultiplayerGameController.GetInstance().connectionHandler.sendRunnableMessage(new SceneBothLoadedRunnableMessage(), true);
        }
    }

    protected void OnBothPlayerScenesLoaded()
    {
        Debug.Log("OnBothPlayerScenesLoaded");
        // The hidden flag makes the hand-off run once even if the both-loaded message or the solo
        // Update call repeats.
        if (hidden) return;

        MultiplayerGameController.GetInstance().connectionHandler.setBehaviourMessagesEnabled(true);
        // The flags are cleared so the next scene load needs two fresh reports.
        hostLoaded = false;
        peerLoaded = false;
        gameObject.SetActive(false);
        hidden = true;

        GameTimeController.instance.pauseTime(wasPaused);

        autoBuyTimer.SetActive(true);
    }

    [System.Serializable]
    protected class SceneLoadedRunnableMessage : mNetworkRunnableMessage
    {
        bool host;

        internal SceneLoadedRunnableMessage(bool host)
        {
            this.host = host;
        }
        
        public override void runMessage()
        {
            // The message can arrive when no waiting object exists in the scene, so it is dropped
            // then.
            if (LoadSceneWaiting.instance != null)
            {
                LoadSceneWaiting.instance.OnPlayerLoadedScene(host);
            }
        }
    }

    [System.Serializable]
    protected class SceneBothLoadedRunnableMessage : mNetworkRunnableMessage
    {
        internal SceneBothLoadedRunnableMessage()
        {
        }

        public override void runMessage()
        {
            LoadSceneWaiting.instance.OnBothPlayerScenesLoaded();
        }
    }
}
