/*
 * Sets this object's local position once, at Start, from the three fields.
 */
using UnityEngine;
using UnityEngine.Events;
public class ChangePosition : MonoBehaviour
{
    public float xscale;
    public float yscale;
    public float zscale;
    public void Start()
    {
        this.gameObject.transform.localPosition = new Vector3(xscale, yscale, zscale);

    }
}
