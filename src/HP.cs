/*
 * Tracks one networked player's health, shows it on a floating bar and reports a kill when an axe
 * hit takes it to zero. Start creates the bar under the canvas tagged CanvasBarName and aims it at
 * this transform. Update keeps the bar width in step with _HP. Update also fills any empty axe and
 * block slots on the shared ControllerResourse found on the NewCam object. OnTriggerEnter2D takes
 * 15 or 20 off _HP per axe hit and sends the OnKill RPC once, on the lethal hit.
 */
using UnityEngine;
using UnityEngine.UI;

public class HP : Photon.MonoBehaviour {
    public GameObject HpBar;
    private GameObject HpBarInst;
    public Image ImageBar;
    public GameObject Axe1;
    public GameObject Axe2;
    public GameObject BlockPechenko;
    public GameObject BlockApple;
    public GameObject BlockStar;
    public GameObject BlockWood;
    public GameObject BlockStone;
    public GameObject BlockMelnic;
    public int IdAxe1;
    public int IdAxe2;
    public ControllerResourse _ControllerResourse;
    public int _HP = 100;
    public int ThisIdVieW;
    public int ThisIdVieWPrin;
    public int oneotpr;

	// Use this for initialization
	void Start () {
        // Stored for reference only; nothing else in this class reads it.
        ThisIdVieW=photonView.viewID;
        // Axe1 on the shared ControllerResourse is filled by the first HP to run Update. So any HP
        // that starts after that drops its LeaveRoom and turns off its axes' OnTrigger, which
        // shuts off resource gathering through those axes.
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe1!=null){
            Destroy(gameObject.GetComponent<LeaveRoom>());
            Axe1.GetComponent<OnTrigger>().enabled = false;
            Axe2.GetComponent<OnTrigger>().enabled = false;
        }
        else if (_ControllerResourse==null){
            _ControllerResourse = GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>();
        }


        HpBarInst=(GameObject)Instantiate(HpBar,HpBar.transform.position,HpBar.transform.rotation);
        HpBarInst.transform.SetParent(GameObject.FindWithTag("CanvasBarName").transform);
        // HPBarPosition follows this transform and destroys the bar once the transform is gone.
        HpBarInst.GetComponent<HPBarPosition>().ObjectPositions=transform;
        HpBarInst.GetComponent<HPBarPosition>().TextNickName.text=photonView.owner.NickName;

        ImageBar=HpBarInst.GetComponent<HPBarPosition>().ImageBar;
        // The bar is handed over only if none is set yet, so SyncPlayerRestart can sync its active
        // state.
        if (gameObject.GetComponent<SyncPlayerRestart>().HpBar==null){
            gameObject.GetComponent<SyncPlayerRestart>().HpBar=HpBarInst;
        }
    }
	
	// Update is called once per frame
	void Update () {

        // Refreshed every frame so OnTriggerEnter2D can tell this object's own axes from other
        // players' axes by instance ID.
        if (IdAxe1!=Axe1.GetInstanceID()){
            IdAxe1 = Axe1.GetInstanceID();
        }
        if (IdAxe2!=Axe2.GetInstanceID()){
            IdAxe2 = Axe2.GetInstanceID();
        }

        // Width is _HP times 1.09 pixels, so 100 HP gives 109 and 50 HP gives 54.5. A negative _HP
        // gives a negative width.
        ImageBar.rectTransform.sizeDelta=new Vector2(_HP*1.09f,ImageBar.rectTransform.sizeDelta.y);
        
        // Each slot is written only while empty, so the first HP whose Update runs supplies the
        // axes and blocks. NoMy is set to true on the axes it registers.
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe1==null){
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe1 = Axe1;
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe1.GetComponent<OnTrigger>().NoMy=true;
        }
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe2 == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe2 = Axe2;
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().Axe2.GetComponent<OnTrigger>().NoMy = true;
        }

        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockPechenko == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockPechenko = BlockPechenko;
        }
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockApple == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockApple = BlockApple;
        }
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockStar == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockStar = BlockStar;
        }
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockWood == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockWood = BlockWood;
        }
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockStone == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockStone = BlockStone;
        }
        if (GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockMelnic == null)
        {
            GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>().BlockMelnic = BlockMelnic;
        }

	}

    void OnTriggerEnter2D (Collider2D other2D){
        // A hit from this object's own Axe1 is ignored because its instance ID matches IdAxe1.
        if (other2D.gameObject.tag == "Axe1" && other2D.gameObject.GetInstanceID()!=IdAxe1){
            // A kill is reported only when this hit crosses from positive to zero or below, and
            // only while oneotpr is 0. For example, 15 or 10 HP counts as a kill, but 0 HP does
            // not.
            if (_HP>0&&(_HP-15)<=0 && oneotpr==0){
                // Every link from the axe to its owner's ControllerResourse must exist, or no
                // bonus and no message is sent.
                if (other2D.gameObject.GetComponent<OnTrigger>() && other2D.gameObject.GetComponent<OnTrigger>().Player &&
                    other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>() &&
                    other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>()._ControllerResourse){

                    // The attacker's ControllerResourse, not this player's, gets 20 countAge.
                    other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>()._ControllerResourse.countAge += 20;

                    // Sent to every client through this photon view to an OnKill RPC method, such
                    // as TextKills.OnKill. The message pairs the local PhotonNetwork.playerName
                    // with the victim's name shown on the bar.
                    photonView.RPC("OnKill", PhotonTargets.All, "'" + PhotonNetwork.playerName + "' KILL '"+HpBarInst.GetComponent<HPBarPosition>().TextNickName.text+"'");
                }
                // Set even when the attacker chain was missing, so later lethal hits stay silent
                // while it is 1.
                oneotpr =1;
            }
            // The subtraction runs on every counted hit, so _HP can drop below zero.
            _HP -= 15;
        }
        if (other2D.gameObject.tag == "Axe2" && other2D.gameObject.GetInstanceID()!=IdAxe2){
            // Same test as for Axe1 but with 20 damage. For example, 20 HP counts as a kill, and
            // so does 5 HP.
            if (_HP>0&&(_HP-20)<=0 && oneotpr==0){
                if (other2D.gameObject.GetComponent<OnTrigger>() && other2D.gameObject.GetComponent<OnTrigger>().Player &&
                    other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>() &&
                    other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>()._ControllerResourse)
                {

                    other2D.gameObject.GetComponent<OnTrigger>().Player.GetComponent<HP>()._ControllerResourse.countAge += 20;

                    photonView.RPC("OnKill", PhotonTargets.All, "'" + PhotonNetwork.playerName + "' KILL '"+HpBarInst.GetComponent<HPBarPosition>().TextNickName.text+"'");
                }
                oneotpr = 1;

            }
            _HP -= 20;
        }
    }


    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
    }
}
