using System;
using UnityEngine;

/// <summary>
/// Wraps the game's mod-init hook so a resource loader runs at most once, however often the hook
/// fires.
/// </summary>
internal static class Extras
{
    private static bool _initialized = false;

    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        return (orig, self) =>
        {
            // This gets invoked when the game is starting up the first time
            orig(self);
            
            // The method should only get invoked once in this plugins lifetime
            // This serves as a safeguard in case other mods rely on the same init-hook
            try
            {
                if (!_initialized)
                {
                    _initialized = true;
                    loadResources(self);
                }
            }
            catch (Exception e)
            {
                // Failures are logged rather than rethrown so the rest of the init chain still
                // runs.
                Debug.LogException(e);
            }
        };
    }
} 
