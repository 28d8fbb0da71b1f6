using UnityEngine;
using UnityEngine.UI;

public class HPBarPosition : MonoBehaviour {
    public Transform ObjectPositions;
    public Text TextNickName;
    public Image ImageBar;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The bar destroys itself once the followed player is gone, so it never lingers.
        if (ObjectPositions!=null){
            transform.position=(ObjectPositions.position);
        }else{
            Destroy(gameObject);
        }
	}
    void FixedUpdate(){
    
    }
}
