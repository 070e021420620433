/*
 * A lock sprite that pulses its green channel while isUnTime. As long as its animator's IsOpen is
 * false, it keeps its own box collider and its first child's box enabled, which re-arms a lock
 * after opening disabled them.
 */
using UnityEngine;

public class Lock : MonoBehaviour {

    private SpriteRenderer img;
    public bool isUnTime = false;

    private AudioSource _audio;
    private Animator m_anima;
    private float g = 1f;

	// Use this for initialization
	void Start () {
        img = GetComponent<SpriteRenderer>();
        m_anima = GetComponent<Animator>();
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

        //关闭状态解除碰撞
        if (!m_anima.GetBool("IsOpen"))
        {
            GetComponent<BoxCollider2D>().enabled = true;
            transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
        }
	}

    void UnTime()
    {
        // The same 4-second pulse as Key: g falls by 0.5 per second from 1 to -1, and green is
        // |g|.
        if (g <= 1 && g >= -1)
        {
            g -= 0.5f * Time.deltaTime;
        }
        if (g < -1)
        {
            g = 1;
        }
        img.color = new Color(1, Mathf.Abs(g), 1, 1);
    }
}
