using UnityEngine;

/// <summary>
/// A trigger that gives a worm entering it x as its carried speed from then on.
/// </summary>
public class WormHole : MonoBehaviour {
    public float x = 0f;
}
