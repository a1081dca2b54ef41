/*
 * Reads the state left by the one boot in Game and checks that the plug-in announced itself and
 * placed its two units in their factions. It also checks how their blueprints, weapons, bases,
 * moves and props are set up. Values are read straight off pooled objects. The game's originals in
 * SLMALoader.SDic are then checked to show they still hold their own values. No test here runs
 * frames or calls DoEffect.
 */
using System.Linq;
using System.Reflection;
using Landfall.TABS;
using Landfall.TABS.AI.Components.Modifiers;
using UnityEngine;
using Xunit;
using static DeflectGods.Tests.Game;

namespace DeflectGods.Tests
{
    public class LoadTests
    {
        [Fact]
        public void Plugin_loads_and_registers_both_units()
        {
            Assert.Contains("Loading DeflectGods...", Log);
            Assert.Contains("Loaded DeflectGods Successfully!", Log);
            // Assert.Single requires the Secret faction to list exactly one unit, and Assert.Same
            // requires it to be the same Bastion blueprint object, not merely an equal one.
            Assert.Same(Blueprint("Bastion"), Assert.Single(((Faction)SLMALoader.SDic["factions"]["Secret"]).Units));
            Assert.Same(Blueprint("Godslayer"), Assert.Single(((Faction)SLMALoader.SDic["factions"]["FantasyEvil"]).Units));
        }

        [Fact]
        public void Plugin_waits_for_the_games_ServiceLocator()
        {
            Assert.False(LoadedBeforeGame);
            // Split yields one more piece than there are occurrences. A length of 2 therefore
            // means loading was announced exactly once, although frames ran both before and after
            // the game booted.
            Assert.Equal(1, Log.Split("Loading DeflectGods...").Length - 1);
        }

