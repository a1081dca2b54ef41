// Small working replacement for SLMA, the TABS modding library, which cannot be had here: written
// from DeflectGods' calls. SDic is the game's content by category and name; UPool keeps the mod's
// copies in an inactive holder, where their components do not run.
using System;
using System.Collections.Generic;
using System.Reflection;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the content index once: the first GetInstance call scans every GameObject, Material and
/// Faction that Resources finds and files each GameObject under every category its components
/// match, keeping the first object of a name, and later calls return the cached instance without
/// rescanning. CreateUnit makes a blueprint, copies another's fields through s.DeepCopyOf and
/// appends it to the faction. UPool.AddObject clones an object, optionally under an inactive
/// holder, and renames its entity.
/// </summary>
public class SLMALoader
{
    static SLMALoader instance;
    public static Dictionary<string, Dictionary<string, object>> SDic;

    public static SLMALoader GetInstance()
    {
        if (instance != null) return instance;
        SDic = new Dictionary<string, Dictionary<string, object>>();
        foreach (string category in new[] { "weapons", "clothes", "moves", "bases", "effects", "explosions", "materials", "factions" })
            SDic[category] = new Dictionary<string, object>();
        foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            if (go.GetComponent<WeaponItem>()) SDic["weapons"].TryAdd(go.name, go);
            if (go.GetComponent<PropItem>()) SDic["clothes"].TryAdd(go.name, go);
            if (go.GetComponent<SpecialAbility>()) SDic["moves"].TryAdd(go.name, go);
            if (go.GetComponent<Unit>()) SDic["bases"].TryAdd(go.name, go);
            if (go.GetComponent<UnitEffectBase>()) SDic["effects"].TryAdd(go.name, go);
            if (go.GetComponent<Explosion>()) SDic["explosions"].TryAdd(go.name, go);
        }
        foreach (Material material in Resources.FindObjectsOfTypeAll<Material>())
            SDic["materials"].TryAdd(material.name, material);
        foreach (Faction faction in Resources.FindObjectsOfTypeAll<Faction>())
            SDic["factions"].TryAdd(faction.Entity.Name, faction);
        return instance = new SLMALoader();
    }
}

namespace SLMA
{
    public static class SLMATool
    {
        public static UnitBlueprint CreateUnit(string name, UnitBlueprint unitToCopy, Faction faction, Sprite icon)
        {
            var unit = new UnitBlueprint { name = name };
            if (unitToCopy != null) s.DeepCopyOf(unit, unitToCopy);
            unit.Entity = new DatabaseEntity { Name = name, Icon = icon };
            faction.Units = [.. faction.Units, unit];
            return unit;
        }

        public static void UnitCost(UnitBlueprint unit, int cost) => unit.cost = cost;
    }

    public class UPool
    {
        public static readonly UPool MyPool = new UPool();
        readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
        GameObject holder;

        public GameObject AddObject(string name, GameObject original, bool keepInPool, HideFlags flags, Sprite icon, int id, bool setEntity = true)
        {
            if (holder == null)
            {
                holder = new GameObject("SLMA Pool") { hideFlags = HideFlags.DontSave };
                holder.SetActive(false);
            }
            GameObject copy = Object.Instantiate(original);
            copy.name = name;
            copy.hideFlags = flags;
            if (keepInPool) copy.transform.SetParent(holder.transform, false);
            if (setEntity)
            {
                DatabaseEntity entity = copy.GetComponent<Unit>() ? copy.GetComponent<Unit>().Entity : copy.GetComponent<CharacterItem>()?.Entity;
                if (entity != null) { entity.Name = name; entity.Icon = icon; entity.Id = id; }
            }
            return objects[name] = copy;
        }

        public GameObject GetObject(string name) => objects.GetValueOrDefault(name);
    }

    public static class s
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static void SetField(object obj, string name, object value)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
                if (t.GetField(name, Fields) is FieldInfo field) { field.SetValue(obj, value); return; }
        }

        // Every field of src, down to the engine's own base classes, into dest.
        public static void DeepCopyOf(object dest, object src)
        {
            for (Type t = src.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(Fields))
                    field.SetValue(dest, field.GetValue(src));
        }
    }
}
