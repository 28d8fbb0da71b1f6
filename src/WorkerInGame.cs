using UnityEngine;

/// <summary>
/// In the game scene, after the scene's own Start messages (its object comes last): spawns the local
/// player at a random point of the map. Leaving the room opens the menu again.
/// </summary>
public class WorkerInGame : Photon.MonoBehaviour {
    public GameObject PlayerPrefab;

	// Use this for initialization
	void Start () {
        PhotonNetwork.Instantiate(PlayerPrefab.name, new Vector2(Random.Range(-67, 38), Random.Range(-47, 14)), Quaternion.identity, 0);
	}

    void OnLeftRoom(){
        PhotonNetwork.LoadLevel("Menu");
    }
}
