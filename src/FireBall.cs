using UnityEngine;

/// <summary>
/// A fireball; the death freeze stops its body, animator and its two particle children unless it
/// is untimed.
/// </summary>
public class FireBall : MonoBehaviour {
    public bool isUnTime = false;
}
