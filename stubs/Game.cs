// Stand-in for the game: its mod-init steps with their hooks, Futile's atlas manager and the
// Remix options menu, holding what the menu would show but drawing nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public class RainWorld : MonoBehaviour
{
    public void OnModsInit() => On.RainWorld.RunOnModsInit(this);

    public void PostModsInit() => On.RainWorld.RunPostModsInit(this);
}

namespace On
{
    // The hook added last runs first, its orig runs the one added before it, and the last orig
    // runs the game's own step, which does nothing here.
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public delegate void orig_PostModsInit(global::RainWorld self);
        public delegate void hook_PostModsInit(orig_PostModsInit orig, global::RainWorld self);

        public static event hook_OnModsInit OnModsInit;
        public static event hook_PostModsInit PostModsInit;

        internal static void RunOnModsInit(global::RainWorld game)
        {
            orig_OnModsInit step = self => { };
            foreach (hook_OnModsInit hook in OnModsInit?.GetInvocationList() ?? new Delegate[0])
            {
                orig_OnModsInit inner = step;
                step = self => hook(inner, self);
            }
            step(game);
        }

        internal static void RunPostModsInit(global::RainWorld game)
        {
            orig_PostModsInit step = self => { };
            foreach (hook_PostModsInit hook in PostModsInit?.GetInvocationList() ?? new Delegate[0])
            {
                orig_PostModsInit inner = step;
                step = self => hook(inner, self);
            }
            step(game);
        }
    }
}

public class Futile
{
    public static FAtlasManager atlasManager = new FAtlasManager();
}

public class FAtlasManager
{
    // Each loaded atlas's image, by the path it was loaded under.
    public readonly Dictionary<string, byte[]> atlases = new Dictionary<string, byte[]>();

    // Reads <atlasPath>.png from the folder of the plugin that asks for it.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadAtlas(string atlasPath)
    {
        string folder = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
        atlases[atlasPath] = File.ReadAllBytes(Path.Combine(folder, atlasPath + ".png"));
    }
}

// A page of a menu: only its container's place.
namespace Menu
{
    public class Page
    {
        public FContainer Container = new FContainer();
    }
}

public class FContainer
{
    public float x;
    public float y;
}

public static class MachineConnector
{
    // Each mod's options, by mod id, for the options menu to open.
    public static readonly Dictionary<string, OptionInterface> registeredOIs = new Dictionary<string, OptionInterface>();

    public static void SetRegisteredOI(string modID, OptionInterface oi)
    {
        registeredOIs[modID] = oi;
    }
}

public abstract class OptionInterface
{
    public readonly ConfigHolder config = new ConfigHolder();
    public Menu.Remix.MixedUI.OpTab[] Tabs;

    public virtual void Initialize()
    {
    }

    // There is one language here, so a text is its own translation.
    public static string Translate(string text) => text;
}

public class ConfigHolder
{
    public Configurable<T> Bind<T>(string key, T defaultValue) => new Configurable<T>(key, defaultValue);
}

public class Configurable<T>
{
    public readonly string key;
    public T Value;

    public Configurable(string key, T defaultValue)
    {
        this.key = key;
        Value = defaultValue;
    }
}

namespace Menu.Remix.MixedUI
{
    public abstract class UIelement
    {
        public Vector2 pos;

        protected UIelement(Vector2 pos)
        {
            this.pos = pos;
        }
    }

    // How an element reacts to the mouse; nothing is drawn here, so it holds nothing.
    public class BumpBehaviour
    {
    }

    public class OpTab
    {
        public readonly string name;
        public readonly List<UIelement> items = new List<UIelement>();

        public OpTab(OptionInterface owner, string name)
        {
            this.name = name;
        }

        public void AddItems(params UIelement[] items)
        {
            this.items.AddRange(items);
        }
    }

    public class OpCheckBox : UIelement
    {
        public readonly Configurable<bool> cfg;
        public Color colorEdge;
        public BumpBehaviour bumpBehav = new BumpBehaviour();

        public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(pos)
        {
            cfg = config;
        }
    }

    public class OpLabel : UIelement
    {
        public readonly string text;
        public BumpBehaviour bumpBehav;
        public Color color;

        public OpLabel(float x, float y, string text) : base(new Vector2(x, y))
        {
            this.text = text;
        }
    }
}
