/*
 * Every frame, overwrites this object's local rotation with Euler angles, in degrees, taken from
 * the three fields.
 */
using UnityEngine;
using UnityEngine.Events;
public class ChangeRotation : MonoBehaviour
{
    public float xscale;
    public float yscale;
    public float zscale;

    public void Update()
    {
        this.gameObject.transform.localRotation = Quaternion.Euler(xscale, yscale, zscale);

    }
}
