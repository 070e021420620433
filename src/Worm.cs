/*
 * A walker that moves at 4 units per second in the direction of its x scale, plus the speed of
 * whatever it stands on. It turns around on worms, bounds, locks and snowballs and dies on traps
 * and lava. Each physics step, a thin strip under m_foot decides grounding and ground speed; a
 * living Fox, worm or du in that strip is stomped and the worm bounces. Becoming a trigger stops
 * its walking and stomping.
 */
using UnityEngine;

public class Worm : MonoBehaviour {

    Rigidbody2D m_rigid;
    Animator m_anima;
    BoxCollider2D m_col;

    /// <summary>
    /// Added to walking speed; set by ground, clouds, platforms and wormholes.
    /// </summary>
    float SpeedPlus = 0f;
    float movespeed = 4f;
    float JumpForce = 300f;

    public GameObject m_foot;
    Collider2D[] colliders;
    /// <summary>
    /// JumpCount counts stomps this step. isCount, set by a stomp, stops grounding from resetting
    /// that count until the bounce is applied.
    /// </summary>
    public int JumpCount = 0;
    bool isGrounded;
    bool isCount;

    private SpriteRenderer img;
    public bool isUnTime = false;
    /// <summary>
    /// A key sets this while this worm carries it, and Key refuses a worm whose flag is already
    /// set.
    /// </summary>
    public bool enough = false;

    private TimeControl tm;

    private float g = 1f;

    public bool canTran=true;

