using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour {
    public InputField TextInput;
	// Use this for initialization
	void Start () {
        const string appKey = "YOUR_APPODEAL_APP_KEY";
        // The location permission check is turned off before initialize runs.
        AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
        AppodealAds.Unity.Api.Appodeal.initialize(appKey, 129);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // The play button: the typed nickname goes with the player into a room.
    public void OnPlay () {
        PhotonNetwork.playerName = TextInput.text;
        PhotonNetwork.JoinRandomRoom();
    }
    void OnJoinedRoom () {
        PhotonNetwork.LoadLevel("Game");
    }
}
