// Does the host's part: loads the plugin as BepInEx does, runs the game's mod init, opens the
// plugin's options and plays a song on RWF's song screen.
// Usage: dotnet run --project example -- [song] [config key ...]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using Menu.Remix.MixedUI;
using RWF;
using UnityEngine;

static string Place(Vector2 pos) => $"({pos.x:0.##}, {pos.y:0.##})";

// 1. BepInEx finds the plugin class by its attribute, creates it and enables it.
Assembly tic = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "tic.dll"));
Type pluginType = tic.GetTypes().First(t => t.GetCustomAttribute<BepInPlugin>() != null);
BepInPlugin info = pluginType.GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"plugin: {info.Name} {info.Version} ({info.GUID})");
foreach (BepInDependency dependency in pluginType.GetCustomAttributes<BepInDependency>())
    Console.WriteLine($"depends on: {dependency.DependencyGUID}");
object plugin = Activator.CreateInstance(pluginType);
pluginType.GetMethod("OnEnable").Invoke(plugin, null);

// 2. The game's mod init.
RainWorld game = new RainWorld();
game.OnModsInit();
game.PostModsInit();
Console.WriteLine("atlases: " + string.Join(", ", Futile.atlasManager.atlases.Keys));

// 3. The options menu opens the plugin's options; the keys named on the command line are switched on.
OptionInterface options = MachineConnector.registeredOIs[info.GUID];
options.Initialize();
Console.WriteLine($"options tab: {options.Tabs[0].name}");
foreach (UIelement item in options.Tabs[0].items)
{
    if (item is OpCheckBox box)
    {
        if (args.Contains(box.cfg.key)) box.cfg.Value = true;
        Console.WriteLine($"  checkbox {box.cfg.key}: {(box.cfg.Value ? "on" : "off")} at {Place(box.pos)}");
    }
    else if (item is OpLabel label)
        Console.WriteLine($"  label \"{label.text}\" at {Place(label.pos)}");
}

// 4. A song at 160 bpm, 60 frames a second, from a one-second count-in to four seconds in; the
// opponent hits a note every half second, and a run of misses drops health to 0 near the end.
string song = args.Length > 0 ? args[0] : "Panphobia";
FunkinMenu menu = new FunkinMenu(song, 160f);
Conductor.songPosition = -1000f;
float nextHit = 0f;
bool missed = false;
while (Conductor.songPosition < 4000f)
{
    menu.Update(1000f / 60f);
    if (Conductor.songPosition >= nextHit)
    {
        menu.EnemyHit(new Note());
        nextHit += 500f;
    }
    if (!missed && Conductor.songPosition >= 3500f)
    {
        missed = true;
        menu.health = 0f;
    }
}
Console.WriteLine($"song: {menu.SONG.Name}, {Conductor.songPosition:0} ms in");
Console.WriteLine($"health: {menu.health:0.####}");
Console.WriteLine($"camera zoom: {menu.gameZoom:0.###}, hud {menu.hudZoom:0.###}");
Console.WriteLine("opponent lanes: " + string.Join(" ", menu.opponentStrums.Select(s => Place(s.pos))));
Console.WriteLine("player lanes: " + string.Join(" ", menu.playerStrums.Select(s => Place(s.pos))));
Console.WriteLine($"dad: {Place(menu.dad.pos)}");
Console.WriteLine($"page container: ({menu.pages[1].Container.x}, {menu.pages[1].Container.y})");
