/*
 * A key that a living Fox, worm or du character picks up by overlapping it. The carrier holds it
 * at an anchor point, and the key's x scale is mirrored to the carrier's facing. A Fox or du
 * carrier opens a lock by touching it. Update only tints the sprite: white while usable, pulsing
 * green while isUnTime, and black once spent. FixedUpdate first scans for pickups, then moves the
 * key to its carrier, then drops it if the carrier died or was destroyed, and finally restores
 * physics once no one holds it. Key sets the carrier's enough flag while carried and clears it
 * again on drop or use.
 */
using UnityEngine;

public class Key : MonoBehaviour {
    /// <summary>
    /// True while the key can still be taken; once it opens a lock this becomes false, after which
    /// the key is drawn black and FixedUpdate only waits for it to land on a floor.
    /// </summary>
    public bool cantaken = true;

    private SpriteRenderer img;
    /// <summary>
    /// While the key is usable and this is true, Update pulses the sprite's green channel instead
    /// of drawing it white.
    /// </summary>
    public bool isUnTime = false;
	private Rigidbody2D m_rigid;
	private CircleCollider2D m_core;

    /// <summary>
    /// Each carry block in FixedUpdate runs only when its own flag is the only one of these three
    /// that is set.
    /// </summary>
    public bool takenbyFox;
    public bool takenbyWorm;
    public bool takenbyDuFox;

    /// <summary>
    /// Raised while carried if the carrier is in untime; all three are reset when the key is
    /// dropped or used on a lock.
    /// </summary>
    public bool untimeFox = false;
    public bool untimeWorm = false;
    public bool untimeDuFox = false;

	private Collider2D[] colliders;
	private Collider2D[] coreColliders;

	private GameObject Fox;
	/// <summary>
	/// Fox's second child, the anchor the key follows while Fox carries it.
	/// </summary>
	private Transform Fox_key;
	private FoxData fox_script;

	private Transform Worm_key;
	private Worm worm_script;

	private Transform DuFox_key;
	private FoxData DuFox_script;

    private AudioSource _audio;
    /// <summary>
    /// Phase of the UnTime colour pulse, kept between -1 and 1.
    /// </summary>
    private float g = 1f;

