/*
 * Fills the end-of-game result labels. The private one-argument methods suit being invoked by name
 * through SendMessage. Vicord and faction name arrive as indices forwarded to each label's
 * ChangeTextIndex receiver; the other values are strings written directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameScores : MonoBehaviour
{
	public Text	vicord;
	public Text factionName;
	public Text timePlayed;
	public Text score;
	public Text cvt, fgt, dst, crs;
	
	void Vicord (int i)
	{
		vicord.SendMessage("ChangeTextIndex", i);
	}
	
	void FactionName (int i)
	{
		factionName.SendMessage("ChangeTextIndex", i);
	}
	
	void TimePlayed (string s)
	{
		timePlayed.text = s;
	}
	
	void Score (string s)
	{
		score.text = s;
	}
	
	void CorvettesBuilt (string s)
	{
		cvt.text = "Corvettes: " + s;
	}
	
	void FrigatesBuilt (string s)
	{
		fgt.text = "Frigates: " + s;
	}
	
	void DestroyersBuilt (string s)
	{
		dst.text = "Destroyers: " + s;
	}
	
	void CruisersBuilt (string s)
	{
		crs.text = "Cruisers: " + s;
	}
}
