using UnityEngine;

/// <summary>
/// A moving platform: the parent of the colliders tagged "plantform". It moves along x at
/// speedplus, which whatever stands on it takes as its own; the death freeze stops it through its
/// constraints.
/// </summary>
public class Item : MonoBehaviour {
    public bool isUnTime = false;
    public float speedplus = 0f;

    private Rigidbody2D m_rigid;

	// Use this for initialization
	void Start () {
        m_rigid = GetComponent<Rigidbody2D>();
	}

    void FixedUpdate () {
        m_rigid.velocity = new Vector2(speedplus, 0);
    }
}
