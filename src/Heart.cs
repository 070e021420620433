/*
 * Watches a child trigger for lethal contact and starts its parent's death. A hit must come from a
 * listed tag, the parent must not already be dying, and time must not be rewinding. The trigger
 * then deactivates itself, so each death runs once.
 */
using UnityEngine;

public class Heart : MonoBehaviour {

    private GameObject parent;
    private TimeControl tm;

    void Start()
    {
        // The parent must hold the Animator and the other components read below.
        parent=transform.parent.gameObject;
        tm=Camera.main.GetComponent<TimeControl>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Only these tags are lethal; any other collider is ignored.
        if (collision.tag=="floor"||collision.tag=="slope"||collision.tag=="plantform"||collision.tag=="top"||collision.tag=="bound"||collision.tag=="snowball")
        {
            // Skips parents already playing Die or DuDie, so a death is not restarted.
            if (!parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die")&&!parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DuDie"))
            {
                // No death is triggered while the camera's TimeControl reports rewinding.
                if (!tm.isTimeBack)
                {
                    if (parent.name=="Fox")
                    {
                        parent.GetComponent<Animator>().Play("Die");
                        parent.GetComponent<FoxControl>().enabled=false;
                        parent.GetComponent<BoxCollider2D>().isTrigger=true;
                        parent.GetComponent<FoxData>().isUnTime=false;
                        // This starts GameManager's step count toward the freeze.
                        GameManager.Instance.IsDying=true;
                    }
                    if (parent.tag=="du")
                    {
                        parent.GetComponent<Animator>().Play("DuDie");
                    }
                    // A snowball hit plays Die on any parent, not only on worms.
                    if (parent.tag=="worm"||collision.tag=="snowball")
                    {
                        parent.GetComponent<Animator>().Play("Die");
                        parent.GetComponent<BoxCollider2D>().isTrigger=true;
                    }
                    // Deactivating this trigger stops further hits from running the death again.
                    this.gameObject.SetActive(false);
                }
            }
        }
    }
}
