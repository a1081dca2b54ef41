// The host's part: the game starts, BepInEx loads the plug-in from DeflectGods.dll, and Unity
// runs frames until the loader has finished. Then each faction's new units are listed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using Landfall.TABS;
using UnityEngine;

TABSGame.Boot();
Assembly plugin = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "DeflectGods.dll"));
Type loader = plugin.GetTypes().First(type => type.IsDefined(typeof(BepInPlugin)));
new GameObject(loader.Name).AddComponent(loader);
for (int frame = 0; frame < 100 && PlayerLoop.RunFrame() > 0; frame++) { }

foreach (Faction faction in Resources.FindObjectsOfTypeAll<Faction>())
    foreach (UnitBlueprint unit in faction.Units)
        Console.WriteLine($"{faction.Entity.Name}: {unit.Entity.Name}, cost {unit.cost}, health {unit.health}, base {unit.UnitBase.name}, " +
            $"weapons {unit.LeftWeapon?.name ?? "none"} / {unit.RightWeapon?.name ?? "none"}, " +
            $"{unit.m_props.Length} props, {unit.objectsToSpawnAsChildren.Length} moves");
