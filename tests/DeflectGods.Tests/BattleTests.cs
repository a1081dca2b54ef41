/*
 * Checks that deflecting shields and unit bodies turn a projectile back and switch its team, that
 * a disabled deflector leaves it alone, and that the blade and helmet change as frames pass. Every
 * object under test comes from Spawn, whose first use triggers Game's static constructor and so
 * the one shared boot. Console output is captured around a single call, so the effect and sound
 * paths that call requests can be matched as text.
 */
using Landfall.TABS;
using UnityEngine;
using Xunit;
using static DeflectGods.Tests.Game;

namespace DeflectGods.Tests
{
    // The game's part in battle: parts are copies of the pool objects, frames run, and hits and
    // attacks call DoEffect.
    public class BattleTests
    {
        /// <summary>
        /// Builds a Red arrow flying along +z at speed 10 with damage 100, the baseline every
        /// deflection assertion compares against. A fresh arrow is made for each hit because
        /// deflection changes its components in place.
        /// </summary>
        static GameObject Projectile()
        {
            var projectile = new GameObject("Arrow");
            projectile.AddComponent<TeamHolder>().team = Team.Red;
            projectile.AddComponent<MoveTransform>().velocity = new Vector3(0, 0, 10);
            projectile.AddComponent<ProjectileHit>().damage = 100;
            projectile.AddComponent<RaycastTrail>();
            return projectile;
        }

        [Fact]
        public void Shield_and_bodies_turn_projectiles_back()
        {
            GameObject shield = Spawn("BastionGate_Shield"), arrow = Projectile();
            // DoEffect must return true to report that the shield handled the hit. The assert runs
            // inside Capture so the impact effect it logs is collected.
            string log = Capture(() => Assert.True(shield.GetComponent<SurfaceDeflect>().DoEffect(new HitData(), arrow)));
            Assert.Equal(new Vector3(0, 0, -10), arrow.GetComponent<MoveTransform>().velocity);
            Assert.Equal(100f, arrow.GetComponent<ProjectileHit>().damage);
            Assert.Equal(Team.Blue, arrow.GetComponent<TeamHolder>().team);
            Assert.True(arrow.GetComponent<ProjectileHit>().canHitOrgUnit);
            // A shield deflect reverses velocity (0,0,10) to (0,0,-10), keeps damage at 100, flips
            // Red to Blue, sets canHitOrgUnit and sets the trail's ignoredFrames to 2.
            Assert.Equal(2, arrow.GetComponent<RaycastTrail>().ignoredFrames);
            Assert.Contains("Effects/TombStoneImpact", log);

            GameObject godslayer = Spawn("Godslayer_Base");
            // The body is moved to (5,0,0) so the logged sound position can be checked against a
            // known point.
            godslayer.transform.position = new Vector3(5, 0, 0);
            arrow = Projectile();
            log = Capture(() => Assert.True(godslayer.transform.FindChild("Torso").GetComponent<UnitBaseDeflect>().DoEffect(new HitData(), arrow)));
            Assert.Equal(new Vector3(0, 0, -10), arrow.GetComponent<MoveTransform>().velocity);
            // A body deflect also reverses the arrow but raises its damage from 100 to 110, while
            // the shield leaves it at 100.
            Assert.Equal(110f, arrow.GetComponent<ProjectileHit>().damage);
            Assert.Equal(Team.Blue, arrow.GetComponent<TeamHolder>().team);
            Assert.Contains("Sound Effects/Log at (5, 0, 0)", log);
        }

        [Fact]
        public void Disabled_deflector_leaves_the_projectile()
        {
            UnitBaseDeflect body = Spawn("Bastion_Base").GetComponentInChildren<UnitBaseDeflect>();
            // With the component disabled, DoEffect returns false and the arrow keeps its
            // velocity, damage and Red team.
            body.enabled = false;
            GameObject arrow = Projectile();
            Assert.False(body.DoEffect(new HitData(), arrow));
            Assert.Equal(new Vector3(0, 0, 10), arrow.GetComponent<MoveTransform>().velocity);
            Assert.Equal(100f, arrow.GetComponent<ProjectileHit>().damage);
            Assert.Equal(Team.Red, arrow.GetComponent<TeamHolder>().team);
        }

        [Fact]
        public void Blade_twirls_and_leaves_trails_while_it_swings()
        {
            GameObject blade = Spawn("VengriefBlade");
            // One frame runs before the swing begins, so the copy has had its first frame when the
            // attack effects fire.
            PlayerLoop.RunFrame();
            MeleeWeapon melee = blade.GetComponent<MeleeWeapon>();
            melee.isSwinging = true;
            // Every AttackEffect on the blade is fired with a null target at the origin. These
            // calls create the two trails looked up below.
            foreach (AttackEffect effect in blade.GetComponentsInChildren<AttackEffect>()) effect.DoEffect(null, Vector3.zero);
            Transform center = blade.transform.FindChild("SlayerCenterTrail");
            // The swing trail sits under the ForcePoint child rather than the blade root, so it is
            // found from there.
            Transform swing = blade.GetComponentInChildren<ForcePoint>().transform.FindChild("SlayerSwingTrail");
            Assert.Equal(0.3f, center.GetComponent<TrailRenderer>().widthMultiplier);
            Assert.Equal(1f, swing.GetComponent<TrailRenderer>().time);
            // Trails start with a width multiplier of 0.3 and a swing-trail time of 1. The second
            // key of the center trail's width curve is 0.75.
            Assert.Equal(0.75f, center.GetComponent<TrailRenderer>().widthCurve.keys[1].y);

            Quaternion before = blade.transform.localRotation;
            PlayerLoop.RunFrame();
            // While isSwinging is true, a frame changes the blade's local rotation and the center
            // trail stays parented to the blade.
            Assert.NotEqual(before, blade.transform.localRotation);
            Assert.Same(blade.transform, center.parent);

            melee.isSwinging = false;
            PlayerLoop.RunFrame();
            // Once the swing ends, one frame detaches both trails and gives each a
            // RemoveAfterSeconds of 3.
            Assert.Null(center.parent);
            Assert.Null(swing.parent);
            Assert.Equal(3f, center.GetComponent<RemoveAfterSeconds>().seconds);
            Assert.Equal(3f, swing.GetComponent<RemoveAfterSeconds>().seconds);
        }

        [Fact]
        public void Blade_at_rest_stays_still()
        {
            GameObject blade = Spawn("VengriefBlade");
            Quaternion before = blade.transform.localRotation;
            // Two frames without a swing leave the rotation exactly equal and create no center
            // trail, so twirling and trails depend on isSwinging.
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.Equal(before, blade.transform.localRotation);
            Assert.Null(blade.transform.FindChild("SlayerCenterTrail"));
        }

        [Fact]
        public void New_meshes_are_placed_and_turned()
        {
            GameObject helmet = Spawn("GodslayerHelmet");
            PlayerLoop.RunFrame();
            Transform mesh = helmet.GetComponentInChildren<MeshFilter>().transform;
            // After one frame the helmet's mesh child sits at local (0, -0.08, 0.008) and is
            // turned to Euler(270, 0, 0).
            Assert.Equal(new Vector3(0, -0.08f, 0.008f), mesh.localPosition);
            Assert.Equal(Quaternion.Euler(270, 0, 0), mesh.localRotation);
        }
    }
}
