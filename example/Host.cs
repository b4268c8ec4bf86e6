// The host's part of the game, which Unity's scenes and a phone do for the real one: it builds the
// "garage" and "game" scenes, turns typed commands into frames of input and prints what the screen
// shows. "home" and "store" are scenes of the rest of the game and stay empty here.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Host
{
    /// <summary>
    /// Engine.Reset removes every object, kept ones included, and restarts time, so each Host
    /// begins a fresh run; setting PlayerPrefs.path drops any cached values, so they are read again
    /// from the new file; buildScene is how Engine.Load reaches Build.
    /// </summary>
    public Host(string prefsPath)
    {
        Engine.Reset();
        PlayerPrefs.path = prefsPath;
        Engine.buildScene = Build;
    }

    /// <summary>
    /// Reads commands, one a line, until the input ends.
    /// </summary>
    public static void Main()
    {
        Host host = new Host("PlayerPrefs.txt");
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            // A failing command prints its message, and the loop goes on with the next line.
            try
            {
                host.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    public void Run(string line)
    {
        // Text after '#' is dropped and repeated spaces give no empty words, so "tap 100 200 #
        // corner" gives the words tap, 100 and 200.
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Words that are not numbers become NaN, so "tap Play" gives [NaN] and is looked up as a
        // button label instead of read as a point.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        switch (words.FirstOrDefault())
        {
            // A blank line, or one that holds only a '#' comment, has no first word.
            case null:
                return;
            case "load":
                // One frame after the load lets the new scene's scripts Start and draw their GUI,
                // so "show" has something to print.
                Engine.Load(words[1]);
                Engine.Frame();
                return;
            case "wait":
                // Seconds become frames at 60 a second: "wait 0.5" runs 30 frames.
                for (int i = 0; i < Math.Round(numbers[0] * 60); i++)
                {
                    Engine.Frame();
                }
                return;
            case "tap":
                // Exactly two numbers are a point; anything else is joined back into a label, so
                // "tap 5" looks for a button named "5".
                Tap(numbers.Length == 2 && !numbers.Any(float.IsNaN) ? new Vector2(numbers[0], numbers[1]) : Button(string.Join(" ", words.Skip(1))));
                return;
            case "hold":
                // "hold x y seconds" touches one point: Began on the first frame, Stationary on
                // the rest.
                for (int i = 0; i < Math.Round(numbers[2] * 60); i++)
                {
                    Touch(new Vector2(numbers[0], numbers[1]), i == 0 ? TouchPhase.Began : TouchPhase.Stationary, 0);
                    Engine.Frame();
                }
                return;
            case "swipe":
                // Five frames at y 400 from x 240, 40 pixels a frame, so x reaches 80 for "left"
                // or 400 otherwise; the first frame is Began with no delta, the others are Moved.
                float step = words[1] == "left" ? -40 : 40;
                for (int i = 0; i < 5; i++)
                {
                    Touch(new Vector2(240 + step * i, 400), i == 0 ? TouchPhase.Began : TouchPhase.Moved, i == 0 ? 0 : step);
                    Engine.Frame();
                }
                // A last frame with no touch, since Frame clears Input.touch, ends the swipe.
                Engine.Frame();
                return;
            case "key":
                // Any word but "escape" sets the key up; the first frame sees the key, and the
                // second draws its result, because Frame clears backKey.
                Input.backKey = words[1] == "escape";
                Engine.Frame();
                Engine.Frame();
                return;
            case "block":
                Transform car = GameObject.Find("MyCar").transform;
                GameObject box = new GameObject("Box");
                // The box gets no trigger flag, so the car meeting it gets OnCollisionEnter, as
                // for any solid object.
                box.AddComponent<BoxCollider>().size = car.GetComponent<BoxCollider>().size;
                // "block lane dy" puts the box in that lane, dy ahead of the car.
                box.transform.position = new Vector3(Globals.roadways[(int)numbers[0]], car.position.y + numbers[1], car.position.z);
                return;
            case "show":
                Show();
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
    }

    /// <summary>
    /// The centre of the button last drawn with this label, case aside.
    /// </summary>
    static Vector2? Button(string label)
    {
        // Only the first match in GUI.record counts.
        GUIEntry button = GUI.record.FirstOrDefault(e => e.kind == "button" && string.Equals(e.text, label, StringComparison.OrdinalIgnoreCase));
        if (button == null)
        {
            Console.WriteLine("no button " + label);
            // A null point makes Tap do nothing.
            return null;
        }
        return button.rect.center;
    }

    /// <summary>
    /// One frame's touch and GUI tap at a point in pixels from the top left, then a frame that
    /// draws what it did.
    /// </summary>
    static void Tap(Vector2? point)
    {
        if (point.HasValue)
        {
            Touch(point.Value, TouchPhase.Began, 0);
            // The touch and the GUI tap point last one frame, since Frame clears both at its end.
            GUI.tapPoint = point;
            Engine.Frame();
            Engine.Frame();
        }
    }

    static void Touch(Vector2 point, TouchPhase phase, float deltaX)
    {
        // Commands give y from the top and Input counts from the bottom: y 100 becomes 700 on the
        // 800-pixel screen.
        Input.touch = new Touch { position = new Vector2(point.x, Screen.height - point.y), deltaPosition = new Vector2(deltaX, 0), phase = phase };
    }

    static void Show()
    {
        Console.WriteLine("scene " + Engine.loadedLevel);
        foreach (GUIEntry e in GUI.record)
        {
            string rect = string.Join(",", new[] { e.rect.x, e.rect.y, e.rect.width, e.rect.height }.Select(v => Math.Round(v)));
            // Entries inside a window are indented two spaces, and only buttons print on or off.
            Console.WriteLine((e.inWindow ? "  " : string.Empty) + e.kind + " \"" + e.text + "\" " + rect + (e.kind == "button" ? (e.on ? " on" : " off") : string.Empty)
                + (e.rotation != 0 ? " turned " + Math.Round(e.rotation) : string.Empty) + (e.color.HasValue ? " " + e.color : string.Empty));
        }
        foreach (GameObject o in Engine.objects)
        {
            GUIText text = o.GetComponent<GUIText>();
            AudioSource sound = o.GetComponent<AudioSource>();
            if (text != null && text.enabled)
            {
                Console.WriteLine("text " + o.name + ": " + text.text);
            }
            if (sound != null && sound.isPlaying)
            {
                Console.WriteLine("sound " + o.name + " at volume " + sound.volume.ToString(CultureInfo.InvariantCulture));
            }
        }
        Console.WriteLine("banner " + (AdManager.bannerShown ? "shown" : "hidden"));
        // Car lines appear only while MyCar exists.
        GameObject car = GameObject.Find("MyCar");
        if (car == null)
        {
            return;
        }
        Console.WriteLine("car " + Place(car) + " speed " + Math.Round(car.GetComponent<CarMover>().speed));
        // The nearest object comes first; a Box always prints, anything else only with an enabled
        // Renderer, so a coin the car has taken, its renderer hidden, drops out.
        foreach (GameObject o in Engine.objects.Where(o => o.transform.position.y > car.transform.position.y).OrderBy(o => o.transform.position.y))
        {
            Renderer shown = o.GetComponent<Renderer>();
            if (o.name == "Box" || (shown != null && shown.enabled))
            {
                Console.WriteLine("ahead " + (o.name == "Box" ? "Box" : o.tag) + " " + Place(o));
            }
        }
    }

    static string Place(GameObject o)
    {
        Vector3 p = o.transform.position;
        // Only an x exactly equal to a roadway counts as a lane; a car that is steering between
        // lanes prints a rounded x.
        int lane = Array.IndexOf(Globals.roadways, p.x);
        return (lane >= 0 ? "lane " + lane : "x " + Math.Round(p.x)) + " y " + Math.Round(p.y);
    }

    void Build(string scene)
    {
        if (scene != "garage" && scene != "game")
        {
            Console.WriteLine("scene " + scene + ": a scene of the rest of the game, empty here");
            return;
        }
        // Globals and AdManager are built for both scenes.
        new GameObject("Globals").AddComponent<Globals>();
        new GameObject("AdManager").AddComponent<AdManager>();
        if (scene == "garage")
        {
            GarageManager garage = new GameObject("GarageManager").AddComponent<GarageManager>();
            garage.nav_left = Picture("nav_left");
            garage.nav_right = Picture("nav_right");
            garage.coin = Picture("coin");
            garage.car_lock = Picture("car_lock");
            garage.line = Picture("line");
            return;
        }
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.carEngineAudio = new GameObject("Engine Sound").AddComponent<AudioSource>();
        // The check stops a second copy, because a copy made earlier survives Load through
        // DontDestroyOnLoad.
        if (GameObject.Find("Menu Music") == null)
        {
            // The menus' music, which plays on from the rest of the game.
            GameObject menuMusic = new GameObject("Menu Music");
            menuMusic.AddComponent<AudioSource>().Play();
            UnityEngine.Object.DontDestroyOnLoad(menuMusic);
        }
        new GameObject("Background Music").AddComponent<AudioSource>();

        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.scoreMeter = Text("Score", true);
        game.coinMeter = Text("Coins", true);
        game.go3 = Text("3", false);
        game.go2 = Text("2", false);
        game.go1 = Text("1", false);
        game.go = Text("GO", false);
        game.pauseTexture = Picture("pause");
        // The rect is in the reference units that RotatableGuiItem scales.
        game.speedMeterNeedle = new GameObject("Needle").AddComponent<RotatableGuiItem>();
        game.speedMeterNeedle.texture = Picture("needle");
        game.speedMeterNeedle.rect = new Rect(10, 400, 60, 60);

        CoinManager coins = new GameObject("CoinManager").AddComponent<CoinManager>();
        // Pickup puts a tagged child under a bare prefab and returns that child, and .parent gives
        // the bare prefab back, so each coin prefab is an empty object with one coin at its
        // origin.
        coins.coinPrefabs = new[] { "Coin", "Coinx2", "Coinx4" }.Select(tag => Pickup(Engine.Prefab(tag).transform, tag, 0, 0).parent).ToArray();
        coins.coinAttractionPrefabs = new Transform[9];
        for (int i = 0; i < 9; i++)
        {
            // A group holds a coin in each lane, its rows in a pattern of its own.
            coins.coinAttractionPrefabs[i] = Engine.Prefab("Coin Group").transform;
            for (int lane = 0; lane < 4; lane++)
            {
                // The row offset is 150 * ((i + lane) % 3): group 0 has lanes 0 to 3 at 0, 150,
                // 300, 0, and group 1 at 150, 300, 0, 150.
                Pickup(coins.coinAttractionPrefabs[i], "Coin", Globals.roadways[lane], 150 * ((i + lane) % 3));
            }
        }
        coins.coin = Picture("coin");
        coins.coinx2 = Picture("coinx2");
        coins.coinx4 = Picture("coinx4");

        GemManager gems = new GameObject("GemManager").AddComponent<GemManager>();
        // The gem is given no parent, so the gem prefab is the pickup itself.
        gems.gemPrefab = Pickup(null, "Gem", 0, 0);
        gems.gem = Picture("gem");
    }

    /// <summary>
    /// A prefab part that the car picks up: tagged, shown, with a trigger collider.
    /// </summary>
    static Transform Pickup(Transform parent, string tag, float x, float y)
    {
        // Engine.Prefab keeps the pickup out of Engine.objects until it is instantiated.
        GameObject pickup = Engine.Prefab(tag);
        pickup.tag = tag;
        pickup.AddComponent<Renderer>();
        BoxCollider collider = pickup.AddComponent<BoxCollider>();
        // Collide compares only x and y, so a depth of 0 has no effect.
        collider.size = new Vector3(30, 30, 0);
        collider.isTrigger = true;
        pickup.transform.parent = parent;
        pickup.transform.localPosition = new Vector3(x, y, 0);
        return pickup.transform;
    }

    static GUIText Text(string text, bool shown)
    {
        // A shown meter is named by its label and starts empty; a hidden one is named "Countdown"
        // and holds its label as text.
        GUIText guiText = new GameObject(shown ? text : "Countdown").AddComponent<GUIText>();
        guiText.text = shown ? string.Empty : text;
        guiText.enabled = shown;
        return guiText;
    }

    static Texture2D Picture(string name)
    {
        // A 1x1 blank texture, named so that what draws it can be told apart.
        Texture2D picture = new Texture2D(1, 1);
        picture.name = name;
        return picture;
    }
}
