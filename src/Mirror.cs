/*
 * Public mirror settings; on start it creates an empty object named after this one plus Holder.
 */
using UnityEngine;

public class Mirror : MonoBehaviour {
	public GameObject duMirror;
	public bool canDu = true;
	public bool target=false;
	public int dire=0;
    private AudioSource _audio;
	// Use this for initialization
	void Start () {
		new GameObject (gameObject.name + "Holder");
	}

}
