/*
 * While the child MeleeWeapon swings, rotates this object each frame by a random 0–180 degrees on
 * each axis. The angles are scaled by time scale, so the spin stops when time scale is zero.
 */
using UnityEngine;
using UnityEngine.Events;
public class SwordTwirl : MonoBehaviour
{
    private MeleeWeapon meleeWeapon;
    public void Update()
    {
        if (meleeWeapon.isSwinging)
        {

            float xAngle = Random.Range(0f, 180f) * Time.timeScale;
            float yAngle = Random.Range(0f, 180f) * Time.timeScale;
            float zAngle = Random.Range(0f, 180f) * Time.timeScale;

            this.transform.Rotate(xAngle, yAngle, zAngle, Space.Self);


        }
    }
    public void Start()
    {

        meleeWeapon = this.gameObject.GetComponentInChildren<MeleeWeapon>();


    }
}
