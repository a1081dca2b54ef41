/*
 * Projectile surface effect for a unit. When enabled, it reverses the projectile, switches its
 * team if it has a TeamHolder, multiplies its damage by 1.1 and lets it hit its original unit. It
 * then plays a sound at the parent Unit's position.
 */
using UnityEngine;
using UnityEngine.Events;
public class UnitBaseDeflect : ProjectileSurfaceEffect
{      
    private Landfall.TABS.Unit unit;
    public override bool DoEffect(HitData hit, GameObject projectile)
    {
        if (enabled)
        {
            // The Unit is looked up again from this object's parents on every hit, and it is used
            // only for the sound position.
            unit = transform.gameObject.GetComponentInParent<Landfall.TABS.Unit>();
            MoveTransform moveTransform = projectile.GetComponent<MoveTransform>();

            TeamHolder teams = projectile.GetComponent<TeamHolder>();

            ProjectileHit projectileHit = projectile.GetComponent<ProjectileHit>();
            if (teams)
            {
                teams.SwitchTeam();
            }
            moveTransform.velocity = moveTransform.velocity * -1f;

            projectileHit.damage *= 1.1f;

            projectileHit.canHitOrgUnit = true;
            projectile.GetComponent<RaycastTrail>().ignoredFrames = 2;
            ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect("Effects/Log", 1.3f, unit.gameObject.transform.position, SoundEffectVariations.MaterialType.Default, null, 1.1f);
            return true;
        }
        return false;
    }
}
