// The host's part, which Unity does for the game: on the stand-ins of stubs/ it builds what the menu
// and game scenes and the prefabs would hold, runs the frame loop, and turns commands typed one a line
// into what a player does, printing after each what the screen shows.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// One step of the frame loop, in seconds. A wait of 1 second runs 50 steps.
    /// </summary>
    const float frame = 0.02f;
    static GameObject player, star, block, mill, stone, stoneMine;

    public static void Main()
    {
        Start();
        Console.WriteLine(Show());
        string line;
        // The loop ends on "quit" or at the end of input. Every other line is echoed, then run.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Press calls handlers through reflection, which wraps what they throw. The inner
                // exception holds the handler's own message.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Console.WriteLine(Show());
        }
    }

    // A new start of the game: the prefabs, the scenes, and the menu opened.
    public static void Start()
    {
        // Loop state is reset before the scenes are registered, so each Start begins from an empty
        // world.
        Loop.Reset();
        Loop.scenes["Menu"] = BuildMenu;
        Loop.scenes["Game"] = BuildGame;
        BuildPrefabs();
        PhotonNetwork.LoadLevel("Menu");
        Wait(frame);
    }

    // One command, then time goes on by a frame (a wait by its own time).
    public static void Run(string line)
    {
        // Words are split on single spaces, so two spaces make an empty word. A missing argument
        // throws IndexOutOfRangeException, which Main prints as an error.
        string[] w = line.Trim().Split(' ');
        switch (w[0])
        {
            // The words after "type" are joined back with single spaces, so "type a b" sets the
            // text "a b".
            case "type": GameObject.Find("TextInput").GetComponent<InputField>().text = string.Join(" ", w, 1, w.Length - 1); break;
            case "press": Press(w[1], w.Length > 2 ? w[2] : null); break;
            case "touch": Loop.Touch(ColliderOf(w[1]), ColliderOf(w[2])); break;
            case "part": Loop.Part(ColliderOf(w[1]), ColliderOf(w[2])); break;
            // The point is in screen pixels and stays held until "release".
            case "hold": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); Input.mouseHeld = true; break;
            case "release": Input.mouseHeld = false; break;
            // Returns here so no extra frame is added: "wait 0.1" is exactly 5 steps.
            case "wait": Wait(Number(w[1])); return;
            // A remote player is spawned from the player prefab at the origin.
            case "join": PhotonNetwork.Join(w[1], player.name, new Vector3(0, 0, 0), Quaternion.identity); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
        Wait(frame);
    }

    static Collider2D ColliderOf(string name)
    {
        GameObject g = Thing(name);
        if (g == null) throw new ArgumentException("no object " + name);
        return g.GetComponent<Collider2D>();
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Wait(float seconds)
    {
        // Adding 0.02 fifty times does not give exactly 1. Without the 0.001 margin, a 51st step
        // could run. A wait of 0 or less runs no step.
        for (float t = 0; t < seconds - 0.001f; t += frame)
        {
            Loop.Step(frame);
            // The previews stand on the ground whenever they are shown, as they overlap it in Unity.
            GameObject ground = GameObject.Find("Ground");
            foreach (GameObject g in Loop.objects)
            {
                if (ground != null && g.GetComponent<StayNoneTrigger>() != null) Loop.Touch(g.GetComponent<Collider2D>(), ground.GetComponent<Collider2D>());
            }
        }
    }

    // A button calls the public handler that the scene wires it to.
    static void Press(string handler, string arg)
    {
        // Whether a NewCam-tagged object exists tells the game scene from the menu.
        GameObject cam = GameObject.FindWithTag("NewCam");
        object[] buttons = cam == null ? new object[] { GameObject.Find("Menu").GetComponent<Menu>() }
            : new object[] { cam.GetComponent<ControllerHero>(), cam.GetComponent<ControllerResourse>() };
        // The first component with a public method of that name wins. A name on both controllers
        // goes to ControllerHero.
        foreach (object b in buttons)
        {
            MethodInfo m = b.GetType().GetMethod(handler);
            if (m == null) continue;
            ParameterInfo[] p = m.GetParameters();
            // Only handlers with no parameter or one parameter can be pressed. The argument text
            // is converted to that parameter's type with the invariant culture.
            m.Invoke(b, p.Length == 0 ? null : new object[] { Convert.ChangeType(arg, p[0].ParameterType, CultureInfo.InvariantCulture) });
            return;
        }
        throw new ArgumentException("no button calls " + handler);
    }

    // "Alice" is the player of that nickname, "Alice.HandAxe" a part of it, else an object's name.
    public static GameObject Thing(string path)
    {
        string[] p = path.Split('.');
        GameObject found = null;
        foreach (GameObject g in Loop.objects)
        {
            // Players are matched by their PhotonView owner's nickname, never by object name. The
            // first match in Loop.objects order is kept.
            if (found == null && (g.tag == "PlayerGame" ? g.GetComponent<PhotonView>().owner.NickName : g.name) == p[0]) found = g;
        }
        if (p.Length == 1 || found == null) return found;
        foreach (GameObject g in Loop.objects)
        {
            // Takes the first object named after the dot whose own transform or an ancestor's is
            // the found one's. Words after a second dot are ignored.
            for (Transform t = g.transform; t != null && g.name == p[1]; t = t.parent)
            {
                if (t == found.transform) return g;
            }
        }
        // A found owner without such a part gives null, as does an unknown owner.
        return null;
    }

    static string Show()
    {
        // The music count comes first, so a second music object left after a scene load shows up
        // at once.
        StringBuilder s = new StringBuilder("music objects: " + GameObject.FindGameObjectsWithTag("AudioFone").Length + " | ");
        GameObject cam = GameObject.FindWithTag("NewCam");
        if (cam == null)
        {
            return s.Append("menu: TextInput \"" + GameObject.Find("TextInput").GetComponent<InputField>().text + "\"").ToString();
        }
        ControllerResourse cr = cam.GetComponent<ControllerResourse>();
        ControllerHero hero = cam.GetComponent<ControllerHero>();
        s.Append("texts:");
        foreach (GameObject g in Loop.objects)
        {
            Text t = g.GetComponent<Text>();
            // Texts under a health bar are left out here and printed with the bars. A red below 1
            // is printed as grey.
            if (t != null && g.activeInHierarchy && g.transform.parent.GetComponent<HPBarPosition>() == null) s.Append(" " + g.name + " [" + t.text.Replace("\n", "/") + (t.color.r < 1 ? " (grey)" : "") + "]");
        }
        s.Append("\nbars:");
        foreach (GameObject g in Loop.objects)
        {
            HPBarPosition bar = g.GetComponent<HPBarPosition>();
            // The bar's width is its sizeDelta.x: 109 at full health, 54.5 at 50.
            if (bar != null && g.activeInHierarchy) s.Append(" " + bar.TextNickName.text + " " + bar.ImageBar.rectTransform.sizeDelta.x.ToString("0.##", CultureInfo.InvariantCulture) + " at " + g.transform.position + ";");
        }
        s.Append(" age bar " + cr.ImageAge.rectTransform.sizeDelta.x.ToString("0.##", CultureInfo.InvariantCulture) + "\nopen:");
        GameObject[] open = { cr.PanelInformItem, cr.SelectPanel1, cr.SelectPanel2, cr.SelectPanel3, cr.MenuLeave, cr._appleIcon, cr._cookieIcon, cr._startIcon, cr._mineIcon,
            cr.Axe1, cr.Axe2, cr.BlockPechenko, cr.BlockApple, cr.BlockStar, cr.BlockWood, cr.BlockStone, cr.BlockMelnic };
        foreach (GameObject g in open)
        {
            if (g != null && g.activeInHierarchy) s.Append(" " + g.name);
        }
        foreach (GameObject g in Loop.objects)
        {
            HPAndDamage b = g.GetComponent<HPAndDamage>();
            if (b != null) s.Append("\nblock " + g.name + " Hp " + b.Hp + " at " + g.transform.position);
        }
        // Player is null until the hero has one.
        if (hero.Player != null) s.Append("\nhero at " + hero.Player.transform.position + ", head " + hero.Head.rotation.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture) + " deg, swing " + hero.Use);
        return s.ToString();
    }

    static GameObject Make(string name, GameObject parent, float x, float y)
    {
        GameObject g = new GameObject(name);
        // SetParent keeps the world position. Setting localPosition afterwards makes x and y
        // relative to the parent.
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent, 0, 0).AddComponent<T>();
    }

    static GameObject Panel(string name, GameObject parent)
    {
        GameObject g = Make(name, parent, 0, 0);
        // Panels start hidden, as the UI's closed panels do.
        g.SetActive(false);
        return g;
    }

    static void Collider(GameObject g, bool trigger)
    {
        g.AddComponent<BoxCollider2D>().isTrigger = trigger;
    }

    static GameObject Prefab(GameObject g)
    {
        Loop.MakePrefab(g);
        // Prefabs are registered by name for PhotonNetwork to spawn. A second prefab with the same
        // name replaces the first.
        PhotonNetwork.prefabs[g.name] = g;
        return g;
    }

    static void BuildMenu()
    {
        // "TextInput" and "Menu" are the names that Run and Press look up.
        Add<Menu>("Menu", null).TextInput = Add<InputField>("TextInput", null);
        GameObject music = Make("Music", null, 0, 0);
        music.tag = "AudioFone";
        music.AddComponent<Dontdestroy>();
    }

    static void BuildGame()
    {
        GameObject cam = Make("NewCam", null, 0, 0);
        cam.tag = "NewCam";
        cam.AddComponent<PhotonView>().viewID = 1;
        ControllerHero hero = cam.AddComponent<ControllerHero>();
        ControllerResourse cr = cam.AddComponent<ControllerResourse>();
        GameObject canvas = Make("Canvas", null, 0, 0);
        cr.TextFood = Add<Text>("TextFood", canvas);
        cr.TextWood = Add<Text>("TextWood", canvas);
        cr.TextStone = Add<Text>("TextStone", canvas);
        cr.TextPoints = Add<Text>("TextPoints", canvas);
        cr.TextAge = Add<Text>("TextAge", canvas);
        cr.ImageAge = Add<Image>("ImageAge", canvas);
        hero.UseBut = Add<Image>("UseBut", canvas);
        hero.UseBut.color = new Color(1f, 1f, 1f, 0.5f);
        cr.PanelInformItem = Panel("PanelInformItem", canvas);
        cr.PanelInformItem.AddComponent<DisablePanel>();
        cr.TextCol = Add<Text>("TextCol", cr.PanelInformItem);
        cr.SelectPanel1 = Panel("SelectPanel1", canvas);
        cr.SelectPanel2 = Panel("SelectPanel2", canvas);
        cr.SelectPanel3 = Panel("SelectPanel3", canvas);
        cr.MenuLeave = Panel("MenuLeave", canvas);
        cr._appleIcon = Make("AppleIcon", canvas, 0, 0);
        cr._cookieIcon = Panel("CookieIcon", canvas);
        cr._startIcon = Make("StarIcon", canvas, 0, 0);
        cr._mineIcon = Panel("StoneMineIcon", canvas);
        cr._TextsKill = new Text[] { Add<Text>("Kill1", canvas), Add<Text>("Kill2", canvas), Add<Text>("Kill3", canvas) };
        // The number of table rows comes from the length of ControllerResourse.TextTable.
        for (int i = 0; i < cr.TextTable.Length; i++)
        {
            cr.TextTable[i] = Add<Text>("Table" + (i + 1), canvas);
        }
        cr.MyStar = new GameObject[10];
        cr.MyBlock = new GameObject[20];
        cr.MyMelnic = new GameObject[5];
        cr.MyStone = new GameObject[20];
        cr.MyStoneMine = new GameObject[20];
        cr.BlockStarPrefab = star;
        cr.BlockWoodPrefab = block;
        cr.BlockMelnicPrefab = mill;
        cr.BlockStonePrefab = stone;
        cr.BlockStoneMinePrefab = stoneMine;
        Make("CanvasBarName", null, 0, 0).tag = "CanvasBarName";
        // Pairs of object name and tag. The loop puts Bush at x -5, Tree at 5 and Rock at 15, all
        // at y 5.
        string[] resources = { "Bush", "Food", "Tree", "Wood", "Rock", "Stone" };
        for (int i = 0; i < resources.Length; i += 2)
        {
            GameObject r = Make(resources[i], null, i * 5 - 5, 5);
            r.tag = resources[i + 1];
            r.AddComponent<BackPosition>();
            Collider(r, false);
        }
        // The ground is the collider that Wait makes the previews touch.
        Collider(Make("Ground", null, 0, 0), false);
        // Last in the scene, as a script execution order would put it.
        cr._WorkerInGame = Add<WorkerInGame>("WorkerInGame", null);
        cr._WorkerInGame.PlayerPrefab = player;
    }

    static void BuildPrefabs()
    {
        // The bar prefab is built first, because the player prefab refers to it.
        GameObject bar = Make("HpBar", null, 0, 0);
        HPBarPosition position = bar.AddComponent<HPBarPosition>();
        position.TextNickName = Add<Text>("NickName", bar);
        position.ImageBar = Add<Image>("Bar", bar);
        // 109 is the full-health width the bar is scaled from.
        position.ImageBar.rectTransform.sizeDelta = new Vector2(109, 10);
        Prefab(bar);

        player = Make("Player", null, 0, 0);
        player.tag = "PlayerGame";
        player.AddComponent<PhotonView>();
        HP hp = player.AddComponent<HP>();
        SaveVariables save = player.AddComponent<SaveVariables>();
        SyncPlayerRestart restart = player.AddComponent<SyncPlayerRestart>();
        player.AddComponent<LeaveRoom>();
        player.AddComponent<TextKills>();
        SyncHP syncHP = player.AddComponent<SyncHP>();
        SyncActive sync = player.AddComponent<SyncActive>();
        player.AddComponent<PlayerSync>();
        Collider(player, false);
        Make("Body", player, 0, 0);
        GameObject head = Make("Head", player, 0, 0);
        save.Head = head.transform;
        save._Animator = head.AddComponent<Animator>();
        // The swing's controller asset: rest, then swing and back swing while the parameter is on.
        save._Animator.states = new AnimatorState[] {
            new AnimatorState { tag = "UdarNo", parameter = "Udar", length = 0, next = 1, nextOff = 0 },
            new AnimatorState { tag = "UdarYes", parameter = "Udar", length = 0.25f, next = 2, nextOff = 2 },
            new AnimatorState { tag = "UdarNo", parameter = "Udar", length = 0.25f, next = 1, nextOff = 0 } };
        hp.HpBar = bar;
        // HP and SyncActive are given the same objects. A copy's references are remapped to its
        // own parts when it is instantiated.
        hp.Axe1 = sync.Axe1 = Axe("HandAxe", "Axe1", head);
        hp.Axe2 = sync.Axe2 = Axe("HandHammer", "Axe2", head);
        // Only the axe is shown at the start; the hammer waits for the upgrade.
        hp.Axe2.SetActive(false);
        hp.BlockPechenko = sync.BlockPechenko = Preview("PechenPrefab", head);
        hp.BlockApple = sync.BlockApple = Preview("ApplePrefab", head);
        hp.BlockStar = sync.BlockStar = Preview("StarPrefab", head);
        hp.BlockWood = sync.BlockWood = Preview("BlockPrefab", head);
        hp.BlockStone = sync.BlockStone = Preview("RockPrefab", head);
        hp.BlockMelnic = sync.BlockMelnic = Preview("PointParentPrefab", head);
        restart.Player = player;
        syncHP._HP = hp;
        Prefab(player);

        // true makes the block hurt players who touch it, as the star and stone mine do.
        star = Block("BlockStar", true);
        block = Block("BlockWood", false);
        mill = Block("BlockMill", false);
        mill.AddComponent<RotateAddPoint>().SpeedRotate = 3;
        stone = Block("BlockStone", false);
        stoneMine = Block("BlockStoneMine", true);
    }

    static GameObject Axe(string name, string tag, GameObject head)
    {
        // The axe is a trigger one unit ahead of the head.
        GameObject axe = Make(name, head, 1, 0);
        axe.tag = tag;
        Collider(axe, true);
        OnTrigger trigger = axe.AddComponent<OnTrigger>();
        trigger.Player = player;
        // These tags must match the ones BuildGame gives the resources and Block gives the blocks.
        trigger.TagFood = "Food";
        trigger.TagWood = "Wood";
        trigger.TagStone = "Stone";
        trigger.TagBlockItems = "BlockItems";
        return axe;
    }

    static GameObject Preview(string name, GameObject head)
    {
        GameObject preview = Panel(name, head);
        // Previews sit three units in front of the head and stay hidden until an item is chosen.
        preview.transform.localPosition = new Vector3(3, 0, 0);
        Collider(preview, true);
        preview.AddComponent<StayNoneTrigger>();
        return preview;
    }

    static GameObject Block(string name, bool damage)
    {
        GameObject g = Make(name, null, 0, 0);
        g.tag = "BlockItems";
        g.AddComponent<PhotonView>();
        g.AddComponent<BackPosition>();
        g.AddComponent<HPAndDamage>().Damage = damage;
        Collider(g, false);
        return Prefab(g);
    }
}
