/*
 * Shows the planet type icon beside a planet while quick info is on. Each frame, it resizes the
 * icon and pushes it out from the planet as the camera zooms out.
 */
using static Game;
using UnityEngine;
using System.Collections;

public class QuickInfoScaler : MonoBehaviour
{
    Vector3 pos;
    float scale;
    float posScale;
    SpriteRenderer sr;
    Transform t;
	
	void Start ()
    {
        Manager.showQuickInfo += ShowQuickInfo;
        t = transform;

        var parent = t.parent;
        var planet = parent.GetComponent<Planet>();
        int id = planet.planetId;

        sr = GetComponent<SpriteRenderer>();
        sr.sprite = Manager.planetTypeSprites[id];
        sr.enabled = false;

        // The original offset, which is the base that the zoom factor multiplies.
        pos = t.localPosition;
    }

    void OnDestroy()
    {
        if(Manager != null)
            Manager.showQuickInfo -= ShowQuickInfo;
    }

    void ShowQuickInfo() 
    {
        if (Manager.QuickInfoEnable)
        {
            sr.enabled = true;
            StartCoroutine("DisplayQuickInfo");
        }

        else
        {
            sr.enabled = false;
            StopCoroutine("DisplayQuickInfo");
        }
    }

	IEnumerator DisplayQuickInfo()
    {
		while (true)
        {
            scale = Game.ingameCamera.orthographicSize / 1000;
            // An orthographicSize of 3000 gives scale 3, so localScale becomes (6, 6, 0) and
            // posScale 1.25; below 2400 the offset stays at its original position.
            posScale = Mathf.Max(scale / 2.4f, 1f);
			t.localScale = new Vector3(2f, 2f, 0f) * scale;
            t.localPosition = new Vector3(pos.x * posScale, pos.y * posScale, 0f);
            yield return null;
		}
	}
}
