using UnityEngine;

/// <summary>
/// A cloud launched by a Volcano at its shotspeed. Riders add its horizontal speed to theirs; the
/// death freeze stops it through its constraints.
/// </summary>
public class Cloud : MonoBehaviour {
    public bool isUnTime = false;
    public Vector2 movement;
    public float speedplus = 0f;

    private Rigidbody2D m_rigid;

	// Use this for initialization
	void Start () {
        m_rigid = GetComponent<Rigidbody2D>();
	}

    void FixedUpdate () {
        speedplus = movement.x;
        m_rigid.velocity = movement;
    }
}
