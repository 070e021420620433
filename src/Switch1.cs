/*
 * Freezes this body and turns its box into a trigger when it collides with anything tagged cname.
 */
using UnityEngine;

public class Switch1 : MonoBehaviour {

    public string cname;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == cname)
        {
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            GetComponent<BoxCollider2D>().isTrigger = true;
        }
    }
}
