using System;
using Rennelor;
using Rennelor.Console;
using UnityEngine;

/// <summary>
/// The development switches. They count only while the "CheatsEnabled" setting is on.
/// </summary>
public class Cheats : MonoBehaviourSingleton<Cheats>
{
    public bool DisableLCD;
    public bool BurkeAndBestDev;
    public bool ShowCrewIds;
    public bool LoadLocalWherePossible;

    public static bool Enabled
    {
        get { return Config.CheatsEnabled; }
    }

    /// <summary>
    /// One console command per switch: "name on" or "name off" sets it, the name alone flips it.
    /// </summary>
    public static RegistryEntry[] ConsoleCommands()
    {
        return new[]
        {
            Switch("disable_lcd", c => c.DisableLCD, (c, on) => c.DisableLCD = on),
            Switch("burke_and_best_dev", c => c.BurkeAndBestDev, (c, on) => c.BurkeAndBestDev = on),
            Switch("show_crew_ids", c => c.ShowCrewIds, (c, on) => c.ShowCrewIds = on),
            Switch("load_local_where_possible", c => c.LoadLocalWherePossible, (c, on) => c.LoadLocalWherePossible = on),
        };
    }

    private static RegistryEntry Switch(string name, Func<Cheats, bool> get, Action<Cheats, bool> set)
    {
        return new RegistryEntry(name, args =>
        {
            bool on = args.Length > 1 ? string.Equals(args[1], "on", StringComparison.OrdinalIgnoreCase) : !get(Instance);
            set(Instance, on);
            Debug.Log("CONSOLE - " + name + (on ? " on" : " off"));
        });
    }
}
