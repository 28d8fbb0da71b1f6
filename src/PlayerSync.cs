/*
 * Keeps a rotation field and two flags, with firstTake set on each enable. The serialize and
 * update methods are empty.
 */
using UnityEngine;

public class PlayerSync : Photon.MonoBehaviour {

    private Quaternion rotation;
	private bool YesRot=false;
	private bool firstTake = false;
	
	void OnEnable(){
		firstTake = true;
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
