/*
 * Attack effect that draws two swing trails for a melee weapon: one at this object and one at the
 * child ForcePoint. DoEffect creates both trail objects under those anchors, each with a
 * TrailRenderer. While the weapon swings, Update keeps the trails on their anchors. When swinging
 * stops, Update detaches the trails and has them removed after three seconds. Start caches the
 * weapon and anchor references that Update and DoEffect both depend on.
 */
using UnityEngine;

public class SlayerTrail : AttackEffect
{
    private MeleeWeapon meleeWeapon;
    public AnimationCurve animationCurve;

    public Material swingMaterialGlobe;
    private GameObject summonParentPositionObject;

    public Material swingMaterialCenter;
    private GameObject curTrailGlobe;

    private GameObject curTrailCenter;
    public void Start()
    {

        meleeWeapon = base.GetComponentInChildren<MeleeWeapon>();
        summonParentPositionObject = base.GetComponentInChildren<ForcePoint>().gameObject;
    }
    public void Update()
    {

        // The null check skips frames before the first DoEffect, and frames after the trails have
        // been released.
        if (meleeWeapon.isSwinging && curTrailCenter != null)
        {
            curTrailCenter.transform.position = base.gameObject.transform.position;
            curTrailGlobe.transform.position = summonParentPositionObject.transform.position;

        }
        if (!meleeWeapon.isSwinging)
        {
            // The fields are cleared so a released trail is never moved or released again.
            if (curTrailCenter) { ReleaseTrails(curTrailCenter); curTrailCenter = null; }
            if (curTrailGlobe) { ReleaseTrails(curTrailGlobe); curTrailGlobe = null; }
        }

    }
    public override void DoEffect(Rigidbody target, Vector3 targetDir)
    {
        curTrailCenter = InstantiateEmpty("SlayerCenterTrail", base.gameObject.transform.position, base.gameObject.transform.rotation, base.gameObject.transform);
        curTrailGlobe = InstantiateEmpty("SlayerSwingTrail", summonParentPositionObject.transform.position, summonParentPositionObject.transform.rotation, summonParentPositionObject.transform);

        TrailRenderer CenterTrail = curTrailCenter.AddComponent<TrailRenderer>();
        CenterTrail.widthCurve = animationCurve;
        CenterTrail.material = swingMaterialCenter;
        // The centre trail is wider (0.3) and shorter-lived (0.75 s) than the globe trail (0.2, 1
        // s). The shared curve shapes the width along each trail, and the multiplier scales it.
        CenterTrail.widthMultiplier = 0.3f;
        CenterTrail.time = 0.75f;


        TrailRenderer GlobeTrail = curTrailGlobe.AddComponent<TrailRenderer>();
        GlobeTrail.widthCurve = animationCurve;
        GlobeTrail.material = swingMaterialGlobe;
        GlobeTrail.widthMultiplier = 0.2f;
        GlobeTrail.time = 1;

    }
    public GameObject InstantiateEmpty(string name, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject newObject = new GameObject();
        newObject.name = name;
        newObject.transform.position = position;
        newObject.transform.rotation = rotation;
        // SetParent keeps the world position and rotation set above, because worldPositionStays
        // defaults to true.
        newObject.transform.SetParent(parent);
        return newObject;
    }
    public void ReleaseTrails(GameObject trail)
    {

        if (trail)
        {
            // Unparenting leaves the trail fading where it is while the weapon moves on. Three
            // seconds is longer than either trail's time.
            trail.AddComponent<RemoveAfterSeconds>().seconds = 3f;
            trail.transform.SetParent(null);
        }
    }

}
