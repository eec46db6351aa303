// The host's part, in place of the Unity editor and player: builds the scene's objects in code, wires the
// inspector's fields, and runs the player loop on typed commands, printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code from a seed, then drives it from standard input one command per
/// line, printing the active objects after each command it accepts. Build resets Host, creates the
/// objects and components, fills their serialized fields through reflection in Set, and hands the
/// buttons their handlers as delegates. It then runs one frame so every behaviour gets Awake and
/// Start. Command turns a line into mouse, button or key input followed by frames of Step seconds,
/// and Screen lists what Host.objects shows. The tests call Build, Command and Screen directly, so
/// Build has to run before the other two.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds per frame: every command advances the host in frames of this length, so "wait 1"
    /// runs 50 frames.
    /// </summary>
    const float Step = 0.02f;

    public static void Main() {
        Build(Environment.TickCount);
        Console.WriteLine(Screen());
        string line;
        // Stops once Host.quit is set, as Application.Quit does, or when input ends and ReadLine
        // gives null.
        while(!Host.quit && (line = Console.ReadLine()) != null) {
            if(Command(line)) {
                Console.WriteLine(Screen());
            } else {
                Console.Error.WriteLine("can't read: " + line);
            }
        }
    }

    // The scene as the Unity editor would hold it, then its first frame.
    public static void Build(int seed) {
        // Clears every object, routine and key left from an earlier build and reseeds the source
        // that Random.Range draws from.
        Host.Reset(seed);
        GameObject mainCamera = Make("Main Camera", 0, 0, null);
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>();
        ChangeArea changeArea = mainCamera.AddComponent<ChangeArea>();
        mainCamera.AddComponent<SceneLoader>();
        Set(changeArea, "nextButton", MakeButton("Next", 2.5f, -5, null, changeArea.NextPage));
        Set(changeArea, "prevButton", MakeButton("Previous", -2.5f, -5, null, changeArea.PreviousPage));

        GameStatus gameStatus = Make("GameStatus", 0, 0, null).AddComponent<GameStatus>();
        Set(gameStatus, "currencyText", MakeText("Currency", 0, 4.5f, null));
        Set(gameStatus, "genSpriteIndex", new int[11]);
        gameStatus.generationStats = Enumerable.Range(0, 11).Select(g => new GameStatus.array()).ToArray();

        // Prefabs start inactive, so they get no Awake, Start or Update and stay off the screen;
        // only their copies play.
        GameObject currencyDrop = Prefab("CurrencyDrop", "currency");
        currencyDrop.AddComponent<CurrencyDrop>();
        currencyDrop.AddComponent<Animator>();
        Evolver being = Prefab("Being", "gen 0 sprite 0").AddComponent<Evolver>();
        being.gameObject.AddComponent<Animator>();
        being.gameObject.AddComponent<Collider2D>();
        Set(being, "currencyDrop", currencyDrop);
        Set(being, "stats", new float[] { 0, 0, 0 });
        // Eleven rows of seven sprites named "gen G sprite I", so the screen and the tests can
        // tell which sprite a being shows.
        being.generationSpritesArray = Enumerable.Range(0, 11).Select(g => new Evolver.array {
            sprites = Enumerable.Range(0, 7).Select(i => new Sprite { name = "gen " + g + " sprite " + i }).ToArray() }).ToArray();
        BeingDeployment deployer = Prefab("Deployer", "deployer").AddComponent<BeingDeployment>();
        deployer.gameObject.AddComponent<Collider2D>();
        Set(deployer, "being", being);

        BeingSpawner beingSpawner = Make("BeingSpawner", 0, 0, null).AddComponent<BeingSpawner>();
        Set(beingSpawner, "spawnDeployer", deployer);

        Upgrade upgrade = Make("Upgrade", 0, 0, null).AddComponent<Upgrade>();
        // The three upgrade buttons are children of this canvas, so while it is inactive they
        // leave the screen and Click ignores them.
        Canvas menu = Make("Upgrade Menu", 0, 0, null).AddComponent<Canvas>();
        Set(upgrade, "canvas", menu);
        MakeButton("Strength", -1.5f, 0, menu.transform, upgrade.UpgradeStrength);
        MakeButton("Speed", 0, 0, menu.transform, upgrade.UpgradeSpeed);
        MakeButton("Luck", 1.5f, 0, menu.transform, upgrade.UpgradeLuck);

        // Placed at y 10, off the first view, with its panels at local y 4 down to -4 in steps of
        // 0.8.
        GenInfoUI genInfoUI = Make("GenInfoUI", 0, 10, null).AddComponent<GenInfoUI>();
        GenInfoPanel[] panels = new GenInfoPanel[11];
        for(int g = 0; g < panels.Length; g++) {
            panels[g] = Make("Gen " + g, 0, 4 - g * 0.8f, genInfoUI.transform).AddComponent<GenInfoPanel>();
            string[] texts = { "GenNumber", "strengthValue", "speedValue", "luckValue" };
            for(int i = 0; i < texts.Length; i++) {
                // The names must match GenInfoPanel's fields exactly; the texts sit at local x -2,
                // -0.7, 0.6 and 1.9.
                Set(panels[g], texts[i], MakeText(texts[i], i * 1.3f - 2, 0, panels[g].transform));
            }
            panels[g].gameObject.SetActive(g == 0);
        }
        Set(genInfoUI, "genInfoPanel", panels);
        MakeButton("Gen Info", -2.5f, 4.5f, null, genInfoUI.ToggleGenInfo);

        UpgradesUI upgradesUI = Make("UpgradesUI", 0, -10, null).AddComponent<UpgradesUI>();
        MakeButton("Spawn Speed", 1.5f, 0, upgradesUI.transform, beingSpawner.UpgradeSpawnSpeed);
        Set(beingSpawner, "spawnDetailText", MakeText("Spawn Time", -1, 0, upgradesUI.transform));
        Set(beingSpawner, "spawnUpgradeText", MakeText("Spawn Cost", 1.5f, -0.6f, upgradesUI.transform));
        MakeButton("Upgrades", 2.5f, 4.5f, null, upgradesUI.ToggleUpgrades);
        // One frame so every active behaviour has had Awake and Start before the first screen is
        // printed or command run.
        Host.Frame(Step);
    }

    static GameObject Make(string name, float x, float y, Transform parent) {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static Text MakeText(string name, float x, float y, Transform parent) {
        return Make(name, x, y, parent).AddComponent<Text>();
    }

    static Button MakeButton(string name, float x, float y, Transform parent, Action onClick) {
        Button button = Make(name, x, y, parent).AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }

    // Kept out of play; Instantiate makes active copies. The sprite is a blank placeholder.
    static GameObject Prefab(string name, string sprite) {
        GameObject g = Make(name, 0, 0, null);
        g.SetActive(false);
        g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        return g;
    }

    // As the inspector fills a [SerializeField] field.
    static void Set(object target, string field, object value) {
        // A name with no matching instance field makes GetField return null and this line throw;
        // private fields declared in a base class are not found through the derived type.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // wait SECONDS, click X Y, drag X1 Y1 X2 Y2, press NAME, key NAME; false for a line that can't be read.
    public static bool Command(string line) {
        // Splits at the first space only, so a button name such as "Spawn Speed" keeps its space
        // in rest.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        // A word that is not a number becomes NaN, which clears numbers below and rejects every
        // numeric command.
        float[] n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        bool numbers = !n.Any(float.IsNaN);
        switch(words[0]) {
            case "wait" when numbers && n.Length == 1:
                // Rounds to whole frames: "wait 7.9" runs 395 frames.
                for(int i = 0; i < Math.Round(n[0] / Step); i++) Host.Frame(Step);
                return true;
            case "click" when numbers && n.Length == 2:
                // Down then up at one point, a frame each, so Host sends OnMouseDown and then
                // OnMouseUp to whatever it picked.
                Mouse(n[0], n[1], true);
                Mouse(n[0], n[1], false);
                return true;
            case "drag" when numbers && n.Length == 4:
                // Eleven held positions from start to end inclusive, a frame each: the first sends
                // OnMouseDown, the rest OnMouseDrag; "drag 0 0 1 0" moves 0.1 per frame before the
                // release.
                for(int i = 0; i <= 10; i++) Mouse(n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10, true);
                Mouse(n[2], n[3], false);
                return true;
            case "press":
                // Searches every object, active or not, by exact name; an inactive or
                // non-interactable button is still found and the command accepted, but Click does
                // nothing.
                Button button = Host.objects.Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.gameObject.name == rest);
                if(button == null) return false;
                button.Click();
                Host.Frame(Step);
                return true;
            case "key" when Enum.TryParse(rest, out KeyCode key):
                Host.PressKey(key);
                Host.Frame(Step);
                return true;
        }
        return false;
    }

    static void Mouse(float x, float y, bool down) {
        Host.SetMouse(x, y, down);
        Host.Frame(Step);
    }

    // The camera's position, then each active object that shows a sprite, a text or a button.
    public static string Screen() {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("Camera " + Position(Host.objects.First(o => o.GetComponent<Camera>() != null).transform.position));
        foreach(GameObject g in Host.objects.Where(o => o.activeInHierarchy)) {
            SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
            Text text = g.GetComponent<Text>();
            Button button = g.GetComponent<Button>();
            // One entry per object, sprite before text before button; the tests go through
            // Object's bool conversion, so null or destroyed components count as absent.
            string shows = sprite ? sprite.sprite.name : text ? "\"" + text.text + "\"" : button ? (button.interactable ? "[on]" : "[off]") : null;
            if(shows != null) screen.AppendLine(g.name + " " + Position(g.transform.position) + " " + shows);
        }
        return screen.ToString();
    }

    static string Position(Vector3 p) {
        // At most two decimals with a dot: 2.5 prints "2.5", 4 prints "4", 1.234 prints "1.23".
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", p.x, p.y);
    }
}
