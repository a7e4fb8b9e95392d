/*
 * Every 0.2 s, shows the selected faction's net income in the child Text. The positive sprite is
 * used above zero and the negative sprite at zero or below.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IncomeInformation : MonoBehaviour
{
	public Sprite positiveSprite;
	public Sprite negativeSprite;
	
	Image info;
	Text label;

	// Use this for initialization
	void Start () {
		info = GetComponent<Image>();
		label = transform.GetChild(0).GetComponent<Text>();
		StartCoroutine("IntervalUpdate");
	}
	
	IEnumerator IntervalUpdate () 
	{
		float income = 0f;
		while(true)
		{
			Faction f = Game.Manager.factions[Game.Manager.SelectedFactionIndex];
			// Net income is revenue less expenses and the large-fleet penalty, the same test
			// Planet uses to allow production.
			income = f.revenue - f.expenses - f.LargeFleetPenalty;
			// "0.##" keeps up to two decimals, so 3.456 shows as 3.46 and 2 shows as 2.
			label.text = income.ToString("0.##");
			if(income > 0)
			{
				info.sprite = positiveSprite;
			}
			else
			{
				info.sprite = negativeSprite;
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
}