        [Fact]
        public void Godslayer_is_set_up()
        {
            UnitBlueprint unit = Blueprint("Godslayer");
            Assert.Equal(12000, unit.cost);
            Assert.Equal(6000, unit.health);
            // vocalRef is a non-public instance field, so it is read through reflection.
            Assert.Equal("Medieval Attack Vocals/Knight", typeof(UnitBlueprint).GetField("vocalRef", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(unit));
            Assert.Same(Pool("Godslayer_Base"), unit.UnitBase);
            Assert.Same(Pool("VengriefBlade"), unit.LeftWeapon);
            Assert.Same(Pool("VengriefBlade"), unit.RightWeapon);
            Assert.Equal(16, unit.m_props.Length);
            // With 16 props, index 15 is the last, so the helmet must be the final entry.
            Assert.Same(Pool("GodslayerHelmet"), unit.m_props[15]);
            Assert.Equal(new[] { "Move_EliteParry", "Move_WitheredWings", "Move_EternalSlash", "Move_WatchfulDeflect" }, unit.objectsToSpawnAsChildren.Select(move => move.name));
            Assert.IsType<NeverStopRunning>(Assert.Single(unit.MovementComponents));

            GameObject blade = Pool("VengriefBlade");
            Assert.NotNull(blade.GetComponent<SwordTwirl>());
            Assert.NotNull(blade.GetComponent<SlayerTrail>());
            Assert.Equal(2200f, blade.GetComponent<CollisionWeapon>().damage);
            // The expected range is written as 1.5f * 4f, which is 6.
            Assert.Equal(1.5f * 4f, blade.GetComponent<MeleeWeapon>().maxRange);
            Assert.Equal(300f, blade.GetComponent<WeaponForceAnimation>().animations[0].rigAnimationForce);
            // Every collider anywhere in the base must carry its own UnitBaseDeflect, not only the
            // root.
            Assert.All(Pool("Godslayer_Base").GetComponentsInChildren<Collider>(), collider => Assert.NotNull(collider.GetComponent<UnitBaseDeflect>()));
            Assert.False(Pool("Godslayer_Base").GetComponent<Unit>().data.takeFallDamage);
            Assert.Same(Pool("Godslayer_Eye"), Pool("Godslayer_Base").GetComponent<EyeSpawner>().eyeObject);
            Assert.Equal(500f, Pool("Eff_EternalSlash").GetComponent<DamageOverTimeEffect>().damagePerStack);
            Assert.Same(Pool("Eff_EternalSlash").GetComponent<DamageOverTimeEffect>(), Pool("Move_EternalSlash").GetComponent<AddObjectEffect>().EffectPrefab);
            // The Eternal Slash move keeps exactly one condition on its first event, set to always
            // reset its counter. The original Move_Fear_Giant below still has two.
            Assert.True(Assert.Single(Pool("Move_EternalSlash").GetComponent<ConditionalEvent>().events[0].conditions).alwaysResetCounter);
            Assert.Null(Pool("Move_EliteParry").GetComponent<DodgeMove>());
            Assert.Same(Pool("BlockAllSliceVFX"), Pool("Move_WatchfulDeflect").GetComponent<BlockMove>().sliceEffect);
            Assert.Same(((GameObject)UManager.bundle.LoadAsset("WrathfulHelmet")).GetComponent<MeshFilter>().mesh,
                Pool("GodslayerHelmet").GetComponentInChildren<MeshFilter>().mesh);

            // The game's originals keep their own values.
            Assert.Null(Original("weapons", "FlamingSword").GetComponent<SwordTwirl>());
            Assert.Equal(2, Original("moves", "Move_Fear_Giant").GetComponent<ConditionalEvent>().events[0].conditions.Length);
            Assert.All(Original("bases", "Humanoid").GetComponentsInChildren<Collider>(), collider => Assert.Null(collider.GetComponent<UnitBaseDeflect>()));
            Assert.True(Original("bases", "Humanoid").GetComponent<Unit>().data.takeFallDamage);
        }

        [Fact]
        public void Bastion_is_set_up()
        {
            UnitBlueprint unit = Blueprint("Bastion");
            Assert.Equal(30000, unit.cost);
            Assert.Equal(12000, unit.health);
            Assert.Same(Pool("Bastion_Base"), unit.UnitBase);
            Assert.Null(unit.LeftWeapon);
            Assert.Same(Pool("BastionGate_Shield"), unit.RightWeapon);
            // Skip(11) returning exactly these three names means the Bastion has 14 props, with
            // these at indices 11 to 13.
            Assert.Equal(new[] { "Bastion_Helmet", "Bastion_Shoulder", "Bastion_ShoulderFlipped" }, unit.m_props.Skip(11).Select(prop => prop.name));
            Assert.Equal(new[] { "Move_SacriteGateGuard", "Move_SacriteGateEnforce", "Small_Hover" }, unit.objectsToSpawnAsChildren.Take(3).Select(move => move.name));
            // Only the first three of the seven spawned children are named; the other four are
            // checked by count alone.
            Assert.Equal(7, unit.objectsToSpawnAsChildren.Length);

            Assert.NotNull(Pool("BastionGate_Shield").GetComponent<SurfaceDeflect>());
            Assert.Null(Pool("BastionGate_Shield").GetComponentInChildren<TeamColor>());
            GameObject guard = Pool("VFX_SacriteGuard");
            Assert.Null(guard.GetComponentInChildren<HandLeft>());
            // The guard effect must have no HandLeft in its children and no Holdable, and its
            // RemoveAfterSeconds must be 3.
            Assert.Null(guard.GetComponent<Holdable>());
            Assert.Equal(3f, guard.GetComponent<RemoveAfterSeconds>().seconds);
            // Each box collider in the guard effect deflects, while each one in
            // Move_SacriteGateEnforce blocks. The two moves use different surface components.
            Assert.All(guard.GetComponentsInChildren<BoxCollider>(), collider => Assert.NotNull(collider.GetComponent<SurfaceDeflect>()));
            // Assert.Same requires the guard move's slice effect to be the pooled guard object
            // itself.
            Assert.Same(guard, Pool("Move_SacriteGateGuard").GetComponent<BlockMove>().sliceEffect);
            Assert.All(Pool("Move_SacriteGateEnforce").GetComponentsInChildren<BoxCollider>(), collider => Assert.NotNull(collider.GetComponent<SurfaceBlock>()));
            Assert.All(Pool("Bastion_Base").GetComponentsInChildren<Collider>(), collider => Assert.NotNull(collider.GetComponent<UnitBaseDeflect>()));
            Assert.Null(Pool("Bastion_Base").GetComponent<EyeSpawner>());
            // The base is scaled to 4.8 on every axis.
            Assert.Equal(Vector3.one * 4.8f, Pool("Bastion_Base").transform.localScale);
            Assert.NotNull(Original("weapons", "Ballistic Shield").GetComponentInChildren<HandLeft>());
        }
    }
}
