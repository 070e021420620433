/*
 * A snowball sprite that pulses its red channel while isUnTime. While resting on a moving
 * platform, it takes the platform's speed as its x velocity.
 */
using UnityEngine;

public class Snowball : MonoBehaviour {
    private SpriteRenderer img;
    public bool isUnTime = false;
    private Rigidbody2D m_rigid;

    private AudioSource _audio;
    private float r = 1f;

	// Use this for initialization
	void Start () {
        img = GetComponent<SpriteRenderer>();
        m_rigid = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
        if (isUnTime)
        {
            UnTime();
        }
        else
        {
            img.color = new Color(1, 1, 1, 1);
        }
	}

    void UnTime()
    {
        // r falls by 0.5 per second from 1 to -1 and red is |r|, e.g. red is 0.5 after one second.
        // Below -1, r resets to 1.
        if (r <= 1 && r >= -1)
        {
            r -= 0.5f * Time.deltaTime;
        }
        if (r < -1)
        {
            r = 1;
        }
        img.color = new Color(Mathf.Abs(r), 1, 1, 1);
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        // A platform speed of zero leaves the snowball's own x velocity alone.
        if (collision.collider.tag == "plantform" && collision.collider.GetComponentInParent<Item>().speedplus != 0)
        {
            m_rigid.velocity = new Vector2(collision.collider.GetComponentInParent<Item>().speedplus, m_rigid.velocity.y);
        }
    }
}
