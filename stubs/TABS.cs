// Stand-in for Totally Accurate Battle Simulator (the game's Assembly-CSharp), which cannot be had
// here. Plain: the classes and members that DeflectGods reads or sets, the services it asks for,
// and TABSGame.Boot, which plays the game starting up with the content the mod names.
using System;
using System.Collections.Generic;
using Landfall.Modding;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game's component and data types here are plain fields with defaults and a few small methods.
/// TABSGame.Boot must run before anything looks up content: it parks every weapon, move, unit base,
/// prop and effect under one inactive Content object, so PlayerLoop.RunFrame gives none of their
/// scripts Start or Update. Add puts a new object under Content when no parent is given. Weapon and
/// Move add the component sets (WeaponItem, SpecialAbility) that SLMALoader sorts by. Model adds a
/// child mesh whose renderer and TeamColor use the first two of the named materials. Boot then
/// creates two Factions, which stay findable only because every UnityEngine.Object registers itself
/// when constructed. It also creates a ServiceLocator holding a SaveLoaderService and a
/// SoundPlayer, which GetService finds by type.
/// </summary>
public class MeleeWeapon : MonoBehaviour
{
    public float maxRange = 1.5f, curveForce = 10f, attackSpeedM = 1f, internalCooldown = 0.5f, requiredPowerToParry = 100f;
    public string SoundRef = "Effects/Sword";
    public bool canDealDamageOutSideOfSwing, isSwinging;
}

public class RangeWeapon : MonoBehaviour
{
    public enum SpawnRotation { Up }
}

public class Holdable : MonoBehaviour { public bool ignoreDissarm; }

public class CollisionWeapon : MonoBehaviour
{
    public float damage = 100f, teamDamage = 1f, onImpactForce = 100f, impactMultiplier = 1f, screenShakeMultiplier = 1f;
    public bool ignoreTeamMates = true, hitFasterAfterDealDamage;
}

public class HandLeft : MonoBehaviour { }
public class HandRight : MonoBehaviour { }
public class HandLeftAlternative : MonoBehaviour { }
public class HandRightAlternative : MonoBehaviour { }
public class ForcePoint : MonoBehaviour { }
public class PlaySoundEffect : MonoBehaviour { }
public class RemoveAfterSeconds : MonoBehaviour { public float seconds = 1f; public bool shrink; }

public abstract class AttackEffect : MonoBehaviour
{
    public abstract void DoEffect(Rigidbody target, Vector3 targetDir);
}

public class HitData { }

public abstract class ProjectileSurfaceEffect : MonoBehaviour
{
    public abstract bool DoEffect(HitData hit, GameObject projectile);
}

public class TeamHolder : MonoBehaviour
{
    public Team team;
    public void SwitchTeam() => team = team == Team.Red ? Team.Blue : Team.Red;
}

public class MoveTransform : MonoBehaviour { public Vector3 velocity; }
public class ProjectileHit : MonoBehaviour { public float damage = 100f; public bool canHitOrgUnit; }
public class RaycastTrail : MonoBehaviour { public int ignoredFrames; }

public class ServiceLocator : MonoBehaviour
{
    public readonly List<object> services = new List<object>();
    public static T GetService<T>() where T : class
    {
        ServiceLocator locator = FindObjectOfType<ServiceLocator>();
        return locator == null ? null : locator.services.Find(s => s is T) as T;
    }
}

public class SoundEffectVariations
{
    public enum MaterialType { Default }
}

// Plays nothing: says in the log what would be heard, and where.
public class SoundPlayer
{
    public void PlaySoundEffect(string soundRef, float volume, Vector3 position, SoundEffectVariations.MaterialType material, Transform parent, float pitch) =>
        Debug.Log($"Sound {soundRef} at {position}");
}

public class UnitEffectBase : MonoBehaviour { }
public class DamageOverTimeEffect : UnitEffectBase
{
    public float effectTime = 1f, effectDuration = 3f, damagePerStack = 20f, damageMultiplier = 1f;
}
public class MeleeWeaponAddEffect : MonoBehaviour { public UnitEffectBase EffectPrefab; }
public class AddObjectEffect : MonoBehaviour { public UnitEffectBase EffectPrefab; }

