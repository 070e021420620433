/*
 * A volcano that fires Cloud prefabs from its first child's position, giving each one shotspeed as
 * its movement. The clouds are parented under a holder object made at start. The sprite pulses
 * green while isUnTime. It keeps firing in untime, and otherwise only while
 * GameManager.Instance.Died is 0.
 */
using UnityEngine;

public class Volcano : MonoBehaviour {
    private SpriteRenderer img;
    public bool isUnTime = false;

    public GameObject Cloud;
    Vector3 shotpos;
    ParticleSystem ps;

    public float shotcount = 0f;
    public float shotrest = 2f;
    public Vector2 shotspeed;

    private float g = 1f;
    public float wl = 1f;

    Transform cloudHolder;

	// Use this for initialization
	void Start () {
        cloudHolder = new GameObject(gameObject.name + "Holder").transform;

        img = GetComponent<SpriteRenderer>();

        shotpos = new Vector3(transform.GetChild(0).position.x, transform.GetChild(0).position.y,-1.1f);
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

    void FixedUpdate()
    {
        if (isUnTime || (!isUnTime && GameManager.Instance.Died == 0))
        {
            // Each physics step adds 0.02 × wl; with Unity's default 0.02-second fixed step,
            // shotrest 2 and wl 1 fire about every 100 steps.
            shotcount += 0.02f * wl;
            if(shotcount >= shotrest)
            {
                Shot();
                shotcount = 0;
            }
        }
    }

    void UnTime()
    {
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

    void Shot()
    {
        GameObject go = Instantiate(Cloud, shotpos, Quaternion.identity);
        go.GetComponent<Cloud>().movement = shotspeed;
        go.transform.SetParent(cloudHolder);
    }
}
