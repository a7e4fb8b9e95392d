/*
 * Swaps this object's Image sprite to the flag at the given index.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoChangeFlag : MonoBehaviour
{
	public Sprite[] flags;
	
	Image flagIcon;
	
	void Awake ()
	{
		flagIcon = GetComponent<Image>();
	}
	
	public void ChangeFlag (int i)
	{
		flagIcon.sprite = flags[i];
	}
}