[Serializable]
public class SpellAnimation
{
    public enum AnimationRig { Left }
    public AnimationCurve rangeMultiplierCurve, rigAnimationCurve;
    public AnimationRig animationRig;
    public bool setDirectionContinious;
    public RangeWeapon.SpawnRotation animationDirection;
    public float animationDelay, rigAnimationForce;
}
public class WeaponForceAnimation : MonoBehaviour { public SpellAnimation[] animations; }

public class MeleeWeaponSpawn : MonoBehaviour
{
    public enum Pos { loc }
    public GameObject objectToSpawn;
    public Pos pos;
}

public class BlockMove : MonoBehaviour
{
    public bool reflect, useWeaponPos = true, useLineEffect = true, useSliceEffect = true, blockFriendlyProjectiles;
    public float blockPower = 10f, blockAngle = 0.5f, timeBetweenMeleeBlocks = 0.5f;
    public int projectilesPerBlock = 1;
    public GameObject sliceEffect;
}
public class Counter : MonoBehaviour { public float cooldown = 5f; }
public class Explosion : MonoBehaviour { public float radius = 3f; }

[Serializable]
public class EventCondition
{
    public bool alwaysResetCounter, startOnCD = true;
    public float value = 1f, extraRandomCooldown = 1f, cooldownRange = 10f, counter;
}
[Serializable]
public class ConditionalEventInstance
{
    public EventCondition[] conditions;
    public UnityEvent eventToTrigger = new UnityEvent();
}
public class ConditionalEvent : MonoBehaviour
{
    public bool controllableByPlayer, ignoreDead = true;
    public ConditionalEventInstance[] events;
}

public class DodgeMove : MonoBehaviour { }
public class Parry : MonoBehaviour { public float force = 10f, parryPower = 10f; }
public class Riposte : MonoBehaviour { public float secondsTilAttack = 0.5f; }
public class SurfaceBlock : MonoBehaviour { }
public class UnitDontWalkFor : MonoBehaviour { }
public class FreezeBody : MonoBehaviour { }
public class DelayEvent : MonoBehaviour { public float delay = 0.5f; }
public class RigidbodyHolder : MonoBehaviour { public bool randomizeRigidbodySizes = true; }
public class EyeSpawner : MonoBehaviour { public GameObject eyeObject; public bool randomizeEyes = true; }
public class FootSupport : MonoBehaviour { public float extraSupportTime = 0.2f, extraNoSupportTime = 0.2f; public UnityEngine.Object slippery; }
public class TeamColor : MonoBehaviour { public Material redMaterial, blueMaterial; public int materialID; }
public class ParticleTeamColor : MonoBehaviour
{
    public Material redMat, blueMat;
    public Color redColor = new Color(1, 0, 0), blueColor = new Color(0, 0, 1);
}

namespace Landfall.TABS
{
    public enum Team { Red, Blue }

    [Serializable]
    public class DatabaseEntity
    {
        public string Name;
        public Sprite Icon;
        public int Id;
    }

    [Serializable]
    public class UnitData { public bool takeFallDamage = true; }

