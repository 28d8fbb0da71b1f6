using UnityEngine;

public class StayNoneTrigger : MonoBehaviour {
    public bool GoStay;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
    /// <summary>
    /// GoStay reflects the last overlapping collider reported. It is false over blocks and
    /// resources and true over anything else.
    /// </summary>
    void OnTriggerStay2D(Collider2D other2D){
        if (other2D.gameObject.tag=="BlockItems" || other2D.gameObject.tag=="Wood" || other2D.gameObject.tag=="Stone" || other2D.gameObject.tag=="Food"){
            GoStay = false;
        }else{
            GoStay = true;
        }
    }
}