	// Use this for initialization
	void Start () {
        m_rigid = GetComponent<Rigidbody2D>();
        m_anima = GetComponent<Animator>();
        m_col = GetComponent<BoxCollider2D>();
        img = GetComponent<SpriteRenderer>();

        tm = Camera.main.GetComponent<TimeControl>();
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
        //地板碰撞，允许走
        colliders = Physics2D.OverlapAreaAll(new Vector2(m_foot.transform.position.x - 0.39f, m_foot.transform.position.y),
                                             new Vector2(m_foot.transform.position.x + 0.39f, m_foot.transform.position.y + 0.015f));
        isGrounded = false;

        if (colliders != null)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                // Any of these tags counts as ground and resets the stomp count, unless a stomp
                // was already counted this step; the last matching collider decides SpeedPlus.
                if (colliders[i].tag == "floor" || colliders[i].tag == "plantform" || colliders[i].tag == "top" || colliders[i].tag == "hfloor"
                    || colliders[i].tag == "cannon" || colliders[i].tag == "cloud" || colliders[i].tag == "volcano" || colliders[i].tag == "slope"
                    || colliders[i].tag == "snowball")
                {
                    isGrounded = true;
                    if (!isCount) JumpCount = 0;
                    //获取地板的速度跟随效果
                    if (colliders[i].tag == "plantform")
                    {
                        SpeedPlus = colliders[i].GetComponentInParent<Item>().speedplus;
                    }
                    else if (colliders[i].tag == "cloud")
                    {
                        SpeedPlus = colliders[i].GetComponent<Cloud>().speedplus;
                    }
                    else
                    {
                        SpeedPlus = 0f;
                    }
                }

                

                //碰撞时之狐，回溯并消失
                if (colliders[i].name == "Fox" && !m_col.isTrigger)
                {
                    // Stomping a living Fox counts the stomp and plays Die only outside a rewind.
                    // It always disables FoxControl, makes the Fox's collider a trigger and ends
                    // its untime.
                    if (!colliders[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"))
                    {
                        JumpCount++;

                        //不加if可导致时之狐回溯状态下出现回溯树时之灵
                        if (!tm.isTimeBack)
                        {
                            colliders[i].GetComponent<Animator>().Play("Die");
                            GameManager.Instance.IsDying = true;                            
                        }

                        colliders[i].GetComponent<FoxControl>().enabled = false;
                        colliders[i].GetComponent<BoxCollider2D>().isTrigger = true;
                        colliders[i].GetComponent<FoxData>().isUnTime = false;

                        // Vertical velocity is zeroed so the bounce force below starts from rest.
                        m_rigid.velocity = new Vector2(m_rigid.velocity.x,0f);
                        isCount = true;
                    } 
                }
                if (colliders[i].tag == "worm" && !m_col.isTrigger)
                {
                    if (!colliders[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"))
                    {
                        JumpCount++;
                        if (!tm.isTimeBack)
                        {
                            colliders[i].GetComponent<Animator>().Play("Die");
                        }
                        // A stomped worm's collider becomes a trigger, which stops its own walking
                        // and stomping.
                        colliders[i].GetComponent<BoxCollider2D>().isTrigger = true;

                        m_rigid.velocity = new Vector2(m_rigid.velocity.x, 0f);
                        isCount = true;
                    }
                }
				if (colliders [i].tag == "du" && !m_col.isTrigger) {
					if (!colliders [i].GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("DuDie")) {
						JumpCount++;
						if (!tm.isTimeBack)
						{
							colliders [i].GetComponent<Animator> ().Play ("DuDie");
						}

						m_rigid.velocity = new Vector2 (m_rigid.velocity.x, 0f);
						isCount = true;
					}
				}
                
                
                // Slopes and snowballs press the worm down at 3 units per second and cancel its
                // ground speed, overriding what grounding set.
                if (colliders[i].tag == "slope" || colliders[i].tag == "snowball")
                {
                    m_rigid.velocity = new Vector2(m_rigid.velocity.x, -3f);
                    SpeedPlus = 0f;
                }

                //强制减速
                if (colliders[i].tag == "water")
                {
                    SpeedPlus = 0f;
                }
            }

            // Bounce: one stomp adds an upward force of 300, two or more add 360, e.g. landing on
            // a Fox and a worm in the same step.
            if (JumpCount > 1 && isCount)
            {
                m_rigid.AddForce(new Vector2(0f, JumpForce * 1.2f));
            }
            else if (JumpCount == 1 && isCount)
            {
                m_rigid.AddForce(new Vector2(0f, JumpForce));
            }

            // Reset so the next step's grounding can clear JumpCount again.
            isCount = false;
        }

        m_anima.SetBool("IsGrounded", isGrounded);

        //传送状态停止移动
        if (!m_col.isTrigger)
        {
            // Walking overwrites x velocity each step: scale x 1 on a platform with speedplus 2
            // gives 4 + 2 = 6.
            m_rigid.velocity = new Vector2(movespeed * transform.localScale.x + SpeedPlus, m_rigid.velocity.y);
        }

        //回溯时掉落后销毁
        if (transform.position.y < -200 && isUnTime)
        {
            Destroy(gameObject);
        }
    }

    //对撞碰撞体的碰撞
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "trap")
        {
            // Trap contact makes the collider a trigger, which stops walking, stomping and further
            // collisions, and plays Die.
            m_col.isTrigger = true;
            m_anima.Play("Die");
        }

        if (collision.collider.tag == "worm" || collision.collider.tag == "bound" || collision.collider.tag == "lock" || collision.collider.tag == "snowball")
        {
            // Negating the x scale reverses walking, since speed is multiplied by it.
            transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
        }
    }



    //持续碰撞
    void OnCollisionStay2D(Collision2D collision)
    {
        //死亡区域 死亡
        if (collision.collider.tag == "trap" || collision.collider.tag == "lava")
        {
            m_col.isTrigger = true;
            m_anima.Play("Die");
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        //传送区域
        if (collision.tag == "wormhole")
        {
            // Takes the wormhole's x value as SpeedPlus; it only affects walking while the
            // collider isn't a trigger.
            SpeedPlus = collision.GetComponent<WormHole>().x;
        }
    }

    void UnTime()
    {
        // The same 4-second green pulse as the other untime objects.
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
