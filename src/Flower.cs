using UnityEngine;

/// <summary>
/// An animated plant; the death freeze stops its animator unless it is untimed.
/// </summary>
public class Flower : MonoBehaviour {
    public bool isUnTime = false;
}
