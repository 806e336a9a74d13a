/*
 * Tracks in one shared static flag whether an object tagged Player is inside this trigger; Start
 * resets the flag to false.
 */
using UnityEngine;

public class BayController : MonoBehaviour {
    public static bool s_InBay = false;
	// Use this for initialization
	void Start () {
        s_InBay = false;
	}
	
    void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("Player"))
            s_InBay = true;
    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag.Equals("Player"))
            s_InBay = false;
    }
}
