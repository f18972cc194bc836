using UnityEngine;

/// <summary>
/// Keeps where the player starts the run: the jump comes back down to its height and the distance
/// run is measured from it.
/// </summary>
public class WorldBuilder : MonoBehaviour {

    public Vector3 startPlayerPosition;

    void Awake()
    {
        startPlayerPosition = GameObject.Find("PlayerObject").transform.position;
    }
}
