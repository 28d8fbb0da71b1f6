/*
 * Tracks the local player's food, wood and stone, the age progress bar and a shared points
 * leaderboard, and drives item use and building placement. Update refreshes the HUD each frame,
 * advances the age when countAge reaches 100, opens the leave menu on death and broadcasts points
 * through the Lader RPC, which every client uses to rebuild its copy of the parallel names, point,
 * ViewId and PlayerID arrays. Choosing an item with OnModeItem shows a preview object and sets
 * ModeItem to 1. OnUseItem then consumes food, or spends resources to network-instantiate a
 * building, and resets the mode. A finished rewarded video revives the player.
 */
using UnityEngine;
using UnityEngine.UI;
using AppodealAds.Unity.Api;


/// <summary>
/// Also receives Appodeal rewarded-video callbacks once Start registers it; onRewardedVideoFinished
/// is the one that revives the player.
/// </summary>
public class ControllerResourse : Photon.MonoBehaviour, AppodealAds.Unity.Common.IRewardedVideoAdListener
{
    public Text TextFood, TextWood, TextStone, TextPoints, TextAge, TextCol;

    /// <summary>
    /// Resources spent by items and buildings; Start adds the stored AddItems bonus to food, wood
    /// and stone. Update watches points for leaderboard broadcasts, and age goes up by one each
    /// time countAge reaches 100.
    /// </summary>
    public int food, wood, stone, points,age;

    /// <summary>
    /// Count of live buildings per kind, rebuilt from the matching My* array before each placement;
    /// the caps are 10 stars, 5 mills and 20 each of blocks, stones and stone mines.
    /// </summary>
    public int StarOgran, MelnikOgran, BlockOgran, StoneOgran, StoneMineOgran;
    /// <summary>
    /// Progress toward the next age, from 0 to 100; Update also uses it to size ImageAge, so 100
    /// gives a width of 265.
    /// </summary>
    public float countAge;
    public Image ImageAge;

    public GameObject PanelInformItem;
    public GameObject SelectPanel1, SelectPanel2, SelectPanel3;
    public GameObject _appleIcon, _cookieIcon, _startIcon, _mineIcon;
    /// <summary>
    /// Name of the last item passed to OnModeItem; OnUseItem reads it to decide what to consume or
    /// build.
    /// </summary>
    public string VibItem;
    /// <summary>
    /// 0 shows Axe1 and 1 shows Axe2 whenever a tool is put back in the hand.
    /// </summary>
    public int TypeAxe;

    /// <summary>
    /// 0 means the tool is in the hand and 1 means an item preview is open and waiting for
    /// OnUseItem. 2 exists only inside OnModeItem, where it marks a cancelled preview before being
    /// reset to 0.
    /// </summary>
    public int ModeItem;

    /// <summary>
    /// Hand tools and the preview objects shown while an item is selected; Start fills them by name
    /// from the scene.
    /// </summary>
    public GameObject Axe1, Axe2, BlockPechenko, BlockApple, BlockStar, BlockWood, BlockStone, BlockMelnic;

    /// <summary>
    /// Prefabs whose names are passed to PhotonNetwork.Instantiate, so PUN must be able to load
    /// them by name from a Resources folder.
    /// </summary>
    public GameObject BlockStarPrefab,BlockWoodPrefab, BlockStonePrefab, BlockStoneMinePrefab, BlockMelnicPrefab;
    /// <summary>
    /// Up to 1000 buildings placed by this player, each stored in the first null slot. The array is
    /// created in Start, so OnUseItem must not place anything before Start has run.
    /// </summary>
    GameObject[] MasPrefabs;

    /// <summary>
    /// Parallel leaderboard arrays: slot i holds one player's name, points, controller view id and
    /// owner id. An empty name together with view id 0 marks a free slot.
    /// </summary>
    public string[] names = new string[12];
    public int[] point = new int[12];
    public int[] ViewId = new int[12];

    public int[] PlayerID = new int[12];
    /// <summary>
    /// Only these rows are drawn, so after sorting only the top entries of the 12 slots are
    /// visible.
    /// </summary>
    public Text[] TextTable = new Text[6];
    public GameObject[] MasPlayerConnected = new GameObject[12];

