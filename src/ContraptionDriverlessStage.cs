/*
 * Puts the boss in a driverless state. startStage publishes the stage through the static instance
 * and clears the "driver" animator flag. The stage ends only when driverEntered is called: that
 * sets the flag, optionally plays the juggernaut resurrection voice clip, and stops the stage 2 s
 * later.
 */
using UnityEngine;
using System.Collections;

public class ContraptionDriverlessStage : BossStage
{
    public static ContraptionDriverlessStage instance;

    override public void startStage(){
        instance = this;
        animator.SetBool( "driver", false );
    }

    override protected void stopStage(){
        base.stopStage();
    }

    public void driverEntered( bool playSound = true ){
        StartCoroutine( startJuggernautRoutine( playSound ) );
    }
    
    private IEnumerator startJuggernautRoutine( bool playSound ){
        animator.SetBool( "driver", true );
        // Callers can pass false to bring in the driver silently.
        if( playSound ) {
            Singleton<mSfxManager>.Instance.playClip( Singleton<VoiceClip>.Instance.getVoiceClip( UnitVoiceType.JUGGERNAUT, UnitVoiceStage.RESSURECTION ), 0.05f );
        }
        yield return new WaitForSeconds( 2f );
        stopStage();
    }
}
