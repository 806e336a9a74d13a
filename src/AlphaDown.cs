using UnityEngine;

/// <summary>
/// Fades this renderer's own material instance out at two alpha units per second, so a fully opaque
/// object reaches zero in half a second.
/// </summary>
public class AlphaDown : MonoBehaviour {

	// Use this for initialization
	void Start () {
        material = GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
        Color color = material.color;
        color.a -= Time.deltaTime * 2;
        if (color.a < 0)
            color.a = 0;
        material.color = color;
	}

    Material material;
}
