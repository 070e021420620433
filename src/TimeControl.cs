using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewind, on the main camera. While time runs forward every physics step is recorded for the
/// fox and every timed object; while the rewind button is held the record is played back, newest
/// step first, for the objects that were not untimed when the rewind began.
/// </summary>
public class TimeControl : MonoBehaviour {

    public bool isTimeBack;

    class State
    {
        public Vector3 position, scale;
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        public int anima;
        public bool trigger;
        public bool isLock, open;
    }

    static readonly string[] timedTags = { "du", "dul", "worm", "key", "snowball", "item", "cloud", "fireball" };

    private List<Dictionary<GameObject, State>> record = new List<Dictionary<GameObject, State>>();
    private Dictionary<GameObject, State> last;
    private HashSet<GameObject> movers = new HashSet<GameObject>();

    void FixedUpdate()
    {
        if (!isTimeBack)
        {
            Record();
            return;
        }
        // The newest step comes off the record; once it is empty the objects stay at its oldest.
        if (record.Count > 0)
        {
            last = record[record.Count - 1];
            record.RemoveAt(record.Count - 1);
        }
        if (last != null)
        {
            Apply(last);
        }
        // A death met again on the way back, such as a trap touched at the step the fox died on, is
        // released too.
        Release();
    }

    public void BeginBack()
    {
        isTimeBack = true;
        movers.Clear();
        foreach (GameObject go in Timed())
        {
            if (!IsUnTime(go))
            {
                movers.Add(go);
            }
        }
        Release();
    }

    // Rewinding releases a death: the manager hides the overlay and dims the button.
    void Release()
    {
        if (GameManager.Instance.IsDying)
        {
            GameManager.Instance.IsDying = false;
            GameManager.Instance.Died = 2;
        }
    }

    public void FinishBack()
    {
        isTimeBack = false;
        GameManager.Instance.Died = 0;
        GameManager.Instance.AudioBG.pitch = 1;
        GameObject fox = GameObject.Find("Fox");
        if (fox != null && !fox.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"))
        {
            fox.GetComponent<FoxControl>().enabled = true;
        }
    }

    List<GameObject> Timed()
    {
        List<GameObject> list = new List<GameObject>();
        GameObject fox = GameObject.Find("Fox");
        if (fox != null)
        {
            list.Add(fox);
        }
        foreach (string t in timedTags)
        {
            list.AddRange(GameObject.FindGameObjectsWithTag(t));
        }
        list.AddRange(GameObject.FindGameObjectsWithTag("lock"));
        return list;
    }

    bool IsUnTime(GameObject go)
    {
        if (go.GetComponent<FoxData>() != null) return go.GetComponent<FoxData>().isUnTime;
        Key key = go.GetComponent<Key>();
        if (key != null) return key.isUnTime || key.untimeFox || key.untimeWorm || key.untimeDuFox;
        if (go.GetComponent<Worm>() != null) return go.GetComponent<Worm>().isUnTime;
        if (go.GetComponent<Snowball>() != null) return go.GetComponent<Snowball>().isUnTime;
        if (go.GetComponent<Item>() != null) return go.GetComponent<Item>().isUnTime;
        if (go.GetComponent<Cloud>() != null) return go.GetComponent<Cloud>().isUnTime;
        if (go.GetComponent<FireBall>() != null) return go.GetComponent<FireBall>().isUnTime;
        if (go.GetComponent<Lock>() != null) return go.GetComponent<Lock>().isUnTime;
        return false;
    }

    void Record()
    {
        Dictionary<GameObject, State> step = new Dictionary<GameObject, State>();
        foreach (GameObject go in Timed())
        {
            Rigidbody2D rigid = go.GetComponent<Rigidbody2D>();
            Animator anima = go.GetComponent<Animator>();
            BoxCollider2D col = go.GetComponent<BoxCollider2D>();
            State s = new State();
            s.isLock = go.tag == "lock";
            s.open = s.isLock && anima.GetBool("IsOpen");
            s.position = go.transform.position;
            s.scale = go.transform.localScale;
            if (rigid != null)
            {
                s.velocity = rigid.velocity;
                s.constraints = rigid.constraints;
            }
            if (anima != null)
            {
                s.anima = anima.GetCurrentAnimatorStateInfo(0).shortNameHash;
            }
            if (col != null)
            {
                s.trigger = col.isTrigger;
            }
            step[go] = s;
        }
        record.Add(step);
    }

    void Apply(Dictionary<GameObject, State> step)
    {
        foreach (KeyValuePair<GameObject, State> pair in step)
        {
            GameObject go = pair.Key;
            State s = pair.Value;
            if (go == null || !movers.Contains(go))
            {
                continue;
            }
            if (s.isLock)
            {
                // Lock turns its colliders back on by itself once IsOpen is false again.
                go.GetComponent<Animator>().SetBool("IsOpen", s.open);
                continue;
            }
            go.transform.position = s.position;
            go.transform.localScale = s.scale;
            Rigidbody2D rigid = go.GetComponent<Rigidbody2D>();
            if (rigid != null)
            {
                rigid.velocity = s.velocity;
                rigid.constraints = s.constraints;
            }
            Animator anima = go.GetComponent<Animator>();
            if (anima != null)
            {
                anima.Play(s.anima);
                anima.speed = 1;
            }
            BoxCollider2D col = go.GetComponent<BoxCollider2D>();
            if (col != null)
            {
                col.isTrigger = s.trigger;
            }
        }
    }
}
