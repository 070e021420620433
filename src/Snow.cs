/*
 * Snow scrolling between y -20 and 20. It falls at speed × control units per second and wraps to
 * the top; while the main camera's TimeControl reports isTimeBack, it rises and wraps to the
 * bottom instead.
 */
using UnityEngine;

public class Snow : MonoBehaviour {
    public float speed = 0.2f;
    public int control = 1;
    float y;

    TimeControl tm;
	// Use this for initialization
	void Start () {
        tm = Camera.main.GetComponent<TimeControl>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        // Without a TimeControl on the main camera, the snow only falls.
        if (tm == null)
        {
            // Translate uses local axes, so a rotated flake moves along its own down. The wrap
            // keeps x and sets y to 20.
            transform.Translate(Vector2.down * Time.deltaTime * speed * control);
            if (transform.position.y < -20)
            {
                transform.position = new Vector2(transform.position.x, 20);
            }
        }
        else
        {
            if (!tm.isTimeBack)
            {
                transform.Translate(Vector2.down * Time.deltaTime * speed * control);
                if (transform.position.y < -20)
                {
                    transform.position = new Vector2(transform.position.x, 20);
                }
            }
            else
            {
                transform.Translate(Vector2.up * Time.deltaTime * speed * control);
                if (transform.position.y > 20)
                {
                    transform.position = new Vector2(transform.position.x, -20);
                }
            }
        }
	}
}
