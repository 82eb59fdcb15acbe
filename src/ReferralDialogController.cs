/*
 * Referral dialog: it shows the remote-config reward, logs that the dialog appeared and sends an
 * invitation link when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReferralDialogController : MonoBehaviour
{
    [SerializeField] private Text rewardText = null;

    private void Awake()
    {
        // The reward text is set in Awake, so it is in place before the first frame.
        rewardText.text = "" + Singleton<RemoteConfigManager>.Instance.getReferralReward();
    }
    
    private void Start()
    {
        Singleton<AnalyticsManager>.Instance.referralDialogShown();
    }
    
    public void referralClicked()
    {
        Singleton<ReferralManager>.Instance.sendInvitationLink();
    }
}
