/*
 * Builds the end-of-opening summary: one card per drop, split across two grid rows when there are
 * more than five, and a continue button that closes the controller. Set must come before
 * Show(true), because Show uses the controller stored by Set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class SummaryCards : MonoBehaviour {

    [SerializeField]private GameObject content;
    [SerializeField]private GameObject cardPrefab;
    [SerializeField]private GridLayoutGroup layoutUpperRow;
    [SerializeField]private GridLayoutGroup layoutLowerRow;
    [SerializeField]private Button continueButton;
    [SerializeField]private LayoutGroup parentLayout;
    [SerializeField]private RectTransform rewardsContainer;

    private ContainerOpenedController controller;


    private void Start(){
        this.Show(false);

        this.continueButton.onClick.AddListener(this.OnClick);
    }

    public void Set(ContainerOpenedController cont, List<CapsuleFinalDrop> loot) {
        controller = cont;

        int loweLayoutCount = 0;
        int upperLayoutCount = 0;

        // Example: 7 drops put ceil(3.5) = 4 in the upper row and 3 in the lower row.
        if (loot.Count > 5)
        {
            upperLayoutCount = Mathf.CeilToInt(loot.Count / 2f);
            loweLayoutCount = loot.Count-upperLayoutCount;
        }
        else{
            upperLayoutCount = loot.Count;
            layoutLowerRow.gameObject.SetActive(false);

            // With one row, the upper grid stretches over its parent, and the container shrinks to
            // 55% of its height.
            RectTransform rectTR = layoutUpperRow.gameObject.GetComponent<RectTransform>();
            rectTR.anchorMin = Vector2.zero;
            rectTR.anchorMax = Vector2.one;
            rectTR.anchoredPosition = Vector2.zero;


            rewardsContainer.sizeDelta = new Vector2(rewardsContainer.sizeDelta.x, rewardsContainer.sizeDelta.y * 0.55f);

            // Toggles the parent layout one frame later so it lays out again with the new sizes.
            StartCoroutine(resetLayout());
        }

        Transform parentTr = layoutUpperRow.transform;
        for (int i = 0; i < loot.Count; i++){

            // Switching parent at upperLayoutCount sends the remaining cards to the lower row;
            // with five or fewer drops this index is never reached.
            if (i == upperLayoutCount)
            {
                parentTr = layoutLowerRow.transform;
            }

            GameObject loadedC = Instantiate<GameObject>(this.cardPrefab, parentTr, false);
            loadedC.GetComponent<SummaryCardEntry>().Set(loot[i], loot.Count - i - 1);

        }

        // Deactivated only after all cards are made, so the copies keep the prefab's active state.
        this.cardPrefab.SetActive(false);
    }

    /// <summary>
    /// Disabling then re-enabling the layout group marks it for a rebuild.
    /// </summary>
    private IEnumerator resetLayout(){
        yield return null;

        parentLayout.enabled = false;
       
        parentLayout.enabled = true;
    }

    public void Show(bool b = true){
        this.content.SetActive(b);
        if (b)
        {
            this.controller.ShowTooltip(false);
            this.GetComponent<Animator>().enabled = true;

            Singleton<mSfxManager>.Instance.playClip(mSfxClip.SUMMARY, 0f);
        }
    }

    private void OnClick(){

        this.controller.Close();

    }
}
