/*
 * Plays a unit's voice clips at the same fixed volume for resurrection on Start, for death and for
 * the start of a jump. The clips play only on the side with authority. The unit neither sends nor
 * handles network messages.
 */
using UnityEngine;

public class mUnitVoiceController : mNetworkBehaviour,
    Dieable, Jumpable
{
    [SerializeField]
    private UnitVoiceType type;
    private const float VOLUME = 0.15f;

    void Start()
    {
        if (hasAuthority())
        {
            Singleton<mSfxManager>.Instance.playClip(Singleton<VoiceClip>.Instance.getVoiceClip(type, UnitVoiceStage.RESSURECTION), VOLUME);
        }
    }

    public void onDie(bool showAnimation = true)
    {
        if (hasAuthority())
        {
            Singleton<mSfxManager>.Instance.playClip(Singleton<VoiceClip>.Instance.getVoiceClip(type, UnitVoiceStage.DEATH), VOLUME);
        }
    }
    public void onDieFinal()
    {
    }

    public void jumpUp(bool on)
    {
        // Only the start of a jump, with on set to true, plays a clip.
        if (on)
        {
            if (hasAuthority())
            {
                Singleton<mSfxManager>.Instance.playClip(Singleton<VoiceClip>.Instance.getVoiceClip(type, UnitVoiceStage.JUMP), VOLUME);
            }
        }
    }

    protected override void receiveNetworkMessage(mNetworkBehaviourMessage message)
    {
    }
}
