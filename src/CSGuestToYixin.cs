using UnityEngine;

/// <summary>
/// Has no behaviour; Start and Update are empty.
/// </summary>
public class CSGuestToYixin : MonoBehaviour
{
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
