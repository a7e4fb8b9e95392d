using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonContinue : MonoBehaviour
{
	Button b;

	// Use this for initialization
	void Start () {
		b = GetComponent<Button>();
	}
	
	// Update is called once per frame
	void Update () {
		// Only updates while paused; otherwise the button state stays as it was.
		if(Game.Manager.Pause)
		{
			if(Game.Manager.InProgress)
			{
				b.interactable = true;
			}
			else
			{
				b.interactable = false;
			}
		}
	}
}