    /// <summary>
    /// The points value seen on the previous frame; Update compares it with points to detect a
    /// change.
    /// </summary>
    public int SavePoints;

    public Text[] _TextsKill;
    /// <summary>
    /// Counts point changes; the Lader RPC is sent only on every second change.
    /// </summary>
    public int pat;

    public WorkerInGame _WorkerInGame;
    public float tm;
   public GameObject MenuLeave;

    /// <summary>
    /// Buildings this player has placed, one array per kind. Unity's null check is true for
    /// destroyed objects, so a destroyed building frees its slot and lowers the count.
    /// </summary>
    public GameObject[] MyStar, MyMelnic, MyBlock, MyStone, MyStoneMine;

    /// <summary>
    /// Registers the ad callbacks, applies the one-time resource bonus and caches the scene
    /// objects.
    /// </summary>
    void Start()
    {
        Appodeal.setRewardedVideoCallbacks(this);

        // The same stored AddItems value is added to each of the three resources and then cleared,
        // so a later scene load does not add it again.
        food = food + PlayerPrefs.GetInt("AddItems", 0);
        wood = wood + PlayerPrefs.GetInt("AddItems", 0);
        stone = stone + PlayerPrefs.GetInt("AddItems", 0);
        PlayerPrefs.SetInt("AddItems", 0);

        // Starting SavePoints at points keeps Update from broadcasting the initial score as a
        // change.
        SavePoints = points;
        MasPrefabs = new GameObject[1000];

        // GameObject.Find returns only active objects, so the tools and previews must be active in
        // the scene when Start runs.
        Axe1 = GameObject.Find("HandAxe");
        Axe2 = GameObject.Find("HandHammer");
        BlockPechenko = GameObject.Find("PechenPrefab");
        BlockApple = GameObject.Find("ApplePrefab");
        BlockStar = GameObject.Find("StarPrefab");
        BlockWood = GameObject.Find("BlockPrefab");
        BlockStone = GameObject.Find("RockPrefab");
        BlockMelnic = GameObject.Find("PointParentPrefab");
    }

