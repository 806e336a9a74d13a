using UnityEngine;

/// <summary>
/// Each entry in Time is how long that camera stays on; RealTime holds running totals, e.g. Time
/// {2,3} gives RealTime {2,5}.
/// </summary>
public class CameraController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    // Switching camera
	    if(Cameras.Length == Time.Length)
        {
            RealTime = new float[Time.Length];
            float tempTotal = 0;
            for(int i = 0; i < Time.Length; i++)
            {
                tempTotal += Time[i];
                RealTime[i] = tempTotal;
                if(i > 0)
                {
                    Cameras[i].gameObject.SetActive(false);
                }
            }
            Invoke("SwitchCamera", RealTime[0]);
        }
	}

    void SwitchCamera()
    {
        Cameras[index].gameObject.SetActive(false);
        index++;
        if(index == Cameras.Length)
        {
            index = 0;
            Cameras[index].gameObject.SetActive(true);
        }
        else
        {
            Cameras[index].gameObject.SetActive(true);
            // Each later switch is scheduled this camera's own Time entry after the current one;
            // after the last camera the cycle returns to the first and is not rescheduled.
            if (index < Cameras.Length)
                Invoke("SwitchCamera", Time[index]);
        }
    }
    public Camera[] Cameras;
    public float[] Time;
    public int index;
    private float[] RealTime;
}
