/*
 * Shows a money amount as plain text and publishes the most recently awoken instance as a static.
 * Awake must run before setMoney, because it caches the Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class newMoneyTextManager : MonoBehaviour
{
    //------------------ INSTANCE ---------------------
    public static newMoneyTextManager instance;

    //--------------------- FIELDS -------------------
    private Text text;

    //--------------------- METHODS ------------------
    private void Awake()
    {
        instance = this;
        text = GetComponent<Text>();
    }
    
    public void setMoney(int amount)
    {
        this.text.text = "" + amount;
    }
}
