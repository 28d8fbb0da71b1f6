/*
 * Spins the object clockwise around z by SpeedRotate each physics step. While a ControllerResourse
 * is set, it also adds one point per second.
 */
using UnityEngine;

public class RotateAddPoint : MonoBehaviour {
    public float SpeedRotate;
    public ControllerResourse _ControllerResourse;
    public float tm;

	// Use this for initialization
	void Start () {
	
	}
    void FixedUpdate () {
        transform.Rotate(Vector3.forward * - SpeedRotate);
    }
	// Update is called once per frame
	void Update () {
        if (_ControllerResourse!=null){
            tm+=Time.deltaTime;
            if (tm>=1){
                _ControllerResourse.points++;
                // Resetting to 0 drops any overshoot, so 1.02 seconds becomes 0 rather than 0.02.
                tm = 0;
            }
        }
	}
}
