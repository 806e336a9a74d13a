using UnityEngine;

/// <summary>
/// Shakes its own transform around where it started, by random amounts within the ranges;
/// None leaves it at rest.
/// </summary>
public class ShakeCam : MonoBehaviour {
    public enum NoiseType
    {
        None,
        Dual
    }

    public NoiseType type = NoiseType.None;
    public Vector3 rotationShakeRange;
    public Vector3 positionShakeRange;

    private Vector3 restPosition;
    private Vector3 restRotation;

	void Start () {
        restPosition = transform.localPosition;
        restRotation = transform.localEulerAngles;
	}

	void Update () {
        if (type == NoiseType.None)
        {
            transform.localPosition = restPosition;
            transform.localEulerAngles = restRotation;
            return;
        }
        // Dual shakes position and rotation together.
        transform.localPosition = restPosition + Noise(positionShakeRange);
        transform.localEulerAngles = restRotation + Noise(rotationShakeRange);
	}

    static Vector3 Noise(Vector3 range)
    {
        return new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), Random.Range(-range.z, range.z));
    }
}
