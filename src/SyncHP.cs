using UnityEngine;
using UnityEngine.UI;

public class SyncHP : Photon.MonoBehaviour {

    public Image ImageHp;
    public HP _HP;
    public int Points;
    public ControllerResourse _ControllerResourse;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {



	}

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
        if (stream.isWriting){
            // HP is owner-authoritative. Each receive overwrites the observer's local _HP,
            // replacing any damage applied on that side.
            stream.SendNext(_HP._HP);
        }else{
            _HP._HP = (int) stream.ReceiveNext();
        }
    }
}
