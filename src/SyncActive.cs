/*
 * Keeps the active state of two axes, their colliders and six block objects in step over Photon.
 * The writing side sends ten booleans each serialization, and the reading side applies them to its
 * own copies.
 */
using UnityEngine;

public class SyncActive : Photon.MonoBehaviour {
    public GameObject Axe1;
    public GameObject Axe2;
    public GameObject BlockPechenko;
    public GameObject BlockApple;
    public GameObject BlockStar;
    public GameObject BlockWood;
    public GameObject BlockStone;
    public GameObject BlockMelnic;
	
	// Update is called once per frame
	void Update () {
	}
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
        // Read and write order must match exactly. Reordering or adding a value on one side makes
        // every later read land on the wrong object.
        if (stream.isWriting){
            stream.SendNext(Axe1.activeSelf);
            stream.SendNext(Axe2.activeSelf);
            // A collider's enabled flag is sent apart from activeSelf, so an axe can be shown
            // while its hitbox is off.
            stream.SendNext(Axe1.GetComponent<BoxCollider2D>().enabled);
            stream.SendNext(Axe2.GetComponent<BoxCollider2D>().enabled);
            stream.SendNext(BlockPechenko.activeSelf);
            stream.SendNext(BlockApple.activeSelf);
            stream.SendNext(BlockStar.activeSelf);
            stream.SendNext(BlockWood.activeSelf);
            stream.SendNext(BlockStone.activeSelf);
            stream.SendNext(BlockMelnic.activeSelf);
        }else{
            // Each value is cast back to bool in the same order it was sent.
            Axe1.SetActive((bool) stream.ReceiveNext());
            Axe2.SetActive((bool) stream.ReceiveNext());
            Axe1.GetComponent<BoxCollider2D>().enabled=(bool) stream.ReceiveNext();
            Axe2.GetComponent<BoxCollider2D>().enabled=(bool) stream.ReceiveNext();
            BlockPechenko.SetActive((bool) stream.ReceiveNext());
            BlockApple.SetActive((bool) stream.ReceiveNext());
            BlockStar.SetActive((bool) stream.ReceiveNext());
            BlockWood.SetActive((bool) stream.ReceiveNext());
            BlockStone.SetActive((bool) stream.ReceiveNext());
            BlockMelnic.SetActive((bool) stream.ReceiveNext());
        }
    }
}
