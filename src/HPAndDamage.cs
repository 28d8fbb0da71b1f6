/*
 * A networked object with hit points that is destroyed on all clients once Hp reaches zero. While
 * it touches another owner's PlayerGame object and has Damage set with Player clear, it drains 2
 * HP per contact step.
 */
using UnityEngine;

public class HPAndDamage : Photon.MonoBehaviour {
    public bool Player;
    public bool Damage;
    public int Hp=15;
    public int IdOwner;

	// Use this for initialization
	void Start () {
	
	}
    [PunRPC]
    void networkDestroy(){
        Destroy(gameObject);
    }
	// Update is called once per frame
	void Update () {
	    if (Hp<=0){
            // The RPC is sent every frame until the object is destroyed, so several calls may go
            // out.
            photonView.RPC("networkDestroy",PhotonTargets.All);
        }
	}
    void OnCollisionStay2D (Collision2D other2D){
        // ownerId is compared with IdOwner so that the player who owns this object takes no
        // damage.
        if (other2D.gameObject.tag=="PlayerGame" && other2D.gameObject.GetComponent<PhotonView>().ownerId!=IdOwner && Player==false && Damage==true){
            other2D.gameObject.GetComponent<HP>()._HP-=2;
        }
    }
}
