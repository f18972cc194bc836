/*
 * Hides the on-screen jump, dunk and attack buttons on every platform except iPhone and Android,
 * so only those touch builds show them.
 */
using UnityEngine;

public class VersionController : MonoBehaviour {

    public GameObject buttonJump;
    public GameObject buttonDunk;
    public GameObject buttonAttack;

	// Use this for initialization
	void Start () 
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            buttonAttack.SetActive(false);
            buttonJump.SetActive(false);
            buttonDunk.SetActive(false);
        }
	}
}
