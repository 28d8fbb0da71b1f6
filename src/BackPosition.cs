using UnityEngine;

/// <summary>
/// On resources and placed blocks: a hit makes the object recoil a little from where it rests, and
/// it goes back there a moment later.
/// </summary>
public class BackPosition : MonoBehaviour {
    public Vector3 StartPosition;
    public float tm;

	// Use this for initialization
	void Start () {
        StartPosition = transform.position;
	}

	// Update is called once per frame
	void Update () {
        if (tm > 0){
            tm -= Time.deltaTime;
            if (tm <= 0){
                transform.position = StartPosition;
            }
        }
	}

    public void OnUdarBack(){
        transform.position = StartPosition + new Vector3(0.2f, 0.2f, 0);
        tm = 0.1f;
    }
}