    /// <summary>
    /// Runs on every client when a player leaves. It clears the slot whose view id and name both
    /// match, then re-sorts and redraws the table.
    /// </summary>
    [PunRPC]
    void LeaveNam(int _ViewId, string _name)
    {
        for (int i = 0; i < ViewId.Length; i++)
        {
            if (ViewId[i] == _ViewId && names[i] == _name)
            {
                names[i] = string.Empty;
                point[i] = 0;
                ViewId[i] = 0;
                break;
            }
        }
        // Each pass over i compares it with every a and swaps when point[a] is lower, which leaves
        // the arrays ordered by points, highest first. All four arrays are swapped together so
        // each slot still describes one player. Example: points {5, 9} become {9, 5} when i is 1
        // and a is 0.
        for (int i = 0; i < point.Length; i++)
        {

            int swapPoint = 0;
            string swapName = string.Empty;
            int swapViewId = 0;

            int swapPlayerID = 0;
            for (int a = 0; a < point.Length; a++)
            {
                if (point[a] < point[i])
                {
                    swapPoint = point[i];
                    swapName = names[i];
                    swapViewId = ViewId[i];
                    point[i] = point[a];
                    names[i] = names[a];
                    ViewId[i] = ViewId[a];

                    swapPlayerID = PlayerID[i];
                    PlayerID[i] = PlayerID[a];
                    PlayerID[a] = swapPlayerID;

                    point[a] = swapPoint;
                    names[a] = swapName;
                    ViewId[a] = swapViewId;
                }
            }
        }
        for (int i = 0; i < TextTable.Length; i++)
        {
            print(i);
            // Zero-point slots, including the one just cleared, are drawn as a bare rank number.
            if (point[i] != 0)
            {
                TextTable[i].color = new Color(1f, 1f, 1f, 1f);

                // The local player's own row is drawn dark grey. It is found by comparing the
                // slot's owner id with the owner of the Player view of the local ControllerHero.
                if (PlayerID[i] == GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId)
                {
                    TextTable[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                }
                if (point[i] <= 999)
                {
                    TextTable[i].text = (i + 1) + ". " + names[i] + ": " + point[i];
                }
                // Scores above 999 are shown in thousands rounded to two decimals, so 1500 shows
                // as 1.5k.
                if (point[i] > 999)
                {
                    float thousands = point[i] / 1000.0f;
                    thousands = (float)System.Math.Round(thousands, 2);
                    TextTable[i].text = (i + 1) + ". " + names[i] + ": " + thousands + "k";
                }
            }
            else
            {
                TextTable[i].text = (i + 1) + ". ";
            }
        }
    }
    /// <summary>
    /// Runs on every client with one player's current name, points, controller view id and owner
    /// id, and rebuilds the leaderboard from that data.
    /// </summary>
    [PunRPC]
    void Lader(string _name, int _point, int _ViewId,int _ownerId)
    {
        // First drops every slot whose owner id matches no object tagged PlayerGame, which removes
        // players who are no longer in the game.
        for (int q = 0; q < PlayerID.Length; q++)
        {
            if (PlayerID[q] != 0)
            {

                int inGame = 0;
                GameObject[] MasPlayerGame = GameObject.FindGameObjectsWithTag("PlayerGame");

                for (int w = 0; w < MasPlayerGame.Length; w++)
                {
                    if (PlayerID[q] == MasPlayerGame[w].GetComponent<PhotonView>().ownerId)
                    {
                        inGame = 1;
                    }
                }
                if (inGame == 0)
                {
                    names[q] = string.Empty;
                     point[q] = 0;
                      ViewId[q] = 0;

                     PlayerID[q] = 0;
                }
            }
        }
        // All rows are blanked first because the drawing loop below writes only the rows that have
        // points.
        for (int i = 0; i < TextTable.Length; i++)
        {
            TextTable[i].text = (i + 1) + ". ";
        }
        int find = 0;
        // An existing entry is updated only when both the view id and the name match. Otherwise
        // the player goes into the first free slot, and if all 12 slots are taken the update is
        // dropped.
        for (int i = 0; i < ViewId.Length; i++)
        {
            if (ViewId[i] == _ViewId && names[i] == (_name))
            {
                names[i] = _name;
                point[i] = _point;
                ViewId[i] = _ViewId;
                PlayerID[i] = _ownerId;
                find = 1;
                break;
            }
        }
        if (find == 0)
        {
            for (int i = 0; i < ViewId.Length; i++)
            {
                if (ViewId[i] == 0 && names[i] == string.Empty)
                {
                    names[i] = _name;
                    point[i] = _point;
                    ViewId[i] = _ViewId;
                    PlayerID[i] = _ownerId;
                    break;
                }
            }
        }

        // A single pass pulls the next entry into each empty slot, so an entry moves up by at most
        // one place. The sort below still places zero-point slots after the scored ones.
        for (int i = 0; i < names.Length - 1; i++)
        {
            if (names[i] == string.Empty)
            {
                point[i] = point[i + 1];
                names[i] = names[i + 1];
                ViewId[i] = ViewId[i + 1];

                PlayerID[i] = PlayerID[i + 1];
                point[i + 1] = 0;
                names[i + 1] = string.Empty;
                ViewId[i + 1] = 0;
                PlayerID[i + 1] = 0;
            }
        }

        // The same descending sort as in LeaveNam, keeping all four arrays aligned.
        for (int i = 0; i < point.Length; i++)
        {

            int swapPoint = 0;
            string swapName = string.Empty;
            int swapViewId = 0;

            int swapPlayerID = 0;
            for (int a = 0; a < point.Length; a++)
            {
                if (point[a] < point[i])
                {
                    swapPoint = point[i];
                    swapName = names[i];
                    swapViewId = ViewId[i];
                    point[i] = point[a];
                    names[i] = names[a];
                    ViewId[i] = ViewId[a];

                    swapPlayerID = PlayerID[i];
                    PlayerID[i] = PlayerID[a];
                    PlayerID[a] = swapPlayerID;

                    point[a] = swapPoint;
                    names[a] = swapName;
                    ViewId[a] = swapViewId;

                }
            }
        }

        // Rows use the same colour and thousands formatting as in LeaveNam.
        for (int i = 0; i < TextTable.Length; i++)
        {

            if (point[i] != 0)
            {
                TextTable[i].color = new Color(1f, 1f, 1f, 1f);

                if (PlayerID[i] == GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId)
                {
                    TextTable[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                    
                }
                if (point[i] <= 999)
                {
                    TextTable[i].text = (i + 1) + ". " + names[i] + ": " + point[i];
                }
                if (point[i] > 999)
                {
                    float thousands = point[i] / 1000.0f;
                   thousands= (float)System.Math.Round(thousands, 2);
                    TextTable[i].text = (i + 1) + ". " + names[i] + ": " + thousands + "k";
                }
            }
        }


    }

    /// <summary>
    /// Runs each frame for the local HUD and for the state changes that drive the leaderboard,
    /// death and ages.
    /// </summary>
    void Update()
    {
        tm += Time.deltaTime;
        if (tm >= 1.0f)
        {
            tm = 0;
        }

        // At zero HP the player model and HP bar are hidden and the leave menu opens. They stay
        // hidden until a finished rewarded video restores them.
        if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP <= 0)
        {
            GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().Player.SetActive(false);
            GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().HpBar.SetActive(false);

            MenuLeave.SetActive(true);
        }
        // Example: points goes from 10 to 15 (pat becomes 1 and nothing is sent), then from 15 to
        // 20 (pat becomes 2), so 20 is broadcast to all clients and pat returns to 0.
        if (SavePoints != points)
        {
            pat++;
            if (pat == 2)
            {
                photonView.RPC("Lader", PhotonTargets.All, PhotonNetwork.playerName, points, GetComponent<ControllerHero>().GetComponent<PhotonView>().viewID, GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId);
                pat = 0;
            }

            SavePoints = points;
        }
        // Each time countAge reaches 100 the age rises by one and the progress resets. Reaching
        // age 2, 3 or 4 opens the matching choice panel; later ages open nothing.
        if (countAge >= 100)
        {

            age++;
            if (age == 2)
            {
                SelectPanel1.SetActive(true);
            }
            if (age == 3)
            {
                SelectPanel2.SetActive(true);
            }
            if (age == 4)
            {
                SelectPanel3.SetActive(true);
            }
            countAge = 0;
        }

        TextFood.text = "" + food;
        TextWood.text = "" + wood;
        TextStone.text = "" + stone;

        TextPoints.text = "Points: " + points;
        TextAge.text = "AGE: " + age;

        // The bar width is countAge times 2.65, so 50 gives 132.5, while the height is kept.
        ImageAge.rectTransform.sizeDelta = new Vector2(countAge * 2.65f, ImageAge.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// Toggles an item preview. With a preview already open (ModeItem 1), it puts the tool back,
    /// hides every preview and restores normal speed. With the tool in the hand (ModeItem 0), it
    /// opens the preview for nameItem if the resources are enough, or shows the item's cost in the
    /// info panel.
    /// </summary>
    public void OnModeItem(string nameItem)
    {
        // Setting ModeItem to 2 makes every item branch below skip, so a call made while a preview
        // is open only cancels it.
        if (ModeItem == 1)
        {
            if (TypeAxe == 0)
            {
                Axe1.SetActive(true);
            }
            if (TypeAxe == 1)
            {
                Axe2.SetActive(true);
            }
            ModeItem = 2;
        }

        // All previews are hidden before any branch runs, so at most one is visible afterwards.
        BlockPechenko.SetActive(false);
        BlockApple.SetActive(false);
        BlockStar.SetActive(false);
        BlockWood.SetActive(false);
        BlockStone.SetActive(false);
        BlockMelnic.SetActive(false);

        // Food is only checked here and is taken in OnUseItem. Unlike the building previews, the
        // healing items leave movement speed unchanged.
        if (nameItem == "Apple" && ModeItem == 0)
        {
            if (food >= 10)
            {
                GetComponent<ControllerHero>().Use = 0;
                GetComponent<ControllerHero>().UseBut.color = new Color(1f, 1f, 1f, 0.5f);

                Axe1.SetActive(false);
                Axe2.SetActive(false);
                BlockApple.SetActive(true);

                ModeItem = 1;
            }
            else
            {
                TextCol.text = "Apple \n Food x10";
                // Resetting the panel timer gives the message the full 2.5 seconds before
                // DisablePanel hides it.
                PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                PanelInformItem.SetActive(true);
            }
        }

        if (nameItem == "Cookies" && ModeItem == 0)
        {
            if (food >= 15)
            {
                GetComponent<ControllerHero>().Use = 0;
                GetComponent<ControllerHero>().UseBut.color = new Color(1f, 1f, 1f, 0.5f);

                Axe1.SetActive(false);
                Axe2.SetActive(false);
                BlockPechenko.SetActive(true);

                ModeItem = 1;
            }
            else
            {
                TextCol.text = "Cookies \n Food x15";
                PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                PanelInformItem.SetActive(true);
            }
        }

        if (nameItem == "Stone" && ModeItem == 0)
        {
            // Building previews slow movement to 0.00055 and turning to 6 until the item is placed
            // or cancelled.
            if (stone >= 15)
            {
                GetComponent<ControllerHero>().Use = 0;
                GetComponent<ControllerHero>().UseBut.color = new Color(1f, 1f, 1f, 0.5f);

                Axe1.SetActive(false);
                Axe2.SetActive(false);

                BlockStone.SetActive(true);
                ModeItem = 1;
                GetComponent<ControllerHero>().speed = 0.00055f;
                GetComponent<ControllerHero>().speedRot = 6f;
            }
            else
            {
                TextCol.text = "Stone \n Stone x15";
                PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                PanelInformItem.SetActive(true);
            }
        }
        // The stone mine reuses the BlockStone preview, so OnUseItem checks the GoStay flag of
        // that same object for it.
        if (nameItem == "StoneMine" && ModeItem == 0)
        {

            if (stone >= 30)
            {
                GetComponent<ControllerHero>().Use = 0;
                GetComponent<ControllerHero>().UseBut.color = new Color(1f, 1f, 1f, 0.5f);

                Axe1.SetActive(false);
                Axe2.SetActive(false);
                BlockStone.SetActive(true);


                ModeItem = 1;
                GetComponent<ControllerHero>().speed = 0.00055f;
                GetComponent<ControllerHero>().speedRot = 6f;
            }
            else
            {
                TextCol.text = "Stone Mine \n Stone x30";
                PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                PanelInformItem.SetActive(true);
            }

        }

        if (nameItem == "Star" && ModeItem == 0)
        {
            if (stone >= 10 && wood >= 30)
            {
                GetComponent<ControllerHero>().Use = 0;
                GetComponent<ControllerHero>().UseBut.color = new Color(1f, 1f, 1f, 0.5f);

                Axe1.SetActive(false);
                Axe2.SetActive(false);
                BlockStar.SetActive(true);
                GetComponent<ControllerHero>().speed = 0.00055f;
                GetComponent<ControllerHero>().speedRot = 6f;
                ModeItem = 1;
            }
            else
            {
                TextCol.text = "Stone \n Stone x10 \n Wood x30";
                PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                PanelInformItem.SetActive(true);
            }
        }
        if (nameItem == "Melnic" && ModeItem == 0)
        {
            if (stone >= 10 && wood >= 50)
            {
                GetComponent<ControllerHero>().Use = 0;
                GetComponent<ControllerHero>().UseBut.color = new Color(1f, 1f, 1f, 0.5f);

                Axe1.SetActive(false);
                Axe2.SetActive(false);
                BlockMelnic.SetActive(true);
                GetComponent<ControllerHero>().speed = 0.00055f;
                GetComponent<ControllerHero>().speedRot = 6f;
                ModeItem = 1;
            }
            else
            {
                TextCol.text = "Mill (adds points) \n Stone x10 \n Wood x50";
                PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                PanelInformItem.SetActive(true);
            }
        }
        if (nameItem == "Wood" && ModeItem == 0)
        {
            if (wood >= 15)
            {
                GetComponent<ControllerHero>().Use = 0;
                GetComponent<ControllerHero>().UseBut.color = new Color(1f, 1f, 1f, 0.5f);

                Axe1.SetActive(false);
                Axe2.SetActive(false);
                BlockWood.SetActive(true);
                GetComponent<ControllerHero>().speed = 0.00055f;
                GetComponent<ControllerHero>().speedRot = 6f;
                ModeItem = 1;
            }
            else
            {
                TextCol.text = "Block \n Wood x15";
                PanelInformItem.GetComponent<DisablePanel>().tm = 0;
                PanelInformItem.SetActive(true);
            }
        }

        // Reached only after a cancel at the top of the method; it restores the normal movement
        // speed of 0.001 and turning speed of 10.
        if (ModeItem == 2)
        {
            ModeItem = 0;
            GetComponent<ControllerHero>().speed = 0.001f;
            GetComponent<ControllerHero>().speedRot = 10f;
        }

        // Stored even when the item was cancelled or could not be afforded; OnUseItem acts on it
        // only while ModeItem is 1.
        VibItem = nameItem;
    }

    /// <summary>
    /// Applies the selected item while its preview is open (ModeItem 1). It then puts the tool back
    /// in the hand, unless a building could not be placed.
    /// </summary>
    public void OnUseItem()
    {

        // Set to 1 when a building item creates nothing. The preview then stays open and ModeItem
        // stays at 1, so the player can try another spot.
        int notPlaced = 0;
        if (ModeItem == 1)
        {
            if (VibItem == "Apple")
            {
                // Food is spent only when HP is below 100, and the heal is capped: 90 HP plus 20
                // gives 110, which is clipped to 100. At full HP nothing is spent, but the mode
                // still resets.
                if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP < 100)
                {
                    food = food - 10;
                    GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP = GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP + 20;

                    if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP > 100)
                    {
                        GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP = 100;
                    }
                }
            }
            else
            if (VibItem == "Cookies")
            {
                if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP < 100)
                {
                    food = food - 15;

                    GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP = GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP + 40;

                    if (GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP > 100)
                    {
                        GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP = 100;
                    }
                }
            }
            else
            {
                // Stays null if the preview's GoStay flag is false or the cap is reached; both
                // cases count as not placed.
                GameObject _create = null;
                if (VibItem == "Star" && BlockStar.GetComponent<StayNoneTrigger>().GoStay)
                {
                    StarOgran = 0;
                    // The count is rebuilt from MyStar each time, so destroyed stars free room
                    // under the cap of 10.
                    for (int i = 0; i < MyStar.Length; i++)
                    {
                        if (MyStar[i] != null)
                        {
                            StarOgran += 1;
                        }
                    }
                    if (StarOgran < 10)
                    {
                        // Created over the network at the preview's position and rotation. The
                        // owner id is stored on its HPAndDamage component, and the new object
                        // takes the first free MyStar slot.
                        _create = PhotonNetwork.Instantiate(BlockStarPrefab.name, BlockStar.transform.position, BlockStar.transform.rotation, 0);
                        _create.GetComponent<HPAndDamage>().IdOwner = GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId;

                        stone = stone - 10;
                        wood = wood - 30;
                        for (int i = 0; i < MyStar.Length; i++)
                        {
                            if (MyStar[i] == null)
                            {
                                MyStar[i] = _create;
                                break;
                            }
                        }
                        StarOgran += 1;
                    }
                    // The count is shown even when the cap blocked placement, for example Star:
                    // 10/10.
                    TextCol.text = "Star: " + StarOgran + "/10";
                    // Starting the timer at 1.5 leaves the count on screen for about one second.
                    PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                    PanelInformItem.SetActive(true);
                }
                if (VibItem == "Wood" && BlockWood.GetComponent<StayNoneTrigger>().GoStay)
                {
                    BlockOgran = 0;
                    for (int i = 0; i < MyBlock.Length; i++)
                    {
                        if (MyBlock[i] != null)
                        {
                            BlockOgran += 1;
                        }
                    }
                    if (BlockOgran < 20)
                    {
                        _create = PhotonNetwork.Instantiate(BlockWoodPrefab.name, BlockWood.transform.position, BlockWood.transform.rotation, 0);
                        wood = wood - 15;

                        for (int i = 0; i < MyBlock.Length; i++)
                        {
                            if (MyBlock[i] == null)
                            {
                                MyBlock[i] = _create;
                                break;
                            }
                        }
                        BlockOgran += 1;
                    }
                    TextCol.text = "Block: " + BlockOgran + "/20";
                    PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                    PanelInformItem.SetActive(true);

                }
                if (VibItem == "Melnic" && BlockMelnic.GetComponent<StayNoneTrigger>().GoStay)
                {
                    MelnikOgran = 0;
                    for (int i = 0; i < MyMelnic.Length; i++)
                    {
                        if (MyMelnic[i] != null)
                        {
                            MelnikOgran += 1;
                        }
                    }
                    if (MelnikOgran < 5)
                    {
                        _create = PhotonNetwork.Instantiate(BlockMelnicPrefab.name, BlockMelnic.transform.position, BlockMelnic.transform.rotation, 0);
                        _create.GetComponent<RotateAddPoint>()._ControllerResourse = gameObject.GetComponent<ControllerResourse>() ;

                        stone = stone - 10;
                        wood = wood - 50;

                        for (int i = 0; i < MyMelnic.Length; i++)
                        {
                            if (MyMelnic[i] == null)
                            {
                                MyMelnic[i] = _create;
                                break;
                            }
                        }
                        MelnikOgran += 1;
                    }
                    TextCol.text = "Mill: " + MelnikOgran + "/5";
                    PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                    PanelInformItem.SetActive(true);

                }
                if (VibItem == "StoneMine" && BlockStone.GetComponent<StayNoneTrigger>().GoStay)
                {
                    StoneMineOgran = 0;
                    for (int i = 0; i < MyStoneMine.Length; i++)
                    {
                        if (MyStoneMine[i] != null)
                        {
                            StoneMineOgran += 1;
                        }
                    }
                    if (StoneMineOgran < 20)
                    {
                        // Placed at the shared BlockStone preview; it costs 30 stone, against 15
                        // stone for the plain stone block.
                        _create = PhotonNetwork.Instantiate(BlockStoneMinePrefab.name, BlockStone.transform.position, BlockStone.transform.rotation, 0);
                        _create.GetComponent<HPAndDamage>().IdOwner = GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().ownerId;

                        stone = stone - 30;

                        for (int i = 0; i < MyStoneMine.Length; i++)
                        {
                            if (MyStoneMine[i] == null)
                            {
                                MyStoneMine[i] = _create;
                                break;
                            }
                        }
                        StoneMineOgran += 1;
                    }
                    TextCol.text = "Stone Mine: " + StoneMineOgran + "/20";
                    PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                    PanelInformItem.SetActive(true);
                }
                if (VibItem == "Stone" && BlockStone.GetComponent<StayNoneTrigger>().GoStay)
                {
                    StoneOgran = 0;
                    for (int i = 0; i < MyStone.Length; i++)
                    {
                        if (MyStone[i] != null)
                        {
                            StoneOgran += 1;
                        }
                    }
                    if (StoneOgran < 20)
                    {
                        _create = PhotonNetwork.Instantiate(BlockStonePrefab.name, BlockStone.transform.position, BlockStone.transform.rotation, 0);
                        stone = stone - 15;

                        for (int i = 0; i < MyStone.Length; i++)
                        {
                            if (MyStone[i] == null)
                            {
                                MyStone[i] = _create;
                                break;
                            }
                        }
                        StoneOgran += 1;
                    }
                    TextCol.text = "Stone: " + StoneOgran + "/20";
                    PanelInformItem.GetComponent<DisablePanel>().tm = 1.5f;
                    PanelInformItem.SetActive(true);
                }
                // Each building that is placed is also recorded in MasPrefabs, and normal movement
                // speed is restored.
                if (_create != null)
                {
                    for (int i = 0; i < MasPrefabs.Length; i++)
                    {
                        if (MasPrefabs[i] == null)
                        {
                            MasPrefabs[i] = _create;
                            break;
                        }
                    }
                    GetComponent<ControllerHero>().speed = 0.001f;
                    GetComponent<ControllerHero>().speedRot = 10f;
                }
                else
                {
                    notPlaced = 1;
                }
            }
        }
        // Hides all previews and returns the chosen tool to the hand. This also runs when ModeItem
        // was 0, where it only resets the visuals.
        if (notPlaced == 0)
        {
            BlockPechenko.SetActive(false);
            BlockApple.SetActive(false);
            BlockStar.SetActive(false);
            BlockWood.SetActive(false);
            BlockStone.SetActive(false);
            BlockMelnic.SetActive(false);

            if (TypeAxe == 0)
            {
                Axe1.SetActive(true);
            }
            if (TypeAxe == 1)
            {
                Axe2.SetActive(true);
            }
            ModeItem = 0;
        }

    }

