/*
 * Tool hitbox that turns strikes into resources. While overlapping a tagged target during an
 * animation state tagged UdarYes, it adds to the shared ControllerResourse counters and calls
 * OnUdarBack on the target. OneUdar allows one hit per swing and goes back to 0 when the animation
 * state is tagged UdarNo. For block targets it lowers HPAndDamage.Hp instead of adding resources.
 */
using UnityEngine;

public class OnTrigger : Photon.MonoBehaviour {
    public string TagFood;
    public string TagWood;
    public string TagStone;
    public string TagBlockItems;
    public ControllerResourse _ControllerResourse;
    public ControllerHero _ControllerHero;
    public int OneUdar;
    public int Damage;
    public float tm;
    public bool Mech;
    public bool NoMy = false;

    public GameObject Player;

	// Use this for initialization
	void Start () {
        // Reset to 1 at every start, so a non-Mech hit adds 1 unless something changes the
        // preference afterwards.
        PlayerPrefs.SetInt("CountItemsAdd",1);
        if (_ControllerResourse==null){
            _ControllerResourse =GameObject.FindWithTag("NewCam").GetComponent<ControllerResourse>();
        }
        if (_ControllerHero==null){
            _ControllerHero = GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>();
        }
	}

    // Update is called once per frame
    void Update () {
        // This reset is what lets the next swing count. Without a UdarNo state between strikes,
        // only the first strike scores.
        if (_ControllerHero._ASI.IsTag("UdarNo")){
            OneUdar = 0;
        }
    }
    void OnTriggerStay2D(Collider2D other2D){
        // Gathering runs only while Player still has LeaveRoom, which HP.Start removes from every
        // instance that starts after ControllerResourse.Axe1 is filled.
        if(Player.GetComponent<LeaveRoom>()){
            if (other2D.gameObject.tag==TagFood && _ControllerHero!=null && _ControllerHero.Use==1 && OneUdar==0 && _ControllerHero._ASI.IsTag("UdarYes")){
                other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();
                // Mech hits always add exactly 1, whatever CountItemsAdd holds.
                if (Mech==false){
                    _ControllerResourse.food+=PlayerPrefs.GetInt("CountItemsAdd");
                }
                if (Mech==true){
                    _ControllerResourse.food++;
                }
                // Each scoring hit also adds 1 countAge, whatever the amount of food added.
                _ControllerResourse.countAge++;
                OneUdar=1;
            }
            if (other2D.gameObject.tag==TagWood && _ControllerHero!=null && _ControllerHero.Use==1 && OneUdar==0 && _ControllerHero._ASI.IsTag("UdarYes")){
                other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();
                if (Mech==false){
                    _ControllerResourse.wood+=PlayerPrefs.GetInt("CountItemsAdd");
                }
                if (Mech==true){
                    _ControllerResourse.wood++;
                }
                _ControllerResourse.countAge++;
                OneUdar=1;
            }
            if (other2D.gameObject.tag==TagStone && _ControllerHero!=null && _ControllerHero.Use==1 && OneUdar==0  && _ControllerHero._ASI.IsTag("UdarYes")){
                other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();
                if (Mech==false){
                    _ControllerResourse.stone+=PlayerPrefs.GetInt("CountItemsAdd");
                }
                if (Mech==true){
                    _ControllerResourse.stone++;
                }
                _ControllerResourse.countAge++;
                OneUdar=1;
            }
            // An Enemy hit gives nothing here but still uses up the swing, so no resource hit can
            // follow in the same swing.
            if (other2D.gameObject.tag=="Enemy" && _ControllerHero!=null && _ControllerHero.Use==1 && OneUdar==0 && _ControllerHero._ASI.IsTag("UdarYes")){
                OneUdar=1;
            }
            if (other2D.gameObject.tag==TagBlockItems && _ControllerHero!=null && _ControllerHero.Use==1 && OneUdar==0 && _ControllerHero._ASI.IsTag("UdarYes")){
                other2D.gameObject.GetComponent<BackPosition>().OnUdarBack();
                // With the default Hp of 15, a block needs 15 swings before HPAndDamage destroys
                // it.
                other2D.gameObject.GetComponent<HPAndDamage>().Hp--;
                OneUdar=1;
            }
        }
    }
}
