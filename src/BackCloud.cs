using UnityEngine;

/// <summary>
/// A background cloud that drifts sideways, or back the other way while TimeControl reports a
/// rewind. The death freeze sets control to 0.
/// </summary>
public class BackCloud : MonoBehaviour {
    public float speed = 0.2f;
    public int control = 1;
    public bool isUnTime = false;

    TimeControl tm;
	// Use this for initialization
	void Start () {
        tm = Camera.main.GetComponent<TimeControl>();
	}

	void FixedUpdate () {
        if (tm != null && tm.isTimeBack)
        {
            transform.Translate(Vector2.left * Time.deltaTime * speed * control);
        }
        else
        {
            transform.Translate(Vector2.right * Time.deltaTime * speed * control);
        }
	}
}
