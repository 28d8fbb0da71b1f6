using UnityEngine;

/// <summary>
/// Its presence marks the local player. HP.Start removes it from other copies, and OnTrigger checks
/// for it.
/// </summary>
public class LeaveRoom : Photon.MonoBehaviour {
    public HP _HP;

    // Use this for initialization
    void Start () {
        _HP=gameObject.GetComponent<HP>();
    }

    // Update is called once per frame
    void Update () {

    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
    }
}
