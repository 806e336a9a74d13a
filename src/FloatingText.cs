using UnityEngine;

/// <summary>
/// Rises at speed units per second, fades during the second half of its life and then destroys
/// itself.
/// </summary>
public class FloatingText : MonoBehaviour {
    public float speed;
    public float timeLife;
    public TextMesh textMesh;

	// Use this for initialization
	void Start () {
        time = timeLife;
        renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer ren in renderers)
        {
            ren.material.color = _Color;
        }
	}
    /// <summary>
    /// Takes effect only if called before Start, because Start applies the color just once.
    /// </summary>
    public void SetColor(Color color)
    {
        _Color = color;
        

    }
	// Update is called once per frame
	void Update () {
        // While paused the renderers are hidden and nothing moves; Update keeps running, so they
        // come back once the game resumes.
        bool paused = GameController.instance.isPaused;
        foreach (Renderer ren in renderers)
        {
            ren.enabled = !paused;
        }
        if (paused)
            return;
        transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
        time -= Time.deltaTime;
        if(time <= 0)
        {
            Destroy(gameObject);
        }
        if(time <= timeLife / 2)
        {
            for(int i = 0; i < renderers.Length; i++)
            {
                Color temp = renderers[i].material.color;
                // Alpha goes from 1 at half life to 0 at the end; e.g. timeLife 2 and time 0.5
                // gives 0.5.
                temp.a = (time / timeLife)*2;
                renderers[i].material.color = temp;
            }
        }
        
	}

    private float time;
    private Renderer[] renderers;
    private Color _Color = Color.white;
}
