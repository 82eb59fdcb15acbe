/*
 * Shows one unit stat on a card. The scene copy serves as a template that initialise clones and
 * fills, and the clone then shows plain or upgrade values through its animator.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class UnitDetailStatCardController : MonoBehaviour
{
	[SerializeField]
	private Text statName;

	[SerializeField]
	private Image statIcon;

	[SerializeField]
	private Text statText;

	private UnitStat stat;

	public UnitDetailStatCardController initialise(UnitStat stat)
	{
		// Clones this object under the same parent, hides the template and returns the clone, so
		// later calls should go to the returned card.
		GameObject card = GameObject.Instantiate(gameObject, transform.parent);
		UnitDetailStatCardController ctrlCard = card.GetComponent<UnitDetailStatCardController>();
		ctrlCard.stat = stat;
		ctrlCard.statIcon.sprite = stat.StatIcon;
		ctrlCard.statName.text = stat.StatName;
		ctrlCard.statText.text = "" + stat.Amount;

		gameObject.SetActive(false);
		ctrlCard.gameObject.SetActive(true);

		return ctrlCard;
	}

	public void setUpgradable()
	{
		if (!stat.LevelScalable)
			return;

		GetComponent<Animator>().SetBool("upgradable", true);
		statText.text = ("" + stat.Amount + " <color=#82dd61>+" + stat.NextLevelBonus + "</color>");
	}

	public void upgradeEffect()
	{
		if (!stat.LevelScalable)
			return;

		GetComponent<Animator>().SetTrigger("upgrade");
	}

	public void setAmount(int amount, int upgradeAmount)
	{
		// Zero shows the bare amount; otherwise rich text is used, so 120 and 15 show as 120
		// followed by a colored +15.
		if (upgradeAmount == 0)
		{
			statText.text = "" + amount;
			GetComponent<Animator>().SetBool("upgradable", false);
		}
		else
		{
			GetComponent<Animator>().SetBool("upgradable", true);
			statText.text = "" + amount + " <color=#82dd61>+" + upgradeAmount + "</color>";
		}
	}
}
