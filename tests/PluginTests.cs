/*
 * Enables the plugin once, runs both mod-init steps, then checks what the plugin registers and
 * loads, the options tab it builds, and how its hooks change FunkinMenu on each update and
 * opponent hit. The static constructor does all setup. The option values are shared by every test,
 * so Dispose puts both back to false after each one. Moves and AssertModchart measure what a
 * single zero-length Update shifts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Menu.Remix.MixedUI;
using RWF;
using tic;
using Xunit;

// The hooks, events, Extras' guard and the options are static: the plugin is enabled once, as the
// host does, for all the tests, which stay in this one class.
public class PluginTests : IDisposable
{
    static readonly RainWorld game = new RainWorld();
    static int hookRuns;
    static readonly bool[] optionsAtFirst;

    static PluginTests()
    {
        // Added before the plugin's hook, so it runs only if the plugin's hook calls its orig;
        // hookRuns counts that.
        On.RainWorld.OnModsInit += (orig, self) => { hookRuns++; orig(self); };
        new Plugin().OnEnable();
        game.OnModsInit();
        game.PostModsInit();
        // Taken before any test can change them, so the options' defaults can be checked later.
        optionsAtFirst = new[] { ballsOptions.invulny.Value, ballsOptions.boringMode.Value };
    }

    /// <summary>
    /// xUnit disposes each test's instance after the test, so options switched on in one test don't
    /// reach the next.
    /// </summary>
    public void Dispose()
    {
        ballsOptions.invulny.Value = false;
        ballsOptions.boringMode.Value = false;
    }

    [Fact]
    public void ModInitRegistersTheOptionsOnceAndRunsEarlierHooks()
    {
        OptionInterface options = MachineConnector.registeredOIs["the.charts.ever"];
        Assert.IsType<ballsOptions>(options);
        int runs = hookRuns;
        // A second init must keep the same registered instance and still pass through to earlier
        // hooks, adding exactly one run.
        game.OnModsInit();
        Assert.Same(options, MachineConnector.registeredOIs["the.charts.ever"]);
        Assert.Equal(runs + 1, hookRuns);
    }

    [Fact]
    public void PostModsInitLoadsTheSixAtlasesOnce()
    {
        string[] paths = { "stages/scarycubeland", "ratings/bad", "ratings/good", "ratings/perfect", "ratings/shit", "ratings/sick" };
        Assert.Equal(paths.Select(p => "funkin/images/" + p), Futile.atlasManager.atlases.Keys);
        byte[][] loaded = Futile.atlasManager.atlases.Values.ToArray();
        game.PostModsInit();
        // Compared by reference: a second PostModsInit must leave the loaded byte arrays in place
        // rather than rereading them.
        Assert.Equal(loaded, Futile.atlasManager.atlases.Values.ToArray(), ReferenceEqualityComparer.Instance);
    }

    [Fact]
    public void OptionsTabHoldsBothCheckboxesWithTheirLabels()
    {
        OptionInterface options = MachineConnector.registeredOIs["the.charts.ever"];
        options.Initialize();
        UIelement[] items = options.Tabs[0].items.ToArray();
        // The expected order is checkbox, label, checkbox, label, and each label shares its
        // checkbox's y.
        Assert.Equal(4, items.Length);
        OpCheckBox invincible = Assert.IsType<OpCheckBox>(items[0]);
        OpCheckBox boring = Assert.IsType<OpCheckBox>(items[2]);
        Assert.Same(ballsOptions.invulny, invincible.cfg);
        Assert.Equal("NoDieBecauseYeah", invincible.cfg.key);
        Assert.Same(ballsOptions.boringMode, boring.cfg);
        Assert.Equal("NoModChart", boring.cfg.key);
        Assert.Equal(new[] { false, false }, optionsAtFirst);
        Assert.Equal(invincible.pos.y, Assert.IsType<OpLabel>(items[1]).pos.y);
        Assert.Equal(boring.pos.y, Assert.IsType<OpLabel>(items[3]).pos.y);
    }

    [Fact]
    public void InvincibilityKeepsHealthAtOneHundredth()
    {
        FunkinMenu menu = new FunkinMenu("Tutorial", 160f);
        menu.health = 0f;
        // A zero step leaves songPosition where it is, so only the hooks' effect on health is
        // seen.
        menu.Update(0f);
        Assert.Equal(0f, menu.health);
        ballsOptions.invulny.Value = true;
        menu.Update(0f);
        Assert.Equal(0.01f, menu.health);
    }

    // How far one frame at songPosition moves the eight lanes' x, then their y, then dad's y.
    static double[] Moves(string song, float songPosition)
    {
        FunkinMenu menu = new FunkinMenu(song, 160f);
        // Seventeen values: indices 0 to 7 are the lanes' x (opponent first), 8 to 15 their y, 16
        // dad's y.
        Func<float[]> places = () => menu.opponentStrums.Concat(menu.playerStrums).Select(s => s.pos.x)
            .Concat(menu.opponentStrums.Concat(menu.playerStrums).Select(s => s.pos.y)).Append(menu.dad.pos.y).ToArray();
        float[] before = places();
        Conductor.songPosition = songPosition;
        menu.Update(0f);
        return places().Zip(before, (after, was) => (double)(after - was)).ToArray();
    }

    // Nothing moves in the count-in or in boring mode; at 700 ms the moves are the expected ones.
    static void AssertModchart(string song, Func<int, double> expected)
    {
        Assert.All(Moves(song, -100f), move => Assert.Equal(0, move));
        // Index i of the expected list is the move of value i, matched to within 1e-3.
        Assert.Equal(Enumerable.Range(0, 17).Select(expected), Moves(song, 700f), (a, b) => Math.Abs(a - b) < 1e-3);
        ballsOptions.boringMode.Value = true;
        Assert.All(Moves(song, 700f), move => Assert.Equal(0, move));
    }

    [Fact]
    public void PanphobiaSwaysTheLanes()
    {
        // At 160 bpm the phase is 700 / 350 = 2.
        AssertModchart("Panphobia", i => i < 8 ? 5 * Math.Sin(2 + 2 * i) : 0);
    }

    [Fact]
    public void QuaternionSwaysTheLanesAndBobsDad()
    {
        // The slower phase is 2 / 4 = 0.5.
        AssertModchart("Quaternion", i =>
            i < 4 ? 10 * Math.Sin(0.5 - 0.6 + 0.2 * i) : i < 8 ? -10 * Math.Sin(0.5 + 0.2 * (i - 4)) : i == 16 ? 10 * Math.Sin(0.5) : 0);
    }

    [Fact]
    public void ThearchyBSideMovesTheLanesOnEllipsesAndShakesThePage()
    {
        AssertModchart("Thearchy BSide", i =>
            i < 4 ? 3 * Math.Sin(2 + 2 * i) : i < 8 ? -3 * Math.Sin(2 + 2 * i)
            : i < 12 ? 2 * Math.Cos(2 + 2 * (i - 8)) : i < 16 ? -2 * Math.Cos(2 + 2 * (i - 8)) : 0);
        // AssertModchart leaves boring mode on, so it is switched off before the shake is checked.
        ballsOptions.boringMode.Value = false;
        FunkinMenu menu = new FunkinMenu("Thearchy BSide", 160f);
        for (int frame = 0; frame < 50; frame++)
        {
            menu.Update(0f);
            // Fifty frames must all keep the page within -5 to 4 across and -3 to 2 down.
            Assert.InRange(menu.pages[1].Container.x, -5, 4);
            Assert.InRange(menu.pages[1].Container.y, -3, 2);
        }
    }

    [Fact]
    public void OpponentHitsDrainHealthAboveOneTenth()
    {
        FunkinMenu panphobia = new FunkinMenu("Panphobia", 160f);
        panphobia.EnemyHit(new Note());
        // One hit takes 0.023 off, so 1 becomes 0.977; at 0.1 a hit changes nothing.
        Assert.Equal(1f - 0.023f, panphobia.health);
        panphobia.health = 0.1f;
        panphobia.EnemyHit(new Note());
        Assert.Equal(0.1f, panphobia.health);

        FunkinMenu thearchy = new FunkinMenu("Thearchy BSide", 160f);
        thearchy.EnemyHit(new Note());
        // Here a hit divides health by 1.3 (1 becomes about 0.769) and adds 0.02 and 0.005 to the
        // zooms.
        Assert.Equal(1f / 1.3f, thearchy.health);
        Assert.Equal((1.02f, 1.005f), (thearchy.gameZoom, thearchy.hudZoom));
        thearchy.health = 0.1f;
        thearchy.EnemyHit(new Note());
        Assert.Equal(0.1f, thearchy.health);

        FunkinMenu other = new FunkinMenu("Quaternion", 160f);
        other.EnemyHit(new Note());
        // A song with no drain keeps health and both zooms at 1.
        Assert.Equal((1f, 1f, 1f), (other.health, other.gameZoom, other.hudZoom));
    }
}
