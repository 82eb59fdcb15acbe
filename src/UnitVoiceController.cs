/*
 * Plays voice lines for a player's unit on spawn, on death and at the start of a jump, at volume
 * 0.15, with clips picked by VoiceClip. After SetAsEnemy every line is skipped, but SetAsEnemy
 * must run before Start to also silence the spawn line.
 */
using UnityEngine;

public class UnitVoiceController : MonoBehaviour, Dieable, Jumpable, ISetEnemy
{
    private const float VOLUME = .15f;

    private bool enemy;

    [SerializeField] private UnitVoiceType type;
  
    void Start()
    {
        if (!enemy)
            Singleton<mSfxManager>.Instance.playClip(Singleton<VoiceClip>.Instance.getVoiceClip(type, UnitVoiceStage.RESSURECTION), VOLUME);
    }

    public void onDie(bool showAnimation = true)
    {
        if(!enemy)
            Singleton<mSfxManager>.Instance.playClip(Singleton<VoiceClip>.Instance.getVoiceClip(type, UnitVoiceStage.DEATH), VOLUME);
    }

    public void onDieFinal()
    {
    }


    public void jumpUp(bool on)
    {
        if(on && !enemy)
            Singleton<mSfxManager>.Instance.playClip(Singleton<VoiceClip>.Instance.getVoiceClip(type, UnitVoiceStage.JUMP), VOLUME);
    }

    public void SetAsEnemy()
    {
        enemy = true;
    }
}
