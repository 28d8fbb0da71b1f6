/*
 * Shows the kill feed. OnKill is a Photon RPC that scrolls the text lines of
 * ControllerResourse._TextsKill up by one and puts the new message last.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextKills : Photon.MonoBehaviour {
    public ControllerResourse _ControllerResourse;

	// Use this for initialization
	void Start () {
        if (_ControllerResourse==null){
            _ControllerResourse = GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    [PunRPC]
    void OnKill(string textKill){
        print(textKill);

        // Each line takes the text of the line below it. For example, with 3 lines [a, b, c] and
        // new message n, the lines become [b, c, n] and a drops out.
        for (int i = 0; i < _ControllerResourse._TextsKill.Length-1; i++){
            _ControllerResourse._TextsKill[i].text = _ControllerResourse._TextsKill[i + 1].text;
        }
        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length-1].text=textKill;
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
    }
}