    /// <summary>
    /// Handles the choices offered at ages 2 to 4. The axe choice also writes its bonuses to
    /// PlayerPrefs, and each choice hides its panel and swaps which icon is shown.
    /// </summary>
    public void OnSelectItem(string nameIcon)
    {
        if (nameIcon == "Axe1")
        {
            // Axe1 keeps TypeAxe at 0 and stores CountItemsAdd 2. Axe2 instead stores
            // CountItemsAdd 1 and DamageEnemyAdd 35, and switches the hand tool at once.
            PlayerPrefs.SetInt("CountItemsAdd", 2);
            SelectPanel1.SetActive(false);

            TypeAxe = 0;
        }
        if (nameIcon == "Axe2")
        {
            PlayerPrefs.SetInt("CountItemsAdd", 1);
            PlayerPrefs.SetInt("DamageEnemyAdd", 35);
            SelectPanel1.SetActive(false);

            Axe1.SetActive(false);
            Axe2.SetActive(true);
            TypeAxe = 1;
        }
        if (nameIcon == "Apple")
        {
            _cookieIcon.SetActive(false);
            _appleIcon.SetActive(true);
            SelectPanel2.SetActive(false);
        }
        if (nameIcon == "Cookie")
        {
            _appleIcon.SetActive(false);
            _cookieIcon.SetActive(true);
            SelectPanel2.SetActive(false);
        }
        if (nameIcon == "Star")
        {
            _mineIcon.SetActive(false);
            _startIcon.SetActive(true);
            SelectPanel3.SetActive(false);
        }
        if (nameIcon == "StoneMine")
        {
            _startIcon.SetActive(false);
            _mineIcon.SetActive(true);
            SelectPanel3.SetActive(false);
        }
    }
   /// <summary>
   /// Choice 0 shows a rewarded video whose finish callback revives the player. Choice 1 removes
   /// the object tagged AudioFone and tells all clients to drop this player from the leaderboard.
   /// It then shows an ad and leaves the room if the player has a LeaveRoom component.
   /// </summary>
   public void OnSelectMenuOver(int choice)
    {
        if (choice == 0)
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        if (choice == 1)
        {
            Destroy(GameObject.FindWithTag("AudioFone"));

            photonView.RPC("LeaveNam", PhotonTargets.All, GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>().GetComponent<PhotonView>().viewID, PhotonNetwork.playerName);
            // Comparing the component with false uses Unity's implicit bool conversion, so this is
            // true only when a LeaveRoom component exists.
            if (GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>().Player.GetComponent<LeaveRoom>() != false)
            {
                Appodeal.show(1);
                PhotonNetwork.LeaveRoom();
            }
        }

    }
    #region Appodeal
    /// <summary>
    /// These callbacks only print the ad state; onRewardedVideoFinished below is the one that
    /// revives the player.
    /// </summary>
    public void onRewardedVideoLoaded()
    {
        print("Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        
        print("Video failed");
    }

    public void onRewardedVideoShown()
    {
        print("Video shown");
    }

    public void onRewardedVideoClosed()
    {
        print("Video closed");
  }

    /// <summary>
    /// Revives the player: full HP, the model and HP bar shown again, and the leave menu closed.
    /// The new position has a random integer x in -67..37 and y in -47..13, and z becomes 0 through
    /// the Vector2 conversion.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP = 100;
    
         GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().Player.SetActive(true);
         GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().HpBar.SetActive(true);

         GetComponent<ControllerHero>().Player.transform.position = new Vector2(Random.Range(-67, 38), Random.Range(-47, 14));
        MenuLeave.SetActive(false);

    }
    #endregion
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
}
