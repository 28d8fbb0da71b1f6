using UnityEngine;

public class SaveVariables : Photon.MonoBehaviour {
    public Transform Head;
    public Animator _Animator;

	// Use this for initialization
	void Start () {
        // Only the first instance to start fills ControllerHero's Head, Animator and Player; later
        // ones leave them alone.
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Head==null){
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Head = Head;
        }
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>()._Animator == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>()._Animator = _Animator;
        }
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerHero>().Player = gameObject;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo      info) {
    }
}
