// The host's part, as Unity would do it from the scene files: builds the garage (build index 0) and
// the round (build index 1) in code, loads the garage, then reads one command a line and prints the screen.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the part of Unity's player for this game: Open installs the two scene builders and loads
/// the garage, Do turns one text command into button presses, steering or idle frames, and Screen
/// prints whatever is active.
/// </summary>
public static class Game
{
    /// <summary>
    /// Prints the first screen, then one screen after each command; it stops at end of input, at
    /// the line quit, or once Application.quitting is set.
    /// </summary>
    public static void Main()
    {
        Open();
        System.Console.WriteLine(Screen());
        // quitting is checked before ReadLine, so after a quit the loop ends without waiting for
        // another line.
        for (string line; !Application.quitting && (line = System.Console.ReadLine()) != null && line != "quit";)
        {
            Do(line);
            System.Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// The builders must be in Application.levels before LoadLevel, which looks up levels[index]
    /// directly. The one frame afterwards runs Start on the new scene's active scripts, so their
    /// setup is done before the first screen or command.
    /// </summary>
    public static void Open()
    {
        Application.levels[0] = Garage;
        Application.levels[1] = Round;
        Application.LoadLevel(0);
        Application.RunFrame();
    }

    // click NAME, drive NAME or wait SECONDS.
    public static void Do(string line)
    {
        // A split count of two keeps spaces inside the target name. For wait the number is the
        // last word, turned into fixed steps: wait 1 gives round(1 / 0.02) = 50 frames, and wait
        // 0.005 rounds to 0 and runs none. A bare wait leaves "wait" as the last word, fails the
        // parse and is reported as nothing to do.
        var words = line.Split(' ', 2);
        // GameObject.Find sees only objects active in the hierarchy, so a hidden button or a
        // checkpoint on an inactive track can be neither clicked nor driven to.
        var target = GameObject.Find(words.Length > 1 ? words[1] : "");
        // The car prefabs sit under the inactive Prefabs holder and are skipped, so this finds
        // only a car outside it; the garage has none, so drive is refused there.
        var car = Object.FindObjectOfType<MudAnim>();
        if (words[0] == "click" && target?.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.Invoke();
            // This frame runs Start on scripts the listeners added and carries out their Destroy
            // calls, which wait for the end of a frame, before the screen prints.
            Application.RunFrame();
        }
        else if (words[0] == "drive" && target != null && car != null)
            Drive(car.GetComponent<Rigidbody>(), target.transform);
        else if (words[0] == "wait" && double.TryParse(words.Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            for (var frames = System.Math.Round(seconds / Time.fixedDeltaTime); frames > 0; frames--)
                Application.RunFrame();
        else
            System.Console.WriteLine("(nothing to " + line + ")");
    }

    // The player steers toward the target until the car is there; a paused game moves nothing.
    static void Drive(Rigidbody car, Transform target)
    {
        // Capped at 5000 frames so an unreachable target cannot hang the host, and left at once
        // while timeScale is 0, because RunFrame then moves no body.
        for (var frames = 0; frames < 5000 && Time.timeScale > 0; frames++)
        {
            var way = target.position - car.transform.position;
            // At timeScale 1 a step is 20 × 0.02 = 0.4, shorter than this 0.5 stop distance, so
            // the car never overshoots; a target 20 units away takes 49 frames and ends 0.4 short.
            if (way.magnitude < 0.5f)
                break;
            // Set anew each frame: 20 units a second along the current direction, whatever the
            // distance.
            car.velocity = way * (20 / way.magnitude);
            Application.RunFrame();
        }
        // Zeroing the velocity parks the car; otherwise every later frame, such as a wait, would
        // keep moving it.
        car.velocity = new Vector3();
    }

    /// <summary>
    /// Only active Text and Button components are listed, in the order their objects were created.
    /// </summary>
    public static string Screen() =>
        string.Concat(Object.FindObjectsOfType<Text>().Select(t => t.name + ": " + t.text + "\n")) +
        "buttons: " + string.Join(" ", Object.FindObjectsOfType<Button>().Select(b => b.name));

    /// <summary>
    /// The constructor puts the object in the scene whatever its active flag, so an inactive one
    /// stays there and can be shown later. SetParent keeps the world position, which is the origin
    /// for a new object.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        made.SetActive(active);
        return made;
    }

    static Text Label(string name, GameObject parent = null, string text = "0")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Listeners run in the order given, so ArrowL calls CarChoice(0) before calcAdds.
    /// </summary>
    static Button Press(string name, GameObject parent, params System.Action[] calls)
    {
        var button = Make(name, parent).AddComponent<Button>();
        foreach (var call in calls)
            button.onClick.AddListener(call);
        return button;
    }

    /// <summary>
    /// Builder for build index 0: everything the MenuManager is given is created here, and these
    /// names are what click commands and the tests look up.
    /// </summary>
    static void Garage()
    {
        var menu = Make("MenuManager").AddComponent<MenuManager>();
        // Ten cells a stat, each with a frame that holds a fill.
        GameObject[] Bar(string stat) => Enumerable.Range(0, 10).Select(i =>
        {
            // Each cell's first child is Frame and Frame's first child is Fill; the tests reach
            // the fill through GetChild(0).GetChild(0), so this order must hold.
            var cell = Make(stat + i);
            Make("Fill", Make("Frame", cell));
            return cell;
        }).ToArray();
        menu.Acceleration = Bar("Acceleration");
        menu.MaxSpeed = Bar("MaxSpeed");
        // The field is Handleability but the objects are named Handling, as are the HandlingCost
        // label and the UpHandling button.
        menu.Handleability = Bar("Handling");
        menu.Prestige = Bar("Prestige");
        menu.carImage = Enumerable.Range(0, 6).Select(i =>
        {
            // Only CarImage0 starts active.
            var image = Make("CarImage" + i, null, i == 0);
            Make("NotOwned", image);
            return image;
        }).ToArray();
        menu.ArrowL = Press("ArrowL", null, () => menu.CarChoice(0), menu.calcAdds).gameObject;
        menu.ArrowR = Press("ArrowR", null, () => menu.CarChoice(1), menu.calcAdds).gameObject;
        menu.moneyText = Label("Money");
        menu.buyaCar = Press("BuyACar", null, menu.BuyACar);
        menu.AccelUpgradeCost = Label("AccelerationCost");
        menu.MaxspeedUpgradeCost = Label("MaxSpeedCost");
        menu.HandleUpgradeCost = Label("HandlingCost");
        menu.PrestigeUpgradeCost = Label("PrestigeCost");
        menu.btn_accel = Press("UpAcceleration", null, () => menu.BuyUpgrade(1)).gameObject;
        menu.btn_maxspeed = Press("UpMaxSpeed", null, () => menu.BuyUpgrade(2)).gameObject;
        menu.btn_handle = Press("UpHandling", null, () => menu.BuyUpgrade(3)).gameObject;
        menu.btn_prestige = Press("UpPrestige", null, () => menu.BuyUpgrade(4)).gameObject;
        // TimeTrial and Race are children of BtnSetRegime, so hiding that one object hides both.
        menu.BtnSetRegime = Make("BtnSetRegime");
        Press("TimeTrial", menu.BtnSetRegime, () => menu.GotoGame(1));
        Press("Race", menu.BtnSetRegime, () => menu.GotoGame(2));
        Press("Reward", null, menu.Rewarding1);
        Press("Youtube", null, menu.Youtube);
        Press("Exit", null, menu.Exit);
        menu.btnMusic = Press("Music", null);
        menu.textMusic = Label("MusicLabel", menu.btnMusic.gameObject, "Music");
        Make("Ads").AddComponent<GBNHZshow>();
        Make("Analytics").AddComponent<LANRIDORFlurry>();
    }

    /// <summary>
    /// Builder for build index 1: the GM component with its panels, labels and buttons, six
    /// player-car prefabs, and four tracks of checkpoints, waypoints and an opponent.
    /// </summary>
    static void Round()
    {
        var gm = Make("GM").AddComponent<GM>();
        gm.RCC_Canvas = Make("RCC_Canvas", null, false);
        gm.Panel_Main = Make("Panel_Main");
        gm.gui_Timer = Label("Timer", gm.Panel_Main);
        gm.gui_Score = Label("Score", gm.Panel_Main);
        Press("Pause", gm.Panel_Main, () => gm.Pause(0));
        Press("Resume", gm.Panel_Main, () => gm.Pause(1));
        // Panel_Loss starts inactive, so its labels and buttons are neither found nor printed
        // until it is shown.
        gm.Panel_Loss = Make("Panel_Loss", null, false);
        gm.GlobalTimeText = Label("GlobalTime", gm.Panel_Loss);
        gm.EarnMoneyText = Label("EarnMoney", gm.Panel_Loss);
        gm.btnReward = Press("DoubleReward", gm.Panel_Loss, gm.shouAdds, gm.DoubleMoney, gm.DisactiveReward).gameObject;
        Press("Menu", gm.Panel_Loss, gm.GotoMenu);
        Press("Replay", gm.Panel_Loss, gm.Replay);
        gm.gbn = Make("Ads").AddComponent<GBNHZshow>();
        // Unity keeps prefabs outside the scene; here they wait under an inactive holder.
        var prefabs = Make("Prefabs", null, false);
        // Terrain itself is active and only its holder is not; Instantiate keeps the active flag
        // but gives the copy no parent, so a copy comes out active.
        gm.terrain = Make("Terrain", prefabs);
        gm.PlayerCar = Enumerable.Range(0, 6).Select(i =>
        {
            var car = Make("PlayerCar" + i, prefabs);
            car.tag = "Player";
            car.AddComponent<Rigidbody>();
            car.AddComponent<Collider>();
            car.AddComponent<RCCCarControllerV2>();
            car.AddComponent<MudAnim>().mud = Make("Mud", car, false);
            car.AddComponent<WheelRotator>().wm = Enumerable.Range(0, 4).Select(w => Make("Wheel" + w, car).transform).ToArray();
            Make("Arrow", car).AddComponent<DetecterAim>();
            return car;
        }).ToArray();
        // GM's checkpoint count for each track; the checkpoint named after it is the finish.
        int[] flags = { 14, 8, 15, 15 };
        gm.location = new GameObject[4];
        gm.PlayerSpawnpoint = new Transform[4];
        for (var t = 0; t < 4; t++)
        {
            // Every track starts inactive, so none of its checkpoints can be found or hit until it
            // is shown.
            var track = gm.location[t] = Make("Track" + t, null, false);
            gm.PlayerSpawnpoint[t] = Make("Spawn", track).transform;
            var waypoints = new Transform[flags[t] + 1];
            for (var k = 0; k <= flags[t]; k++)
            {
                // A zigzag: k = 0 at (0, 0, 20), k = 1 at (10, 0, 40), k = 2 at (0, 0, 60); the
                // waypoint with the same k shares the spot.
                var spot = new Vector3(k % 2 * 10, 0, 20 * (k + 1));
                // Named by number alone so drive 3 finds checkpoint 3; the names repeat across
                // tracks, and Find returns the one on the active track.
                var checkpoint = Make(k.ToString(), track);
                checkpoint.transform.localPosition = spot;
                checkpoint.AddComponent<FireController>();
                var trigger = checkpoint.AddComponent<Collider>();
                trigger.isTrigger = true;
                // Against a car's default radius of 0.5, a checkpoint triggers within 2 + 0.5 =
                // 2.5 units, well beyond where Drive stops.
                trigger.radius = 2;
                waypoints[k] = Make("Waypoint" + k, track).transform;
                waypoints[k].localPosition = spot;
            }
            var opponent = Make("Opponent", prefabs);
            opponent.tag = "BotCar";
            opponent.AddComponent<Collider>();
            opponent.AddComponent<RCCCarControllerV2>();
            opponent.AddComponent<BotController>();
            // Speed 10 moves the agent 10 × 0.02 = 0.2 a frame once it has a destination.
            opponent.AddComponent<NavMeshAgent>().speed = 10;
            opponent.AddComponent<NavMesh>().Aim = waypoints;
            var spawner = Make("BotSpawner", track);
            spawner.transform.localPosition = new Vector3(-5, 0, 0);
            spawner.AddComponent<BotSpawner>().botCar = opponent;
            // The track is moved last; its children keep local positions and follow it, so track 1
            // puts checkpoint 2 at (100, 0, 160) and its BotSpawner at (95, 0, 100).
            track.transform.position = new Vector3(100 * t, 0, 100);
        }
    }
}
