/*
 * Syncs whether the player object and its health bar are active. The bar reference comes from
 * HP.Start.
 */
using UnityEngine;

public class SyncPlayerRestart : Photon.MonoBehaviour {
    public GameObject Player;
    public GameObject HpBar;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        
	}
    void OnPhotonSerializeView(PhotonStream      stream, PhotonMessageInfo info){
        if (stream.isWriting){
            stream.SendNext(Player.activeSelf);
            // Sends false when no bar has been assigned yet, so the stream always carries two
            // values.
            stream.SendNext(HpBar!=null && HpBar.activeSelf);
        }else{
            Player.SetActive((bool) stream.ReceiveNext());
            // The second value is read only when this client has a bar assigned.
            if (HpBar!=null){
                HpBar.SetActive((bool) stream.ReceiveNext());
            }
        }
    }
}
