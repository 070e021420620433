/*
 * A trigger zone that puts a living Fox, or a du not in DuDie, into untime. It sets
 * FoxData.isUnTime and plays the particle system on the character's fourth child. If time is
 * rewinding, each stay restarts the rewind with FinishBack then BeginBack. When a living character
 * leaves, a coroutine clears the flag and stops the particles 3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UntimeArea : MonoBehaviour {

    GameObject Fox;
    FoxData FD;
    Animator FA;
    ParticleSystem ps;

    TimeControl tm;

	// Use this for initialization
	void Start () {
        // Fox is found by name once, and its fourth child must hold a ParticleSystem.
        Fox = GameObject.Find("Fox");
        FD = Fox.GetComponent<FoxData>();
        ps = Fox.transform.GetChild(3).GetComponent<ParticleSystem>();

        tm = Camera.main.GetComponent<TimeControl>();

        FA = Fox.GetComponent<Animator>();
	}
	
    void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.name == "Fox")
        {
            if (!FA.GetCurrentAnimatorStateInfo(0).IsName("Die"))
            {
                FD.isUnTime = true;
                ps.Play();

                // This restart repeats on every physics step the character stays inside during a
                // rewind.
                if (tm.isTimeBack)
                {
                    tm.FinishBack();
                    tm.BeginBack();
                }
            }
        }

		if(collision.tag == "du")
		{
			if (!collision.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DuDie"))
			{
				collision.GetComponent<FoxData>().isUnTime = true;
				collision.transform.GetChild(3).GetComponent<ParticleSystem>().Play();
				if (tm.isTimeBack)
				{
					tm.FinishBack();
					tm.BeginBack();
				}
			}
		}
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "Fox")
        {
            if (!FA.GetCurrentAnimatorStateInfo(0).IsName("Die"))
            {
                StartCoroutine(WaitAndClear(1, collision)); 
            }
        }
		if(collision.tag == "du")
		{
			if (!collision.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DuDie"))
			{
                StartCoroutine(WaitAndClear(2, collision));
			}
		}
    }

    IEnumerator WaitAndClear(int index, Collider2D collision)
    {
        // Index 1 means Fox and uses the cached references. Any other index uses the collider,
        // which is skipped if it was destroyed during the wait.
        yield return new WaitForSeconds(3f);
        if (index == 1)
        {
            FD.isUnTime = false;
            ps.Stop();
        }
        else if(collision != null)
        {
            collision.GetComponent<FoxData>().isUnTime = false;
            collision.transform.GetChild(3).GetComponent<ParticleSystem>().Stop();
        }
    }
}
