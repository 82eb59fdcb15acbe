/*
 * Shows a dialog and keeps asking ConnectionController to connect, checking one second after each
 * failed attempt, until it is connected; then it runs the caller's callback once and hides.
 */
using UnityEngine;
using System;

public class ConnectionLostDialog : MonoBehaviour {

    private Action reconnected;

    public void reconnect(Action reconnected){
        gameObject.SetActive(true);
        // Clearing before adding keeps the retry path, which passes the same delegate back in,
        // from stacking duplicate callbacks.
        this.reconnected = null;
        this.reconnected += reconnected;
		ConnectionController.getInstance ().connect (checkStatus);
    }

    private void checkStatus(){
		if (ConnectionController.getInstance ().isConnected ()) {
            if (reconnected != null)
            {
                reconnected();
            }
            hide();

        }
        else{
            Invoker.InvokeDelayed(()=>{reconnect(reconnected);},1f);
        }
    }

    private void hide(){
        this.gameObject.SetActive(false);
    }

}
