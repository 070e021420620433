/*
 * Buffers input from its public methods and hands it to the FoxData on the same object once per
 * physics step. When the object is tagged "Fox", each call is also relayed to every object
 * carrying copyTag, so the copies made at mirrors receive the same input. The copies are tagged
 * "du" or "dul", not "Fox", so they do not relay again and the relay stops one level deep.
 */
using UnityEngine;

public class FoxControl : MonoBehaviour
{
    FoxData m_data;
    bool m_jump;
    float inputX;
    bool m_do;

    /// <summary>
    /// Set in Start to "dul" in the scene named World5 and to "du" in every other scene, matching
    /// the tag Duplicate gives to copies.
    /// </summary>
    string copyTag;



    private void Start()
    {
        m_data = GetComponent<FoxData>();

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "World5")
            copyTag = "dul";
        else
            copyTag = "du";
    }
    /// <summary>
    /// Jump and operate are one-shot flags, cleared right after being forwarded so one press acts
    /// on one physics step. inputX is not cleared here and keeps driving Move until an Out method
    /// sets it to 0.
    /// </summary>
    private void FixedUpdate()
    {
        m_data.Move(m_jump, inputX);
        m_jump = false;

        m_data.DoOp(m_do);
        m_do = false;
    }


    public void InPressl()
    {
        inputX = -1;
        if (this.gameObject.tag == "Fox")
        {
            // Every object found with copyTag needs a FoxControl, since GetComponent's result is
            // called without a check.
            GameObject[] others = GameObject.FindGameObjectsWithTag(copyTag);
            for(int i =0;i< others.Length; i++)
            {
                others[i].GetComponent<FoxControl>().InPressl();
            }
        }
    }

    /// <summary>
    /// Either release sets inputX to 0, so letting go of left also stops movement while right is
    /// still held.
    /// </summary>
    public void OutPressl()
    {
        inputX = 0;
        if (this.gameObject.tag == "Fox")
        {
            GameObject[] others = GameObject.FindGameObjectsWithTag(copyTag);
            for (int i = 0; i < others.Length; i++)
            {
                others[i].GetComponent<FoxControl>().OutPressl();
            }
        }
    }

    public void InPressr()
    {
        inputX = 1;
        if (this.gameObject.tag == "Fox")
        {
            GameObject[] others = GameObject.FindGameObjectsWithTag(copyTag);
            for (int i = 0; i < others.Length; i++)
            {
                others[i].GetComponent<FoxControl>().InPressr();
            }
        }
    }

    public void OutPressr()
    {
        inputX = 0;
        if (this.gameObject.tag == "Fox")
        {
            GameObject[] others = GameObject.FindGameObjectsWithTag(copyTag);
            for (int i = 0; i < others.Length; i++)
            {
                others[i].GetComponent<FoxControl>().OutPressr();
            }
        }
    }

    public void OnJump()
    {
        m_jump = true;
        if(this.gameObject.tag == "Fox")
        {
            GameObject[] others = GameObject.FindGameObjectsWithTag(copyTag);
            for (int i = 0; i < others.Length; i++)
            {
                others[i].GetComponent<FoxControl>().OnJump();
            }
        }
    }

    public void DoOp()
    {
        m_do = true;
        if (this.gameObject.tag == "Fox")
        {
            GameObject[] others = GameObject.FindGameObjectsWithTag(copyTag);
            for (int i = 0; i < others.Length; i++)
            {
                others[i].GetComponent<FoxControl>().DoOp();
            }
        }
    }
}
