/*
 * Represents one face-down card on the capsule opening screen. The SetCoins, SetDNA and
 * SetUnitEquip overrides extend the base entry by labelling the card and choosing a rarity, and
 * that rarity indexes the back and front sprites. A click hands the card to CapsuleCards, which
 * calls Unveil. Unveil flips the card and starts a coroutine that slides and grows it, and
 * UnveilContent, ShowRewards and Discard carry the reveal on from there.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CapsuleCardEntry : SummaryCardEntry
{
    private const float initialOffset = 0.2f;
    private const float scaleDecrement = 0.1f;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Image backgroundImage;

    [SerializeField]
    private Sprite[] backSprites;
    [SerializeField]
    private Sprite[] frontSprites;

    [SerializeField]
    private Text text;
    [SerializeField]
    private GameObject content;

    [SerializeField]
    private ParticleSystem backgroundParticle;

    [SerializeField]
    private RewardEntry reward;

    private Animator animator;
    private Vector3 targetPos;

    private UnityRarity rarity;

    private float initialOffsetSpeed = 2f;
    private float targetScale = 1.5f;

    public RewardEntry Reward => reward;

    public void Discard()
    {
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.DISMISS, 0.4f);
        animator.SetBool("Discard", true);
    }

    public void Unveil()
    {
        animator.speed = 1;
        targetPos = new Vector3(-200, 0, 0);
        animator.SetBool("Flip", true);
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.CARDTAP, 0.4f);
        StartCoroutine(DoUnveil());
    }

    public void UnveilContent()
    {
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.LOOT, 0);
        backgroundImage.sprite = frontSprites[(int)rarity];
        content.SetActive(true);
    }

    public void ShowRewards()
    {
        CapsuleCards.Instance.ShowRewards(this);
    }

    /// <summary>
    /// Runs until the card is within 0.05 units of targetPos and its scale has reached targetScale.
    /// Unscaled time keeps it moving even when the time scale is zero.
    /// </summary>
    IEnumerator DoUnveil()
    {
        var rect = GetComponent<RectTransform>();

        while (Vector3.Distance(rect.anchoredPosition, targetPos) > 0.05f || transform.localScale.x < targetScale)
        {
            // Lerp only approaches its target, so within 20 units the speed grows by 10% each
            // frame, which lets the card reach the 0.05 threshold quickly.
            if (Vector3.Distance(rect.anchoredPosition, targetPos) < 20)
            {
                initialOffsetSpeed *= 1.1f;
            }
            rect.anchoredPosition = Vector3.Lerp(rect.anchoredPosition, targetPos, Time.unscaledDeltaTime * initialOffsetSpeed);
            if (transform.localScale.x < targetScale)
            {
                // Growth compounds each frame, so the final step can overshoot targetScale
                // slightly.
                transform.localScale *= 1 + Time.unscaledDeltaTime * initialOffsetSpeed;
            }

            yield return null;
        }
        Debug.Log("CardUnveiled correctly");
    }

    void OnClick()
    {
        CapsuleCards.Instance.UnveilCard(this);
        // Stops further clicks from reaching this card once it has been passed on.
        backgroundImage.raycastTarget = false;
        button.enabled = false;
    }


    private void Start()
    {
        animator = GetComponent<Animator>();
        // Random playback speed in [1, 3), so the cards' idle animations run at different rates.
        animator.speed = 1 + Random.Range(0, 2f);
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// The rarity is cast to an index, so backSprites and frontSprites must be ordered by the
    /// enum's values. The particle colour comes from the reward entry.
    /// </summary>
    private void SetRarity(UnityRarity r)
    {
        rarity = r;
        backgroundImage.sprite = backSprites[(int)rarity];
        backgroundParticle.startColor = reward.GetRarityColor(rarity);
    }

    protected override void SetCoins()
    {
        base.SetCoins();
        text.text = "Coins";
        SetRarity(UnityRarity.RARE);
    }

    protected override void SetDNA()
    {
        base.SetDNA();
        text.text = "DNA";
        SetRarity(UnityRarity.COMMON);
    }

    protected override void SetUnitEquip()
    {
        base.SetUnitEquip();
        IUnit unit = UnitsSettings.getIUnit(lootData.unitId);
        text.text = unit.getIUnitName();
        SetRarity(unit.getUnitRarity());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
