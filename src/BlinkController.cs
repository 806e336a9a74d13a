/*
 * Toggles the active state of every listed object each time totalTime passes; subtracting
 * totalTime rather than zeroing carries the leftover time, so the period does not drift.
 */
using UnityEngine;

public class BlinkController : MonoBehaviour {
    public float totalTime;
    public GameObject[] gameObjects;

    private float time;

	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;
        if(time >= totalTime)
        {
            for(int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(!gameObjects[i].activeSelf);
            }
            time -= totalTime;
        }
	}
}
