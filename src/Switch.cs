/*
 * A switch sprite that pulses its red channel while isUnTime and is drawn white otherwise.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
    private SpriteRenderer img;
    public bool isUnTime = false;
    private float r = 1f;
	// Use this for initialization
	void Start () {
        img = GetComponent<SpriteRenderer>();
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
        // r falls by 0.5 per second from 1 to -1 and red is |r|, so red fades out and back over 4
        // seconds.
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
}
