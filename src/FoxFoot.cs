/*
 * Handles a stomp from a child of the fox. On entering a worm's trigger it plays sound 1 and kills
 * the worm unless time is running back. It turns the worm's collider into a trigger, zeroes the
 * parent's vertical velocity and sets FoxData.isCount, so the next FixedUpdate applies the bounce.
 */
using UnityEngine;

public class FoxFoot : MonoBehaviour
{

    BoxCollider2D m_col;
    Rigidbody2D m_rigid;
    Animator m_anima;

    FoxData FD;
    TimeControl tm;
    void Start()
    {
        m_col = transform.parent.GetComponent<BoxCollider2D>();
        m_rigid = transform.parent.GetComponent<Rigidbody2D>(); //가져오기
        m_anima = transform.parent.GetComponent<Animator>();
        FD = transform.parent.GetComponent<FoxData>();
        tm = Camera.main.GetComponent<TimeControl>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A trigger collider on the parent means the fox is already dead, so stomps are ignored.
        if (collision.tag == "worm" && !m_col.isTrigger)
        {
            if (!m_anima.GetCurrentAnimatorStateInfo(0).IsName("Die") && !m_anima.GetCurrentAnimatorStateInfo(0).IsName("DuDie"))
            {
                // A worm already in its Die state is skipped, so one worm gives only one bounce.
                if (!collision.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"))
                {
                    transform.parent.GetComponent<FoxData>().SetAudio(1);
                    if (!tm.isTimeBack)
                    {
                        collision.GetComponent<Animator>().Play("Die");
                    }
                    // The worm's collider turns into a trigger even during time-back, when the Die
                    // animation is not played.
                    collision.GetComponent<BoxCollider2D>().isTrigger = true;
                    m_rigid.velocity = new Vector2(m_rigid.velocity.x, 0); //트리거 되기 전 움직임 무효
                    FD.isCount = true;
                }
            }
        }
    }
}
