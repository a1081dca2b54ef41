/*
 * Boots the plug-in and the game once for the whole test run, and gives tests helpers that reach
 * the pool, the loader's dictionary and unit blueprints. The static constructor runs on first use
 * of any member, and every test class triggers it through using static Game; the boot's console
 * output is kept in Log. Test parallelization is turned off for the assembly because Capture swaps
 * the process-wide Console.Out and all tests share the one booted game.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using Landfall.TABS;
using SLMA;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeflectGods.Tests
{
    // The host's part, once per run as in the game: BepInEx loads the plug-in before the game has
    // its ServiceLocator, frames run, then the game starts and frames run until the loader is done.
    static class Game
    {
        public static bool LoadedBeforeGame { get; private set; }
        public static readonly string Log;

        static Game()
        {
            Log = Capture(() =>
            {
                Assembly plugin = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "DeflectGods.dll"));
                // The loader is the first type in the assembly that carries BepInPlugin. It is
                // added as a component on a new GameObject named after it.
                Type loader = plugin.GetTypes().First(type => type.IsDefined(typeof(BepInPlugin)));
                new GameObject(loader.Name).AddComponent(loader);
                for (int frame = 0; frame < 3; frame++) PlayerLoop.RunFrame();
                // This is read after three frames but before TABSGame.Boot, so it records whether
                // any blueprint existed before the game started.
                LoadedBeforeGame = Resources.FindObjectsOfTypeAll<UnitBlueprint>().Any();
                TABSGame.Boot();
                // Frames run until RunFrame returns zero or less, with a cap of 100 so the run
                // cannot loop forever.
                for (int frame = 0; frame < 100 && PlayerLoop.RunFrame() > 0; frame++) { }
            });
        }

        public static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // The finally restores the previous writer even when the action throws, such as when
            // an Assert inside Capture fails.
            try { action(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        public static GameObject Pool(string name) => UPool.MyPool.GetObject(name);
        /// <summary>
        /// Instantiate returns a copy, so tests can change it without touching the pooled object
        /// that Pool returns.
        /// </summary>
        public static GameObject Spawn(string name) => UnityEngine.Object.Instantiate(Pool(name));
        public static GameObject Original(string category, string name) => (GameObject)SLMALoader.SDic[category][name];
        /// <summary>
        /// Single throws unless exactly one blueprint has that name.
        /// </summary>
        public static UnitBlueprint Blueprint(string name) => Resources.FindObjectsOfTypeAll<UnitBlueprint>().Single(unit => unit.Entity.Name == name);
    }
}
