/*
 * Projectile surface effect that sends a projectile back. It switches the projectile's team if it
 * has a TeamHolder, reverses its velocity, lets it hit the unit that fired it and plays an impact
 * sound.
 */
using UnityEngine;
using UnityEngine.Events;
public class SurfaceDeflect : ProjectileSurfaceEffect
{

    /// <summary>
    /// Returns true only when this component is enabled. A disabled component leaves the projectile
    /// untouched.
    /// </summary>
    public override bool DoEffect(HitData hit, GameObject projectile)
    {
        if (enabled)
        {
            TeamHolder teams = projectile.GetComponent<TeamHolder>();
            MoveTransform moveTransform = projectile.GetComponent<MoveTransform>();
            ProjectileHit projectileHit = projectile.GetComponent<ProjectileHit>();
            if (teams)
            {
                teams.SwitchTeam();
            }

            projectileHit.damage = projectileHit.damage * 1;
            moveTransform.velocity *= -1;
            projectileHit.canHitOrgUnit = true;
            projectile.GetComponent<RaycastTrail>().ignoredFrames = 2;
            ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect("Effects/TombStoneImpact", 3f, projectile.transform.position, SoundEffectVariations.MaterialType.Default, null, 1f);

            return true;
        }
        return false;
    }


}
