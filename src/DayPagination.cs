using UnityEngine;

/// <summary>
/// Holds only inspector references for a day tab; it has no logic of its own.
/// </summary>
public class DayPagination : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    
    public GameObject checkIcon;
    public float checkIconDefaultSize;
    public float checkIconBigSize;

    public GameObject defaultButton;
    public GameObject greenButton;
    public GameObject yellowButton;

}