	// Use this for initialization
	void Start () {
        // Fox is found by name once here, so the scene needs an object named Fox with a FoxData
        // component and at least two children.
        img = GetComponent<SpriteRenderer>();
        m_rigid = GetComponent<Rigidbody2D>();
        // GetComponentInChildren also searches this object itself. The core becomes a trigger
        // while the key is carried and is disabled once a spent key lands.
        m_core = GetComponentInChildren<CircleCollider2D>();
		Fox = GameObject.Find ("Fox");
		Fox_key = Fox.transform.GetChild (1);
		fox_script = Fox.GetComponent<FoxData> ();
        _audio = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
    void Update()
    {
        if (cantaken)
        {
            if (isUnTime)
            {
                UnTime();
            }
            else
            {
                img.color = new Color(1, 1, 1, 1);
            }
        }
        else
        {
            img.color = new Color(0, 0, 0, 1);
        }
    }

	void FixedUpdate()
	{
        if (cantaken)
        {
            // A box 0.665 by 0.37 units centred on the key; every collider inside it may pick the
            // key up or push it.
            colliders = Physics2D.OverlapAreaAll(new Vector2(transform.position.x - 0.3325f, transform.position.y - 0.185f),
                                                 new Vector2(transform.position.x + 0.3325f, transform.position.y + 0.185f));
            if (colliders != null)
            {
                for (int i = 0; i < colliders.Length; i++)
                {
                    if (colliders[i].name == "Fox")
                    {
                        // A Fox whose animator is in the Die state can't take the key.
                        if (!colliders[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"))
                        {
                            // Fox takes the key only if nobody holds it and its own enough flag is
                            // clear, the flag this key sets while it is carried.
                            if (!takenbyWorm && !takenbyFox && !takenbyDuFox && !fox_script.enough)
                            {
                                takenbyFox = true;
                                // While carried, the core is a trigger and the body is kinematic,
                                // so neither gravity nor collisions pull the key off its anchor.
                                m_core.isTrigger = true;
                                m_rigid.isKinematic = true;
                            }

                        }
                    }

                    if (colliders[i].tag == "worm")
                    {
                        if (!colliders[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"))
                        {
                            // takenbyWorm isn't checked here, so a later overlapping worm whose
                            // enough is clear becomes the carrier.
                            if (!takenbyFox && !takenbyDuFox)
                            {
                                worm_script = colliders[i].GetComponent<Worm>();
                                if (!worm_script.enough)
                                {
                                    takenbyWorm = true;
                                    Worm_key = colliders[i].transform;
                                    m_core.isTrigger = true;
                                    m_rigid.isKinematic = true;

                                }

                            }
                        }
                    }

					// The du character uses the DuDie state name rather than Die.
					if (colliders [i].tag == "du") {
						if (!colliders [i].GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("DuDie")) {
							if (!takenbyWorm && !takenbyFox) {
								DuFox_script = colliders [i].GetComponent<FoxData> ();
								if (!DuFox_script.enough) {
									takenbyDuFox = true;
									DuFox_key = colliders [i].transform;
									m_core.isTrigger = true;
									m_rigid.isKinematic = true;

								}

							}
						}
					}

                    if (colliders[i].tag == "floor")
                    {
                        m_core.enabled = true;
                    }

                    if (colliders[i].tag == "plantform")
                    {
                        // Platforms and clouds drag the key sideways by replacing only its x
                        // velocity with their speed; y is kept.
                        m_rigid.velocity = new Vector2(colliders[i].transform.parent.GetComponent<Item>().speedplus,m_rigid.velocity.y);
                    }

                    if (colliders[i].tag == "cloud")
                    {
                        m_rigid.velocity = new Vector2(colliders[i].GetComponent<Cloud>().movement.x, m_rigid.velocity.y);
                    }

                }

            }
            // Fox carry: mark Fox as holding a key and snap to the anchor at z -1.1. The x scale
            // follows facing, e.g. Fox localScale.x of -1 gives a key scale of (-0.5, 0.5).
            if (takenbyFox && !takenbyWorm && !takenbyDuFox)
            {
                if(fox_script.isUnTime)
                {
                    untimeFox = true;
                }
                fox_script.enough = true;
                transform.position = new Vector3(Fox_key.position.x, Fox_key.position.y, -1.1f);
                if (Fox.transform.localScale.x > 0) {
                    transform.localScale = new Vector2(0.5f, 0.5f);
                } else {
                    transform.localScale = new Vector2(-0.5f, 0.5f);
                }
            }
            if (takenbyWorm && !takenbyFox && !takenbyDuFox)
            {
                // A destroyed worm compares equal to null (Worm destroys itself below y -200 while
                // in untime), so the key is dropped.
                if(Worm_key != null)
                {
                    if(worm_script.isUnTime)
                    {
                        untimeWorm = true;
                    }
                    worm_script.enough = true;
                    // A worm carries the key 0.2 below its own origin rather than at a child
                    // anchor.
                    transform.position = new Vector3(Worm_key.position.x, Worm_key.position.y - 0.2f, -1.1f);
                    if(Worm_key.localScale.x > 0)
                    {
                        transform.localScale = new Vector2(0.5f, 0.5f);
                    }
                    else
                    {
                        transform.localScale = new Vector2(-0.5f, 0.5f);
                    }
                }
                else
                {
                    takenbyWorm = false;
                }
            }
            if (takenbyDuFox && !takenbyWorm && !takenbyFox)
            {
                if (DuFox_key != null)
                {
                    if (DuFox_script.isUnTime)
                    {
                        untimeDuFox = true;
                    }
                    DuFox_script.enough = true;
                    // du carries the key at its second child, like Fox.
                    transform.position = new Vector3(DuFox_key.GetChild(1).position.x, DuFox_key.GetChild(1).position.y, -1.1f);
                    if (DuFox_key.localScale.x > 0)
                    {
                        transform.localScale = new Vector2(0.5f, 0.5f);
                    }
                    else
                    {
                        transform.localScale = new Vector2(-0.5f, 0.5f);
                    }
                }
                else
                {
                    takenbyDuFox = false;
                }
            }

            // A carrier's death drops the key. Fox's enough is cleared here, while worm and du are
            // released by the checks below.
            if (takenbyFox)
            {
                if (Fox.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"))
                {
                    takenbyFox = false;
                    fox_script.enough = false;
                }
            }
            if (takenbyWorm)
            {
                if (Worm_key.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"))
                {
                    takenbyWorm = false;
                }
            }
            if (takenbyDuFox)
            {
                if (DuFox_key.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DuDie"))
                {
                    takenbyDuFox = false;
                }
            }

            // Runs every step: whenever no worm holds the key, the last worm it referenced has its
            // enough cleared.
            if (!takenbyWorm && worm_script != null)
            {
                worm_script.enough = false;
            }

            if(!takenbyDuFox && DuFox_script != null)
            {
                DuFox_script.enough = false;
            }

            // With no carrier, physics resumes: the body becomes dynamic, the core solid, and
            // every untime flag is reset.
            if (!takenbyFox && !takenbyWorm && !takenbyDuFox)
            {
                m_rigid.isKinematic = false;
                m_core.isTrigger = false;
                untimeFox = false;
                untimeWorm = false;
                untimeDuFox = false;
            }
            //防止时之狐在放下时之道具后，按下收回键后收回该道具
            if(!fox_script.isUnTime && takenbyFox)
            {
                untimeFox = false;
            }

        }

        else
        {
            // Spent key: a circle of radius 0.1 at the core looks for floor. On contact the core
            // is disabled and the body frozen, so the key stays where it landed.
            coreColliders = Physics2D.OverlapCircleAll(m_core.transform.position,0.1f);
            if (coreColliders != null)
            {
                for (int i = 0; i < coreColliders.Length; i++)
                {
                    if (coreColliders[i].tag == "floor")
                    {
                        m_core.enabled = false;
                        m_rigid.constraints = RigidbodyConstraints2D.FreezeAll;
                    }
                }
            }
        }
	}

    void UnTime()
    {
        // g falls by 0.5 per second from 1 toward -1 and green is |g|, so green goes 1 to 0 to 1
        // over 4 seconds (magenta at 2 seconds). Once g drops below -1 it jumps back to 1.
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

    void OnTriggerEnter2D(Collider2D collision)
    {
        //播放碰撞树之灵的音效
		if ((collision.tag == "worm" || collision.name == "Fox" )&& !collision.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die") || collision.tag == "du" && !collision.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DuDie"))
        {
			// The sound plays only while the key is still usable and nobody holds it.
			if (cantaken && !takenbyFox && !takenbyWorm && !takenbyDuFox) {
				_audio.Play ();
			}
        }

        //碰撞锁，打开
        if(collision.tag == "lock" && takenbyFox)
        {
            collision.GetComponent<AudioSource>().Play();
            collision.GetComponent<Animator>().SetBool("IsOpen", true);
            collision.GetComponent<BoxCollider2D>().enabled = false;
            collision.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
            takenbyFox = false;
            fox_script.enough = false;
            // The key is spent: a trigger core with a dynamic body lets it fall without colliding
            // until the floor check freezes it.
            cantaken = false;
            m_core.isTrigger = true;
            m_rigid.isKinematic = false;
            untimeFox = false;
            untimeWorm = false;
            untimeDuFox = false;
        }
		// Same sequence for a du carrier, releasing DuFox_script instead.
		if(collision.tag == "lock" && takenbyDuFox)
		{
			collision.GetComponent<AudioSource>().Play();
			collision.GetComponent<Animator>().SetBool("IsOpen", true);
			collision.GetComponent<BoxCollider2D>().enabled = false;
			collision.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
			takenbyDuFox = false;
			DuFox_script.enough = false;
			cantaken = false;
			m_core.isTrigger = true;
			m_rigid.isKinematic = false;
			untimeFox = false;
			untimeWorm = false;
			untimeDuFox = false;
		}
    }
}