    public class Unit : MonoBehaviour
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public UnitData data = new UnitData();
        public bool neverStopRunning;
        public float targetingPriorityMultiplier = 1f;
    }

    public class CharacterItem : MonoBehaviour { public DatabaseEntity Entity = new DatabaseEntity(); }
    public class WeaponItem : CharacterItem { }
    public class PropItem : CharacterItem { }

    [Serializable]
    public class PropItemData
    {
        public int[] m_colors;
        public bool[] m_isTeamColor;
    }

    public class UnitBlueprint : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public int cost;
        public float health = 100f, minSizeRandom = 0.9f, maxSizeRandom = 1.1f, sizeMultiplier = 1f, massMultiplier = 1f, stepMultiplier = 1f,
            balanceMultiplier = 1f, animationMultiplier = 1f, neckLimitMultiplier = 1f, balanceForceMultiplier = 1f, movementSpeedMuiltiplier = 1f;
        public bool holdinigWithTwoHands;
        public GameObject UnitBase, LeftWeapon, RightWeapon;
        public GameObject[] m_props = new GameObject[0], objectsToSpawnAsChildren = new GameObject[0];
        public PropItemData[] m_propData = new PropItemData[0];
        public List<AI.Components.IMovementComponent> MovementComponents = new List<AI.Components.IMovementComponent>();
        string vocalRef, deathRef, footRef;
        float voicePitch = 1f;

        public void Validate() { }
    }

    public class Faction : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public UnitBlueprint[] Units = new UnitBlueprint[0];
    }

    // The game's content database; the mod only hands it on.
    public class LandfallContentDatabase { }

    // Plays the game starting up: its content (under an inactive holder, as prefabs are not in
    // the scene), its factions, and the ServiceLocator with its services.
    public static class TABSGame
    {
        static Transform content;
        static Material[] materials;

        public static void Boot()
        {
            content = new GameObject("Content").transform;
            content.gameObject.SetActive(false);
            materials = Array.ConvertAll(new[] { "M_Crusader_Knight_Metal3", "CompleteBlack", "Axemetal", "ExpotionSwirl", "fire3", "EyeBlack",
                "Glow_Neon_Chill", "M_Viking_Stone002", "M_viking_ice_Transparent", "Slice_Neon", "M_Crusader_Metal001", "Slice" },
                name => new Material(Shader.Find("Standard")) { name = name });

            GameObject tower = Weapon("Shield_Tower");
            Model(tower, "Shield_Tower_LOD0");
            GameObject ballistic = Weapon("Ballistic Shield", typeof(BlockMove));
            Model(ballistic, "Ballistic_Shield_LOD0");
            foreach (Type hand in new[] { typeof(HandLeft), typeof(HandRight), typeof(HandLeftAlternative), typeof(HandRightAlternative) })
                Add(hand.Name, ballistic, hand);
            Add("Front", ballistic, typeof(BoxCollider));
            Add("Back", ballistic, typeof(BoxCollider));
            GameObject flaming = Weapon("FlamingSword", typeof(MeleeWeaponAddEffect), typeof(AddObjectEffect));
            Model(flaming, "CP_Crusader_King_Sword");
            Add("ForcePoint", flaming, typeof(ForcePoint));
            Particles(flaming);
            Weapon("shogunSword", typeof(WeaponForceAnimation)).GetComponent<WeaponForceAnimation>().animations = new[]
            {
                new SpellAnimation { rangeMultiplierCurve = Curve(), rigAnimationCurve = Curve(), rigAnimationForce = 100f }
            };
            Model(Add("Scaler", Weapon("Katana")), "CP_Asia_Katana001");

            Particles(Move("SwordArtParry_Piratequeen", typeof(DodgeMove), typeof(Parry), typeof(Riposte)));
            Add("Wings", Move("CrowWingsBig"), typeof(SkinnedMeshRenderer), typeof(TeamColor));
            GameObject fear = Move("Move_Fear_Giant", typeof(ConditionalEvent), typeof(AddObjectEffect));
            fear.GetComponent<ConditionalEvent>().events = new[]
            {
                new ConditionalEventInstance { conditions = new[] { new EventCondition(), new EventCondition { value = 0.2f, cooldownRange = 20f } } }
            };
            Add("Explosion", fear, typeof(Explosion));
            Particles(fear);
            GameObject slice = Add("E_BlockSlice", null);
            Model(slice, "Slice");
            Move("Block_Samuraigiant", typeof(Counter), typeof(BlockMove)).GetComponent<BlockMove>().sliceEffect = slice;
            Add("Collider", Move("BlockShogun", typeof(Counter), typeof(BlockMove)), typeof(BoxCollider));
            foreach (string name in new[] { "Small_Hover", "Taekwondo_Damage_L", "Taekwondo_Damage_R", "SkeletonGiant_Damage_L", "SkeletonGiant_Damage_R" })
                Move(name);

            GameObject eye = Add("Eye", null, typeof(MeshRenderer));
            Add("Pupil", eye, typeof(MeshRenderer));
            GameObject humanoid = Add("Humanoid", null, typeof(Unit), typeof(RigidbodyHolder), typeof(EyeSpawner), typeof(ParticleTeamColor));
            humanoid.GetComponent<EyeSpawner>().eyeObject = eye;
            Model(Add("Torso", humanoid, typeof(BoxCollider)), "Body");
            Add("Head", humanoid, typeof(BoxCollider));
            Add("Foot_L", humanoid, typeof(BoxCollider), typeof(FootSupport));
            Add("Foot_R", humanoid, typeof(BoxCollider), typeof(FootSupport));
            Particles(humanoid);

            foreach (string name in new[] { "Ancient_ChestArmor001", "Crusader_Priest_Shoulder", "evil_Firebat_shoes_001", "legacy_thor_pants001",
                "legacy_flagbearer_pants001", "Medieval_ElbowArmor002_L", "GladiatorSleeve001", "good_gauntlet_glove001", "good_smitepriest_wrists001",
                "legacy_superboxer_armwraps001", "Ancient_Dagger001", "Spidermage_coat001", "evil_firewhip_helmet001", "Crusader_Knight_Helmet",
                "Viking_Helmet010", "Medieval_CalfArmor002", "Medieval_ThighArmor002", "Renaissance_Leggings001", "Crusader_Knight_Boots",
                "MongolianArmor001", "WetSuit001", "wilnyl_Gloves001", "Renaissance_HandGuard", "Medieval_ElbowArmor_Both", "Crusader_Knight_Cape" })
                Add(name, null, typeof(PropItem));
            Model(Add("Misc_Mask001", null, typeof(PropItem)), "Mask");
            Model(Add("Ancient_ShoulderPad001", null, typeof(PropItem)), "ShoulderPad");

            Add("14_E_DarkKingFire", null, typeof(PlaySoundEffect), typeof(DamageOverTimeEffect));
            GameObject shogunSlash = Add("E_Shogun_Slash", null, typeof(PlaySoundEffect), typeof(UnitDontWalkFor), typeof(FreezeBody),
                typeof(DelayEvent), typeof(RemoveAfterSeconds), typeof(DamageOverTimeEffect));
            Model(shogunSlash, "Slash");
            Particles(shogunSlash);
            Add("E_ExplosionSamuraiGiant", null, typeof(Explosion));

            new Faction { name = "Secret", Entity = { Name = "Secret" } };
            new Faction { name = "FantasyEvil", Entity = { Name = "FantasyEvil" } };

            ServiceLocator locator = new GameObject("ServiceLocator").AddComponent<ServiceLocator>();
            locator.services.Add(new SaveLoaderService());
            locator.services.Add(new SoundPlayer());
        }

        static GameObject Add(string name, GameObject parent, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent == null ? content : parent.transform, false);
            return go.AddAll(components);
        }

        static GameObject Weapon(string name, params Type[] more) =>
            Add(name, null, typeof(WeaponItem), typeof(MeleeWeapon), typeof(Rigidbody), typeof(Holdable), typeof(CollisionWeapon)).AddAll(more);

        static GameObject Move(string name, params Type[] more) => Add(name, null, typeof(SpecialAbility)).AddAll(more);

        static GameObject AddAll(this GameObject go, Type[] components)
        {
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        static void Model(GameObject parent, string name)
        {
            GameObject model = Add(name, parent, typeof(MeshFilter), typeof(MeshRenderer), typeof(TeamColor));
            model.GetComponent<MeshFilter>().mesh = new Mesh { name = name };
            model.GetComponent<MeshRenderer>().materials = new[] { materials[0], materials[1] };
            model.GetComponent<TeamColor>().redMaterial = materials[0];
            model.GetComponent<TeamColor>().blueMaterial = materials[1];
        }

        static void Particles(GameObject parent) => Add("Particles", parent, typeof(ParticleSystem), typeof(ParticleSystemRenderer));

        static AnimationCurve Curve()
        {
            var curve = new AnimationCurve();
            curve.AddKey(0f, 0f);
            curve.AddKey(1f, 1f);
            return curve;
        }
    }
}

namespace Landfall.TABS.UnitEditor
{
    public class SpecialAbility : CharacterItem { }
}

namespace Landfall.TABS.AI.Components
{
    public interface IMovementComponent { }
}

namespace Landfall.TABS.AI.Components.Modifiers
{
    public class NeverStopRunning : IMovementComponent { }
}

namespace Landfall.Modding
{
    public interface ISaveLoaderService { }
    public class SaveLoaderService : ISaveLoaderService { }
}

namespace DM
{
    public class ContentDatabase
    {
        static readonly ContentDatabase instance = new ContentDatabase();
        public LandfallContentDatabase LandfallContentDatabase = new LandfallContentDatabase();
        public static ContentDatabase Instance() => instance;
    }
}
