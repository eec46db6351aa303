/*
 * Checks the game through the same command strings a player would type, each test on a scene
 * rebuilt with seed 1, reading results from the active objects' components and from Host. Run
 * asserts every command is accepted, All collects active components in creation order, and
 * FreeDeployer, Drag, Hatch and Grow build up beings by clicking deployers and dragging beings
 * onto one another.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from this rebuild.
    /// </summary>
    public GameTests() {
        Program.Build(1);
    }

    static void Run(string command) {
        // Command gives false for an unreadable line or an unknown button name, so a mistyped step
        // fails the test at once.
        Assert.True(Program.Command(command));
    }

    static T[] All<T>() {
        // Active objects only, in the order they were made, so Last picks the newest.
        return Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    static GameStatus Status() {
        return All<GameStatus>()[0];
    }

    static string Text(string name) {
        // The last active text of that name: with several info panels shown, the one of the
        // highest generation.
        return All<Text>().Last(t => t.gameObject.name == name).text;
    }

    static Button Button(string name) {
        return All<Button>().First(b => b.gameObject.name == name);
    }

    static string Sprite(Component c) {
        return c.GetComponent<SpriteRenderer>().sprite.name;
    }

    // Screen and world points are one while the camera is in the first area.
    static string At(Component c) {
        return FormattableString.Invariant($"{c.transform.position.x} {c.transform.position.y}");
    }

    // A deployer that no other collider overlaps, and that no being of generation 0 (layer 9) could merge with.
    static BeingDeployment FreeDeployer() {
        // Up to 60 one-second waits for a deployer to stand clear, then the test fails.
        for(int wait = 0; wait < 60; wait++) {
            BeingDeployment free = All<BeingDeployment>().FirstOrDefault(d => All<Collider2D>().All(c => c.gameObject == d.gameObject
                || Vector2.Distance(c.transform.position, d.transform.position) > (c.gameObject.layer == 9 ? 1.1f : 0.5f)));
            if(free != null) return free;
            Run("wait 1");
        }
        throw new Exception("no free deployer");
    }

    // Drags one being onto another, holding it at a point of its circle that no other collider holds.
    static void Drag(Component from, Component onto) {
        Vector2 p = from.transform.position;
        // Tries the centre, then offsets of 0.25 and 0.45 each way along x and then y, keeping the
        // first point inside from's circle that no other collider covers, so the host's press
        // picks from.
        Vector2 grip = new[] { 0, 0.25f, -0.25f, 0.45f, -0.45f }.SelectMany(d => new[] { new Vector2(p.x + d, p.y), new Vector2(p.x, p.y + d) })
            .First(g => All<Collider2D>().All(c => c.gameObject == from.gameObject || Vector2.Distance(c.transform.position, g) > 0.5f));
        Vector2 q = onto.transform.position;
        // The drag ends with the grip's offset carried over: from at (1, 2), grip (1.25, 2) and
        // onto at (3, 2) give "drag 1.25 2 3.25 2".
        Run(FormattableString.Invariant($"drag {grip.x} {grip.y} {q.x + grip.x - p.x} {q.y + grip.y - p.y}"));
    }

    static Evolver Hatch() {
        Run("click " + At(FreeDeployer()));
        return All<Evolver>().Last();
    }

    // Merges as a player would until a being of that generation stands, raising Strength at each new highest.
    static Evolver Grow(int generation) {
        if(generation == 0) return Hatch();
        // Two beings of the generation below, so generation g costs 2^g hatches; b is the one that
        // stays after the merge.
        Evolver a = Grow(generation - 1);
        Evolver b = Grow(generation - 1);
        Drag(b, a);
        // An active canvas means the upgrade menu opened for a new highest generation; pressing
        // Strength closes it.
        if(All<Canvas>().Any()) Run("press Strength");
        return b;
    }

    [Fact]
    public void DeployersAppearEverySpawnTimeSixAtMost() {
        // Deployers come every 8 seconds: none at 7.9 s, one at 8.1 s, and no more than six after
        // 68.1 s.
        Run("wait 7.9");
        Assert.Empty(All<BeingDeployment>());
        Run("wait 0.2");
        Assert.Single(All<BeingDeployment>());
        Run("wait 60");
        Assert.Equal(6, All<BeingDeployment>().Length);
    }

    [Fact]
    public void ClickingADeployerHatchesABeingInItsPlaceAndFreesItsSlot() {
        // By 48.1 s six deployers, 8 s apart, have appeared; eight seconds after the click the
        // freed slot is filled again.
        Run("wait 48.1");
        BeingDeployment deployer = FreeDeployer();
        Vector3 place = deployer.transform.position;
        Run("click " + At(deployer));
        Evolver being = Assert.Single(All<Evolver>());
        Assert.Equal(place, being.transform.position);
        Assert.Equal("gen 0 sprite 0", Sprite(being));
        Assert.Equal(5, All<BeingDeployment>().Length);
        Run("wait 8");
        Assert.Equal(6, All<BeingDeployment>().Length);
    }

    [Fact]
    public void BeingsEarnOnTheirOwnWithADropThatFallsAndGoes() {
        Evolver being = Hatch();
        double first = Status().GetCurrency();
        Assert.True(first > 0);
        CurrencyDrop drop = Assert.Single(All<CurrencyDrop>());
        Run("wait 0.5");
        Assert.True(drop.transform.position.y <= being.transform.position.y);
        Run("wait 2");
        Assert.Empty(All<CurrencyDrop>());
        Run("wait 2");
        Assert.True(Status().GetCurrency() > first);
        Assert.Equal(Status().GetCurrency().ToString(), Text("Currency"));
    }

    [Fact]
    public void ClickingABeingEarnsAtOnce() {
        Evolver being = Hatch();
        double before = Status().GetCurrency();
        Run("click " + At(being));
        Assert.Equal(before + being.GetProduceOutput(), Status().GetCurrency());
        Assert.Equal(Status().GetCurrency().ToString(), Text("Currency"));
    }

    [Fact]
    public void DraggingABeingOntoOneOfItsGenerationMerges() {
        Evolver a = Hatch();
        Evolver b = Hatch();
        Drag(b, a);
        Assert.Equal(b, Assert.Single(All<Evolver>()));
        Assert.Equal(1, Status().getHighestGen());
    }

    [Fact]
    public void NoMergeAcrossGenerations() {
        Evolver one = Grow(1);
        Evolver zero = Hatch();
        // A generation-0 being dropped on a generation-1 one leaves both, the dragged one
        // unchanged.
        Drag(zero, one);
        Assert.Equal(2, All<Evolver>().Length);
        Assert.Equal("gen 0 sprite 0", Sprite(zero));
    }

    [Fact]
    public void ABeingDraggedOutOfItsAreaGlidesBackAndGoesOn() {
        Evolver being = Hatch();
        // y -4.9 lies outside the range asserted below, x -2.25 to 2.25 and y -4.5 to 3; within 3
        // s the being is back inside and still earning.
        Run("drag " + At(being) + " 0 -4.9");
        Run("wait 3");
        Assert.InRange(being.transform.position.x, -2.25f, 2.25f);
        Assert.InRange(being.transform.position.y, -4.5f, 3f);
        double before = Status().GetCurrency();
        Run("wait 4.1");
        Assert.True(Status().GetCurrency() > before);
    }

    [Fact]
    public void ANewHighestGenerationIsUpgraded() {
        Evolver a = Hatch();
        Evolver b = Hatch();
        Drag(b, a);
        Assert.Single(All<Canvas>());
        Run("press Speed");
        Assert.Empty(All<Canvas>());
        // Speed on generation 1 gives stats {0, 1, 0}, sprite 3, a 2 s interval and "0.5/s" on the
        // panel.
        Assert.Equal(new float[] { 0, 1, 0 }, Enumerable.Range(0, 3).Select(i => Status().GetGenStat(1, i)));
        Assert.Equal("gen 1 sprite 3", Sprite(b));
        Assert.Equal(2, b.GetProduceIntervalTime());
        Assert.Equal("Gen #1", Text("GenNumber"));
        Assert.Equal("0.5/s", Text("speedValue"));
    }

    [Fact]
    public void ALaterMergeTakesItsGenerationsStatsAndSprite() {
        Grow(1);
        Evolver second = Grow(1);
        // The second merge to generation 1 opens no menu, since 1 is no longer a new highest, and
        // takes the Strength bought after the first: sprite 1 and power 2.
        Assert.Empty(All<Canvas>());
        Assert.Equal("gen 1 sprite 1", Sprite(second));
        Assert.Equal(2, second.GetProducePower());
    }

    [Fact]
    public void ABeingHatchedAfterAnUpgradeStartsAtGenerationZerosStats() {
        Grow(1);
        // Generation 1's upgrade leaves generation 0 at power 1.
        Assert.Equal(1, Hatch().GetProducePower());
    }

    [Fact]
    public void SpawnSpeedIsBoughtOnlyWithMoreThanItsCost() {
        Evolver being = Hatch();
        while(Status().GetCurrency() < 100) Run("click " + At(being));
        Run("press Spawn Speed");
        // With exactly 100 the press buys nothing; one more click gives more than 100, and the
        // next press pays 100, cuts the spawn time by 0.5 s and raises the cost to 200.
        Assert.Equal(100, Status().GetCurrency());
        Assert.Equal("8s > 7.5s", Text("Spawn Time"));
        Run("click " + At(being));
        double before = Status().GetCurrency();
        Run("press Spawn Speed");
        Assert.Equal(before - 100, Status().GetCurrency());
        Assert.Equal("7.5s > 7s", Text("Spawn Time"));
        Assert.Equal("200", Text("Spawn Cost"));
    }

    [Fact]
    public void HigherGenerationsOpenTheNextArea() {
        Transform camera = All<Camera>()[0].transform;
        Assert.False(Button("Next").interactable);
        Assert.False(Button("Previous").interactable);
        Evolver being = Grow(4);
        Run("wait 2");
        // Reaching generation 4 moves the camera to the second area at x 6, and the being with it.
        Assert.Equal(6, camera.position.x);
        Assert.InRange(being.transform.position.x, 3.75f, 8.25f);
        Assert.False(Button("Next").interactable);
        Run("press Upgrades");
        Run("wait 1");
        Assert.Equal(6, All<UpgradesUI>()[0].transform.position.x);
        Run("press Previous");
        Run("wait 2");
        Assert.Equal(0, camera.position.x);
        // Back in the first area, Next is on now that the second area is open, and Previous is
        // off.
        Assert.True(Button("Next").interactable);
        Assert.False(Button("Previous").interactable);
    }

    [Fact]
    public void GenInfoSlidesThePanelsInAndOut() {
        GenInfoUI genInfo = All<GenInfoUI>()[0];
        Run("press Gen Info");
        Run("wait 1");
        Assert.Equal(0, genInfo.transform.position.y);
        // Generation 0's panel texts before any upgrade.
        Assert.Equal(new[] { "Gen #0", "1", "0.25/s", "10% 1x" }, new[] { "GenNumber", "strengthValue", "speedValue", "luckValue" }.Select(Text));
        Run("press Gen Info");
        Run("wait 1");
        Assert.Equal(10, genInfo.transform.position.y);
    }

    [Fact]
    public void UpgradesSlidesTheMenuInAndOut() {
        UpgradesUI upgrades = All<UpgradesUI>()[0];
        Run("press Upgrades");
        Run("wait 1");
        Assert.Equal(0, upgrades.transform.position.y);
        Run("press Upgrades");
        Run("wait 1");
        Assert.Equal(-10, upgrades.transform.position.y);
    }

    [Fact]
    public void EscapeQuits() {
        Run("key Escape");
        // Host.quit is what Application.Quit sets and what ends Main's loop.
        Assert.True(Host.quit);
    }

    [Theory]
    [InlineData(2, 0, 0, 1)]
    [InlineData(0, 2, 0, 3)]
    [InlineData(0, 0, 2, 5)]
    [InlineData(1, 1, 0, 2)]
    [InlineData(0, 1, 1, 4)]
    [InlineData(1, 0, 1, 6)]
    [InlineData(1, 1, 1, 0)]
    public void TheSpriteFollowsTheLeadingStats(float strength, float speed, float luck, int index) {
        GameStatus status = Status();
        status.SetGenStat(1, 0, strength);
        status.SetGenStat(1, 1, speed);
        status.SetGenStat(1, 2, luck);
        Assert.Equal(index, status.getGenSpriteIndex(1));
    }
}
