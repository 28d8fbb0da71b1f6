using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On NewCam beside ControllerResourse. While the pointer is held, Player walks toward it and Head
/// turns toward it. UseBut is the swing button: Use 1 keeps the hero swinging, 0 rests.
/// </summary>
public class ControllerHero : MonoBehaviour {
    public Transform Head;
    public Animator _Animator;
    public GameObject Player;
    public AnimatorStateInfo _ASI;
    public int Use;
    public Image UseBut;
    public float speed = 0.001f;
    public float speedRot = 10f;

	// Update is called once per frame
	void Update () {
        if (_Animator != null){
            _Animator.SetBool("Udar", Use == 1);
            _ASI = _Animator.GetCurrentAnimatorStateInfo(0);
        }
        if (Player != null && Input.GetMouseButton(0)){
            // The step grows with the pointer's distance from the screen's centre.
            Vector3 dir = Input.mousePosition - new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Player.transform.position = Player.transform.position + dir * speed;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            Head.rotation = Quaternion.RotateTowards(Head.rotation, Quaternion.Euler(0, 0, angle), speedRot);
        }
	}

    public void OnUseBut(){
        if (Use == 0){
            Use = 1;
            UseBut.color = new Color(1f, 1f, 1f, 1f);
        }else{
            Use = 0;
            UseBut.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }
}
