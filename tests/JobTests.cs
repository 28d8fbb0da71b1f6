/*
 * Drives the game through the host's text commands and checks the fields of its components
 * afterwards. Every test begins with Host.Start, most of them through Play, which also types the
 * nickname Alice and presses play. Settle and Swing step the game in 0.02-second frames while
 * watching whether the hero's animator state is tagged UdarYes. Hit pairs a touch with a part so
 * each call makes a separate contact, and Serialize reaches the non-public OnPhotonSerializeView
 * by reflection. PhotonNetwork, PlayerPrefs, Time and Input keep their state in static fields, so
 * the assembly switches off xUnit's parallel runs.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of shared/JOBS.md, played through the host example's scenes and commands.
public class JobTests
{
    // The README's start: the menu, a typed nickname and the play button.
    static ControllerResourse Play()
    {
        Host.Start();
        Run("type Alice", "press OnPlay");
        // The game scene's object tagged NewCam carries ControllerResourse along with the
        // ControllerHero and PhotonView that the tests take from it.
        return GameObject.FindWithTag("NewCam").GetComponent<ControllerResourse>();
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines) Host.Run(line);
    }

    static HP Hp(string player) { return Host.Thing(player).GetComponent<HP>(); }

    static HPBarPosition Bar(string player)
    {
        // Picks the bar whose nickname text equals the name; if none matches, Find gives null and
        // the GetComponent call throws, so the bar must already exist.
        return Loop.objects.Find(g => g.GetComponent<HPBarPosition>() != null && g.GetComponent<HPBarPosition>().TextNickName.text == player).GetComponent<HPBarPosition>();
    }

    static void Hit(string axe, string player, int times)
    {
        // Each round is a touch followed by a part, so every hit is a fresh contact rather than
        // one held touch.
        for (int i = 0; i < times; i++) Run("touch " + axe + " " + player, "part " + axe + " " + player);
    }

    /// <summary>
    /// Has no frame limit and returns only once the animator's state tag is no longer UdarYes.
    /// </summary>
    static void Settle(ControllerHero hero)
    {
        while (hero._ASI.IsTag("UdarYes")) Run("wait 0.02");
    }

    // From a rest, swings for some frames and until the last swing is over; counts the swings.
    static int Swing(ControllerHero hero, int frames)
    {
        int swings = 0;
        // Runs at least the given number of frames and then keeps going while a swing is still
        // tagged, so the last swing is always finished before counting stops.
        for (int i = 0; i < frames || hero._ASI.IsTag("UdarYes"); i++)
        {
            bool was = hero._ASI.IsTag("UdarYes");
            Run("wait 0.02");
            // Counts only the frame where the tag turns on: a swing seen over frames 3 to 20 and
            // another from frame 40 on make 2.
            if (hero._ASI.IsTag("UdarYes") && !was) swings++;
        }
        return swings;
    }

    static void Serialize(Component c, PhotonStream stream)
    {
        // GetMethod looks only at non-public instance methods, so a public OnPhotonSerializeView
        // would give null here and the Invoke would throw.
        c.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { stream, new PhotonMessageInfo() });
    }

    [Fact]
    public void PlayOpensTheGameWithThePlayerAndItsNamedBar()
    {
        ControllerResourse cr = Play();
        GameObject alice = Host.Thing("Alice");
        Assert.Equal("Alice", PhotonNetwork.playerName);
        Assert.Same(alice, cr.GetComponent<ControllerHero>().Player);
        Assert.Same(alice.transform, Bar("Alice").ObjectPositions);
        Assert.Equal(100, alice.GetComponent<HP>()._HP);
        Assert.InRange(alice.transform.position.x, -67, 38);
        Assert.InRange(alice.transform.position.y, -47, 14);
    }

    [Fact]
    public void HeroWalksAndTurnsTowardTheHeldPointSlowerWithAnItem()
    {
        ControllerResourse cr = Play();
        Transform alice = Host.Thing("Alice").transform;
        Transform head = cr.GetComponent<ControllerHero>().Head;
        Vector3 start = alice.position;
        Run("hold 500 400");
        Assert.Equal(start.x + 0.1f, alice.position.x, 3);
        Assert.Equal(start.y + 0.1f, alice.position.y, 3);
        Assert.Equal(10, head.rotation.eulerAngles.z, 3);
        Run("wait 1", "release");
        Assert.Equal(45, head.rotation.eulerAngles.z, 3);

        cr.wood = 15;
        Run("press OnModeItem Wood");
        start = alice.position;
        Run("hold 400 400", "release");
        Assert.Equal(start.y + 0.055f, alice.position.y, 3);
        Assert.Equal(51, head.rotation.eulerAngles.z, 3);
        // Pressing the same mode a second time leaves item mode, which must restore the speeds
        // 0.001 and 10.
        Run("press OnModeItem Wood");
        Assert.Equal(0.001f, cr.GetComponent<ControllerHero>().speed);
        Assert.Equal(10f, cr.GetComponent<ControllerHero>().speedRot);
    }

    [Fact]
    public void EachSwingOfTheLocalAxeGathersOnceWhateverItTouches()
    {
        ControllerResourse cr = Play();
        ControllerHero hero = cr.GetComponent<ControllerHero>();
        Transform tree = Host.Thing("Tree").transform;
        Vector3 rest = tree.position;
        // The tree is expected to move away from its rest while the axe touches it and to be back
        // there once the swings are over.
        Run("press OnUseBut", "touch Alice.HandAxe Tree", "touch Alice.HandAxe Rock");
        Assert.NotEqual(rest.x, tree.position.x);
        Settle(hero);
        int before = cr.wood + cr.stone;
        int swings = Swing(hero, 100);
        Assert.True(swings >= 3);
        // Each swing adds exactly one to wood and stone together even with two things touched, and
        // countAge has to equal that total.
        Assert.Equal(before + swings, cr.wood + cr.stone);
        Assert.Equal(cr.wood + cr.stone, cr.countAge);
        Assert.Equal(rest.x, Host.Thing("Tree").transform.position.x);

        Run("press OnSelectItem Axe1", "part Alice.HandAxe Rock");
        Settle(hero);
        int wood = cr.wood;
        swings = Swing(hero, 100);
        // With Axe1 chosen and only the tree touched, each swing adds 2 wood: 10 swings must add
        // 20.
        Assert.Equal(wood + 2 * swings, cr.wood);

        Run("press OnUseBut");
        wood = cr.wood;
        Run("join Bob", "touch Bob.HandAxe Tree", "wait 2");
        Assert.Equal(wood, cr.wood);
        // Bob's axe as if its Start ran before HP.Start disabled it, an order Unity leaves open.
        OnTrigger remote = Host.Thing("Bob.HandAxe").GetComponent<OnTrigger>();
        remote._ControllerHero = hero;
        remote._ControllerResourse = cr;
        // Neither a joined player's axe on the tree nor that axe with its fields pointing at the
        // local hero and resources may add any local wood.
        Run("part Alice.HandAxe Tree", "press OnUseBut", "wait 2");
        Assert.Equal(wood, cr.wood);
    }

    [Fact]
    public void HundredAgePointsGiveAnAgeAndOpenTheChoicePanels()
    {
        ControllerResourse cr = Play();
        // Indexed by age: ages 2 to 4 each open one panel; slot 0 is never read and slot 1 stands
        // for age 1, which has no panel to check.
        GameObject[] panels = { null, null, cr.SelectPanel1, cr.SelectPanel2, cr.SelectPanel3 };
        for (int age = 1; age <= 4; age++)
        {
            // Setting countAge to 100 before each frame must add one age and reset the bar to
            // width 0.
            cr.countAge = 100;
            Run("wait 0.02");
            Assert.Equal("AGE: " + age, cr.TextAge.text);
            Assert.Equal(0, cr.ImageAge.rectTransform.sizeDelta.x);
            if (panels[age] != null) Assert.True(panels[age].activeSelf);
        }
        cr.countAge = 50;
        Run("wait 0.02");
        Assert.Equal(132.5f, cr.ImageAge.rectTransform.sizeDelta.x, 3);
    }

    [Fact]
    public void EachUpgradeShowsItsEffectAndClosesItsPanel()
    {
        ControllerResourse cr = Play();
        cr.SelectPanel1.SetActive(true);
        Run("press OnSelectItem Axe1");
        // The upgrade count lives in PlayerPrefs, which this stub holds in a static dictionary;
        // Axe1 leaves it at 2 and Axe2 at 1.
        Assert.Equal(2, PlayerPrefs.GetInt("CountItemsAdd"));
        Assert.False(cr.SelectPanel1.activeSelf);
        Run("press OnSelectItem Axe2");
        Assert.Equal(1, PlayerPrefs.GetInt("CountItemsAdd"));
        Assert.True(cr.Axe2.activeSelf);
        Assert.False(cr.Axe1.activeSelf);

        cr.SelectPanel2.SetActive(true);
        Run("press OnSelectItem Cookie");
        Assert.True(cr._cookieIcon.activeSelf);
        Assert.False(cr._appleIcon.activeSelf);
        Assert.False(cr.SelectPanel2.activeSelf);
        cr.SelectPanel3.SetActive(true);
        Run("press OnSelectItem StoneMine");
        Assert.True(cr._mineIcon.activeSelf);
        Assert.False(cr._startIcon.activeSelf);
        Assert.False(cr.SelectPanel3.activeSelf);
    }

    [Fact]
    public void ChoosingAnItemShowsItsPreviewOrItsCost()
    {
        ControllerResourse cr = Play();
        Run("press OnModeItem Apple");
        Assert.Equal("Apple \n Food x10", cr.TextCol.text);
        Assert.True(cr.PanelInformItem.activeSelf);
        Run("wait 2.4");
        Assert.True(cr.PanelInformItem.activeSelf);
        Run("wait 0.1");
        Assert.False(cr.PanelInformItem.activeSelf);

        cr.food = 10;
        Run("press OnUseBut", "press OnModeItem Apple");
        Assert.True(cr.BlockApple.activeSelf);
        Assert.False(cr.Axe1.activeSelf);
        Assert.Equal(0, cr.GetComponent<ControllerHero>().Use);
        Assert.Equal(0.5f, cr.GetComponent<ControllerHero>().UseBut.color.a);
        Run("press OnModeItem Apple");
        Assert.False(cr.BlockApple.activeSelf);
        Assert.True(cr.Axe1.activeSelf);
        Assert.Equal(0, cr.ModeItem);
    }

    [Fact]
    public void FoodHealsUpTo100AndNotAtFullHealth()
    {
        ControllerResourse cr = Play();
        HP hp = Hp("Alice");
        cr.food = 40;
        hp._HP = 90;
        // Apple costs 10 food and is capped: 90 plus its healing stops at 100 while food drops
        // from 40 to 30.
        Run("press OnModeItem Apple", "press OnUseItem");
        Assert.Equal(100, hp._HP);
        Assert.Equal(30, cr.food);
        // At full health a second apple must cost nothing.
        Run("press OnModeItem Apple", "press OnUseItem");
        Assert.Equal(30, cr.food);
        hp._HP = 50;
        // Cookies heal 40 for 15 food: 50 to 90 and 30 to 15.
        Run("press OnModeItem Cookies", "press OnUseItem");
        Assert.Equal(90, hp._HP);
        Assert.Equal(15, cr.food);
    }

    [Fact]
    public void BlocksArePlacedOnTheGroundForTheirCostUpToTheirLimit()
    {
        ControllerResourse cr = Play();
        cr.stone = 50;
        cr.wood = 100;
        Run("press OnModeItem Star", "wait 0.1");
        // The preview's position after a frame is where the placed star must land.
        Vector3 at = cr.BlockStar.transform.position;
        Run("press OnUseItem");
        GameObject star = Host.Thing("BlockStar");
        Assert.Equal(at.x, star.transform.position.x);
        Assert.Equal(Host.Thing("Alice").GetComponent<PhotonView>().ownerId, star.GetComponent<HPAndDamage>().IdOwner);
        Assert.Equal("Star: 1/10", cr.TextCol.text);
        // A star costs 10 stone and 30 wood: 50 to 40 and 100 to 70.
        Assert.Equal(40, cr.stone);
        Assert.Equal(70, cr.wood);
        Assert.True(cr.Axe1.activeSelf);

        Run("press OnModeItem Star", "touch Alice.StarPrefab Bush", "press OnUseItem");
        // While the preview touches the bush nothing is placed: the second slot stays empty and
        // the preview stays up.
        Assert.Null(cr.MyStar[1]);
        Assert.True(cr.BlockStar.activeSelf);
        Run("part Alice.StarPrefab Bush", "wait 0.1");
        // Filling slots 1 to 9 with the first star leaves all ten slots taken, so the next use
        // must show 10/10 and spend no stone.
        for (int i = 1; i < 10; i++) cr.MyStar[i] = star;
        Run("press OnUseItem");
        Assert.Equal("Star: 10/10", cr.TextCol.text);
        Assert.Equal(40, cr.stone);

        // A wood block costs 15 wood, 70 to 55.
        Run("press OnModeItem Wood", "press OnModeItem Wood", "wait 0.1", "press OnUseItem");
        Assert.Equal("Block: 1/20", cr.TextCol.text);
        Assert.Equal(55, cr.wood);
    }

    [Fact]
    public void MillAddsAPointASecondAndTheTableShowsIt()
    {
        ControllerResourse cr = Play();
        cr.stone = 10;
        cr.wood = 50;
        Run("press OnModeItem Melnic", "wait 0.1", "press OnUseItem");
        Assert.Equal("Mill: 1/5", cr.TextCol.text);
        Run("wait 3");
        Assert.InRange(cr.points, 2, 3);
        Assert.Equal("Points: " + cr.points, cr.TextPoints.text);
        Run("wait 2");
        // After two more seconds the table lists Alice with 4 points and leaves the second row as
        // a bare rank.
        Assert.Equal("1. Alice: 4", cr.TextTable[0].text);
        // The local player's row is tinted to red 0.25; other rows keep red 1, as the sorted table
        // below shows.
        Assert.Equal(0.25f, cr.TextTable[0].color.r);
        Assert.Equal("2. ", cr.TextTable[1].text);
    }

    [Fact]
    public void TableSortsPlayersByPointsAndDropsOnesWhoLeave()
    {
        ControllerResourse cr = Play();
        Run("join Bob", "join Carol");
        PhotonView view = cr.GetComponent<PhotonView>();
        // Lader takes a nickname, a score, a 1 and the owner id of that player's view.
        view.RPC("Lader", PhotonTargets.All, "Bob", 999, 1, Host.Thing("Bob").GetComponent<PhotonView>().ownerId);
        view.RPC("Lader", PhotonTargets.All, "Carol", 1534, 1, Host.Thing("Carol").GetComponent<PhotonView>().ownerId);
        view.RPC("Lader", PhotonTargets.All, "Alice", 5, 1, Host.Thing("Alice").GetComponent<PhotonView>().ownerId);
        // Rows sort by score from high to low; 1534 prints as 1.53k, 999 stays as is, and the
        // first unused row shows only its rank.
        Assert.Equal(new[] { "1. Carol: 1.53k", "2. Bob: 999", "3. Alice: 5", "4. " }, new[] { cr.TextTable[0].text, cr.TextTable[1].text, cr.TextTable[2].text, cr.TextTable[3].text });
        // LeaveNam drops the named player and closes the gap, so Bob moves to the top.
        view.RPC("LeaveNam", PhotonTargets.All, 1, "Carol");
        Assert.Equal(new[] { "1. Bob: 999", "2. Alice: 5", "3. " }, new[] { cr.TextTable[0].text, cr.TextTable[1].text, cr.TextTable[2].text });
        Assert.Equal(new[] { 1f, 0.25f }, new[] { cr.TextTable[0].color.r, cr.TextTable[1].color.r });
    }

    [Fact]
    public void AxeHitsTakeHealthAndOnlyTheFirstLethalOneIsAnnounced()
    {
        ControllerResourse cr = Play();
        Run("join Bob");
        cr._TextsKill[0].text = "A";
        cr._TextsKill[1].text = "B";
        cr._TextsKill[2].text = "C";
        // Six axe hits take 100 to 10, 15 each, and earn no age points while Bob lives.
        Hit("Alice.HandAxe", "Bob", 6);
        Assert.Equal(10, Hp("Bob")._HP);
        Assert.Equal(0, cr.countAge);
        // The seventh hit is lethal: it adds 20 to countAge, and the kill feed drops its oldest
        // line and puts the newest last.
        Hit("Alice.HandAxe", "Bob", 1);
        Assert.Equal(20, cr.countAge);
        Assert.Equal(new[] { "B", "C", "'Alice' KILL 'Bob'" }, new[] { cr._TextsKill[0].text, cr._TextsKill[1].text, cr._TextsKill[2].text });
        Hp("Bob")._HP = 20;
        Run("press OnSelectItem Axe2");
        // A second lethal hit, now from the hammer, must add no age points and leave the feed as
        // it was.
        Hit("Alice.HandHammer", "Bob", 1);
        Assert.Equal(0, Hp("Bob")._HP);
        Assert.Equal(20, cr.countAge);
        Assert.Equal("C", cr._TextsKill[1].text);

        // Bob's axe takes 15 from Alice, and Alice's own hammer on herself takes nothing, hence
        // 85.
        Hit("Bob.HandAxe", "Alice", 1);
        Hit("Alice.HandHammer", "Alice", 1);
        Assert.Equal(85, Hp("Alice")._HP);
    }

    [Fact]
    public void DamagingBlocksHurtOthersAndBreakAfterFifteenSwings()
    {
        ControllerResourse cr = Play();
        cr.stone = 30;
        Run("press OnModeItem StoneMine", "wait 0.1", "press OnUseItem", "join Bob");
        Assert.Equal("Stone Mine: 1/20", cr.TextCol.text);
        // Bob touching the mine Alice placed loses 10; Alice touching it loses nothing.
        Run("touch Bob BlockStoneMine", "wait 0.08", "part Bob BlockStoneMine", "touch Alice BlockStoneMine", "wait 0.1");
        Assert.Equal(90, Hp("Bob")._HP);
        Assert.Equal(100, Hp("Alice")._HP);

        Run("part Alice BlockStoneMine", "press OnUseBut", "touch Alice.HandAxe BlockStoneMine");
        // 420 frames of 0.02 seconds leave room for at least 15 swings; the mine must then be gone
        // and its slot freed, so another can be placed as 1/20.
        int swings = Swing(cr.GetComponent<ControllerHero>(), 420);
        Assert.True(swings >= 15);
        Assert.Null(Host.Thing("BlockStoneMine"));
        Assert.False(cr.MyStoneMine[0]);
        cr.stone = 30;
        Run("press OnUseBut", "press OnModeItem StoneMine", "wait 0.1", "press OnUseItem");
        Assert.Equal("Stone Mine: 1/20", cr.TextCol.text);
    }

    [Fact]
    public void HealthBarFollowsItsPlayerAndGoesWithIt()
    {
        Play();
        Run("join Bob");
        Hp("Bob")._HP = 50;
        Host.Thing("Bob").transform.position = new Vector3(4, 2, 0);
        Run("wait 0.02");
        HPBarPosition bar = Bar("Bob");
        Assert.Equal(54.5f, bar.ImageBar.rectTransform.sizeDelta.x, 3);
        Assert.Equal(4, bar.transform.position.x);
        Object.Destroy(Host.Thing("Bob"));
        Run("wait 0.04");
        // Asserting false on the bar relies on UnityEngine.Object's bool conversion, which reads
        // false once the object is destroyed.
        Assert.False(bar);
    }

    [Fact]
    public void DeathOffersARevivingVideoOrTheWayBackToTheMenu()
    {
        ControllerResourse cr = Play();
        GameObject alice = Host.Thing("Alice");
        alice.GetComponent<HP>()._HP = 0;
        Run("wait 0.02");
        Assert.False(alice.activeSelf);
        Assert.False(alice.GetComponent<SyncPlayerRestart>().HpBar.activeSelf);
        Assert.True(cr.MenuLeave.activeSelf);
        Run("press OnSelectMenuOver 0");
        Assert.Equal(100, alice.GetComponent<HP>()._HP);
        Assert.True(alice.activeSelf);
        Assert.True(alice.GetComponent<SyncPlayerRestart>().HpBar.activeSelf);
        Assert.False(cr.MenuLeave.activeSelf);

        Assert.Single(GameObject.FindGameObjectsWithTag("AudioFone"));
        Run("press OnSelectMenuOver 1");
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.Null(GameObject.FindWithTag("NewCam"));
        Assert.Single(GameObject.FindGameObjectsWithTag("AudioFone"));
    }

    [Fact]
    public void MusicSurvivesSceneLoadsAndASecondCopyGoes()
    {
        Host.Start();
        GameObject music = GameObject.FindWithTag("AudioFone");
        PhotonNetwork.LoadLevel("Menu");
        Run("wait 0.02");
        // Compared with the very object found before the load, so the copy that remains must be
        // the first one, not the new one.
        Assert.Equal(new[] { music }, GameObject.FindGameObjectsWithTag("AudioFone"));
    }

    [Fact]
    public void OwnersCopyWritesWhatTheOtherCopiesRead()
    {
        Play();
        Run("join Bob");
        GameObject alice = Host.Thing("Alice"), bob = Host.Thing("Bob");
        alice.GetComponent<SyncActive>().Axe1.SetActive(false);
        alice.GetComponent<SyncActive>().Axe2.GetComponent<BoxCollider2D>().enabled = false;
        alice.GetComponent<SyncActive>().BlockStar.SetActive(true);
        alice.GetComponent<HP>()._HP = 40;
        alice.GetComponent<SyncPlayerRestart>().HpBar.SetActive(false);
        // One stream is written by Alice's three components and then read by Bob's in the same
        // order; PhotonStream reads by position from the start, so any change of order or count
        // would misalign every value after it.
        PhotonStream stream = new PhotonStream(true);
        Serialize(alice.GetComponent<SyncActive>(), stream);
        Serialize(alice.GetComponent<SyncHP>(), stream);
        Serialize(alice.GetComponent<SyncPlayerRestart>(), stream);
        stream.isWriting = false;
        Serialize(bob.GetComponent<SyncActive>(), stream);
        Serialize(bob.GetComponent<SyncHP>(), stream);
        Serialize(bob.GetComponent<SyncPlayerRestart>(), stream);
        SyncActive read = bob.GetComponent<SyncActive>();
        Assert.False(read.Axe1.activeSelf);
        Assert.False(read.Axe2.activeSelf);
        Assert.False(read.Axe2.GetComponent<BoxCollider2D>().enabled);
        Assert.True(read.BlockStar.activeSelf);
        Assert.False(read.BlockApple.activeSelf);
        Assert.Equal(40, bob.GetComponent<HP>()._HP);
        Assert.True(bob.activeSelf);
        Assert.False(bob.GetComponent<SyncPlayerRestart>().HpBar.activeSelf);

        // With no bar on either side, Bob's copy must leave a written value unread, and that value
        // must be false; if nothing were left, ReceiveNext would throw.
        alice.GetComponent<SyncPlayerRestart>().HpBar = null;
        stream = new PhotonStream(true);
        Serialize(alice.GetComponent<SyncPlayerRestart>(), stream);
        stream.isWriting = false;
        bob.GetComponent<SyncPlayerRestart>().HpBar = null;
        Serialize(bob.GetComponent<SyncPlayerRestart>(), stream);
        Assert.Equal(false, stream.ReceiveNext());
    }
}
