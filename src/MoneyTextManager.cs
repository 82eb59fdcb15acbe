/*
 * Shows the coin or DNA balance, chosen by showCoinsOrDna, in a Text. It refreshes on Start and on
 * each balance change reported while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyTextManager : MonoBehaviour {

	Text txt;

    [SerializeField]
    private bool showCoinsOrDna = true;

    void OnEnable()
    {
        Singleton<CurrencyManager>.Instance.onBalanceChanged += updateValue;
    }

    void OnDisable()
    {
        if(CurrencyManager.Instance != null)
            Singleton<CurrencyManager>.Instance.onBalanceChanged -= updateValue;
    }

    void Awake(){
		txt = GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {
        updateValue();
    }
	
	void updateValue(bool coins = true) {
        if (showCoinsOrDna)
            setMoney(Singleton<CurrencyManager>.Instance.GetCurrentCoins());
        else
            setMoney(Singleton<CurrencyManager>.Instance.GetCurrentDNA());
    }

	/// <summary>
	/// Above 999 the thousands are split off and the remainder is zero-padded to three digits, so
	/// 1005 gives "1" + "," + "005" = "1,005".
	/// </summary>
	void setMoney(int amount)
	{
        if (amount > 999)
        {
            string rest = "" + amount % 1000;
            while (rest.Length < 3)
                rest = "0" + rest;
            txt.text = amount / 1000 + "," + rest;
        }
        else
            txt.text = "" + amount;
	}
}
