using UnityEngine;

/// <summary>
/// The screen fade spawned through a door: it darkens its sprite towards black (direction 1) or
/// back (-1) over fadeTime seconds.
/// </summary>
public class SceneFadeInOut : MonoBehaviour {
    public float fadeTime = 1f;

    private SpriteRenderer img;
    private int fadeDir = 1;
    private float alpha = 0f;

	// Use this for initialization
	void Start () {
        img = GetComponent<SpriteRenderer>();
	}

	// Update is called once per frame
	void Update () {
        alpha = Mathf.Clamp01(alpha + fadeDir * Time.deltaTime / fadeTime);
        img.color = new Color(0, 0, 0, alpha);
	}

    /// <summary>
    /// Sets the way the fade runs and returns its length in seconds.
    /// </summary>
    public float Fade(int direction)
    {
        fadeDir = direction;
        return fadeTime;
    }
}
