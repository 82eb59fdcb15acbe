/*
 * Prepares one side's base. Each defender slot spawns its object only when this side is not
 * attacking. When it is attacking, every ISetEnemy under the AIs object is marked as an enemy,
 * inactive ones included.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
    [SerializeField]
    private GameObject AIs;

    [SerializeField]
    private BaseSlot[] defenderUnitSlots;

    // Use this for initialization
    public void Initialise(bool isAttacker)
    {
        for (var i = 0; i < defenderUnitSlots.Length; i++)
        {
            defenderUnitSlots[i].SpawnObject(!isAttacker);
        }

        prepareAIs(isAttacker);


    }

    private void prepareAIs(bool isAttacker)
    {
        if(isAttacker)
        {
            ISetEnemy[] ais = AIs.GetComponentsInChildren<ISetEnemy>(true);

            for (var i = 0; i < ais.Length; i++)
            {
                ais[i].SetAsEnemy();
            }
        }
    }
}
