using UnityEngine;
using UnityEngine.Events;
public class SwordTwirl : MonoBehaviour
{
    private MeleeWeapon meleeWeapon;
    public void Update()
    {
        if (meleeWeapon.isSwinging)
        {

            float floatabc1 = Random.Range(00f, 180f) * Time.timeScale;
            float floatabc2 = Random.Range(00f, 180f) * Time.timeScale;
            float floatabc3 = Random.Range(00f, 180f) * Time.timeScale;

            this.transform.Rotate(floatabc1, floatabc2, floatabc3, Space.Self);


        }
    }
    public void Start()
    {

        meleeWeapon = this.gameObject.GetComponentInChildren<MeleeWeapon>();


    }
}
