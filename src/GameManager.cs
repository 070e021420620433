/*
 * Keeps one persistent game manager that runs the death freeze and plays the background music.
 * Awake keeps the first instance across scene loads and destroys any later copy. Once IsDying is
 * set, as Heart does when the fox dies, FixedUpdate shows a mask and counts physics steps. After
 * the count passes 25 it sets Died to 1 and then, on each step, halts the animators, bodies and
 * particles of tagged objects not marked isUnTime. When Died equals 2, the mask and button changes
 * are undone and the count is reset.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Assigned only while it is null, so the first manager to wake keeps the slot; read through
    /// Instance.
    /// </summary>
    private static GameManager m_instance;

    /// <summary>
    /// Death stage: it becomes 1 once the count threshold passes, and the value 2 selects the
    /// restore branch in FixedUpdate.
    /// </summary>
    public int Died;
    public bool IsDying;
    /// <summary>
    /// Physics steps spent with IsDying set; it is reset to 0 only in the Died equals 2 branch.
    /// </summary>
    public int count;
    public AudioClip[] BgClips;
    public AudioSource AudioBG, AudioOT;

    public static GameManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
        if (m_instance==null)
        {
            m_instance=this;
            // Keeps the manager, its audio sources and its state alive when a new scene loads.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A manager placed in a later scene removes itself, so the persistent one stays the
            // only instance.
            Destroy(this.gameObject);
        }
    }

    void FixedUpdate()
    {
        if (IsDying)
        {
            // Runs on every physics step while dying: the first child of MaskP is shown and the
            // TimeControl button is made fully opaque.
            GameObject mask=GameObject.Find("MaskP").transform.GetChild(0).gameObject;
            mask.SetActive(true);
            GameObject timeButton = GameObject.Find("TimeControl");
            timeButton.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
            count++;
            // The count reaches 26 on the 26th dying step, about half a second at Unity's default
            // 0.02 s fixed step, and the freeze starts from then on.
            if (count>25)
            {
                Died=1;
            }
            // The freeze is reapplied on every step while Died is 1, so objects found by tag on
            // later steps are frozen too.
            if (Died==1)
            {
                // Pitch 0 halts playback of the background clip; SetBG sets the pitch back to 1.
                AudioBG.pitch=0;

                GameObject fox=GameObject.Find("Fox");
                if (fox!=null)
                {
                    fox.GetComponent<Animator>().speed=0;
                    // FreezeAll locks both position and rotation, so the fox stays where it died.
                    fox.GetComponent<Rigidbody2D>().constraints=RigidbodyConstraints2D.FreezeAll;
                }
                // For each tag group below, objects whose script reports isUnTime are left
                // running. The rest get animator speed 0, a frozen body, or both.
                GameObject[] locks=GameObject.FindGameObjectsWithTag("lock");
                if (locks!=null)
                {
                    for (int i = 0; i < locks.Length; i++)
                    {
                        if (!locks[i].GetComponent<Lock>().isUnTime)
                        {
                            locks[i].GetComponent<Animator>().speed=0;
                        }
                    }
                }
                GameObject[] flowers = GameObject.FindGameObjectsWithTag("flower");
                if (flowers!=null)
                {
                    for (int i = 0; i < flowers.Length; i++)
                    {
                        if (!flowers[i].GetComponent<Flower>().isUnTime)
                        {
                            flowers[i].GetComponent<Animator>().speed=0;
                        }
                    }
                }
                GameObject[] items = GameObject.FindGameObjectsWithTag("item");
                if (items!=null)
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (!items[i].GetComponent<Item>().isUnTime)
                        {
                            items[i].GetComponent<Rigidbody2D>().constraints=RigidbodyConstraints2D.FreezeAll;
                        }
                    }
                }
                GameObject[] keys = GameObject.FindGameObjectsWithTag("key");
                if (keys!=null)
                {
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (!keys[i].GetComponent<Key>().isUnTime)
                        {
                            keys[i].GetComponent<Rigidbody2D>().constraints=RigidbodyConstraints2D.FreezeAll;
                        }
                    }
                }
                GameObject[] worms = GameObject.FindGameObjectsWithTag("worm");
                if (worms!=null)
                {
                    for (int i = 0; i < worms.Length; i++)
                    {
                        if (!worms[i].GetComponent<Worm>().isUnTime)
                        {
                            worms[i].GetComponent<Animator>().speed=0;
                            worms[i].GetComponent<Rigidbody2D>().constraints=RigidbodyConstraints2D.FreezeAll;
                        }
                    }
                }
                GameObject[] fires = GameObject.FindGameObjectsWithTag("fireball");
                if (fires!=null)
                {
                    for (int i = 0; i < fires.Length; i++)
                    {
                        if (!fires[i].GetComponent<FireBall>().isUnTime)
                        {
                            fires[i].GetComponent<Animator>().speed=0;
                            fires[i].GetComponent<Rigidbody2D>().constraints=RigidbodyConstraints2D.FreezeAll;
                            // The first two children hold particle systems that are paused rather
                            // than stopped, so their current particles stay in place.
                            fires[i].transform.GetChild(0).GetComponent<ParticleSystem>().Pause();
                            fires[i].transform.GetChild(1).GetComponent<ParticleSystem>().Pause();
                        }
                    }
                }
                GameObject[] clouds = GameObject.FindGameObjectsWithTag("cloud");
                if (clouds!=null)
                {
                    for (int i = 0; i < clouds.Length; i++)
                    {
                        if (!clouds[i].GetComponent<Cloud>().isUnTime)
                        {
                            clouds[i].GetComponent<Animator>().speed=0;
                            clouds[i].GetComponent<Rigidbody2D>().constraints=RigidbodyConstraints2D.FreezeAll;
                        }
                    }
                }
                GameObject[] backclouds = GameObject.FindGameObjectsWithTag("backcloud");
                if (backclouds!=null)
                {
                    for (int i = 0; i < backclouds.Length; i++)
                    {
                        if (!backclouds[i].GetComponent<BackCloud>().isUnTime)
                        {
                            // Back clouds are halted through their own control value instead of an
                            // animator or a body.
                            backclouds[i].GetComponent<BackCloud>().control=0;
                        }
                    }
                }
                GameObject[] snows = GameObject.FindGameObjectsWithTag("snow");
                if (snows!=null)
                {
                    for (int i = 0; i < snows.Length; i++)
                    {
                       // Snow is halted with no isUnTime check, so every snow object stops.
                       snows[i].GetComponent<Snow>().control=0;
                    }
                }
                GameObject[] snowballs = GameObject.FindGameObjectsWithTag("snowball");
                if (snowballs!=null)
                {
                    for (int i = 0; i < snowballs.Length; i++)
                    {
                        if (!snowballs[i].GetComponent<Snowball>().isUnTime)
                        {
                            snowballs[i].GetComponent<Rigidbody2D>().constraints=RigidbodyConstraints2D.FreezeAll;
                        }
                    }
                }
                GameObject[] dus = GameObject.FindGameObjectsWithTag("du");
                if (dus!=null)
                {
                    for (int i = 0; i < dus.Length; i++)
                    {
                        // Objects tagged du carry FoxData, and its isUnTime flag decides whether
                        // they keep moving.
                        if (!dus[i].GetComponent<FoxData>().isUnTime)
                        {
                            dus[i].GetComponent<Animator>().speed=0;
                            dus[i].GetComponent<Rigidbody2D>().constraints=RigidbodyConstraints2D.FreezeAll;
                        }
                    }
                }
            }
        }
        // Checked on every step regardless of IsDying. It hides the mask, returns the button to
        // 0.59 alpha and clears count, so a later death waits the full 25 steps again.
        if (Died==2)
        {
            GameObject mask = GameObject.Find("MaskP").transform.GetChild(0).gameObject;
            mask.SetActive(false);
            GameObject timeButton = GameObject.Find("TimeControl");
            if (timeButton!=null)
            {
                timeButton.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0.59f);
            }
            count=0;
        }
    }

    /// <summary>
    /// Switches the background music to BgClips[index] and restarts it at normal pitch, undoing the
    /// pitch 0 set by the freeze; index must lie within BgClips.
    /// </summary>
    public void SetBG(int index)
    {
        AudioBG.pitch=1;
        AudioBG.clip=BgClips[index];
        AudioBG.Play();
    }

    void Start()
    {
        // Volumes come from the saved player preference keys Audio and Volume, which fall back to
        // 0.5 when unset.
        AudioBG.volume=PlayerPrefs.GetFloat("Audio",0.5f);
        AudioOT.volume=PlayerPrefs.GetFloat("Volume",0.5f);
    }
}
