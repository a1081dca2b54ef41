/*
 * BepInEx plugin that waits for the game's services, applies its Harmony patches and hands
 * matching game objects and every unit blueprint to UManager. Awake only starts the Call
 * coroutine. Call checks each frame until a ServiceLocator exists and the save loader service is
 * registered, and only then reads the content database. After SLMALoader and UManager are set up,
 * it scans every GameObject that Resources can find and passes each one to UManager by the
 * components it carries. It then calls Validate on every blueprint.
 */
using BepInEx;
using Landfall.Modding;
using System.Collections;
using UnityEngine;

namespace DeflectGods
{
    [BepInPlugin("CaltaRia.DeflectGods", "DeflectGods", "1.1.0")]
    internal class Loader : BaseUnityPlugin
    {
        public Loader()
        {

        }
        private void Awake()
        {
            // The coroutine is started by its method name, so this string must stay equal to the
            // name of Call.
            StartCoroutine("Call");
        }
        private IEnumerator Call()
        {
            yield return new WaitUntil(() => FindObjectOfType<ServiceLocator>() != null);
            yield return new WaitUntil(() => ServiceLocator.GetService<ISaveLoaderService>() != null);
            Debug.Log("Loading DeflectGods...");

            SLMALoader.GetInstance();
            var landfallContentDatabase = DM.ContentDatabase.Instance().LandfallContentDatabase;
            // Init gets the database before any of the Set calls below, which receive the same
            // database.
            UManager.Init(landfallContentDatabase);
            new HarmonyLib.Harmony("DeflectGods").PatchAll();
            // FindObjectsOfTypeAll also returns inactive objects and loaded assets such as
            // prefabs, not only objects in the open scene.
            GameObject[] allGameObjects = Resources.FindObjectsOfTypeAll<GameObject>();
            // The checks are independent, so one object can reach several Set methods. The extra
            // components passed along can be null, for example a weapon item that has no Unit.
            for (int i = 0; i < allGameObjects.Length; i++)
            {
                if (allGameObjects[i].GetComponent<Landfall.TABS.WeaponItem>())
                {
                    UManager.SetWeapon(allGameObjects[i], allGameObjects[i].GetComponent<Landfall.TABS.Team>(), allGameObjects[i].GetComponent<Landfall.TABS.Unit>(), allGameObjects[i].GetComponent<MeleeWeapon>(), allGameObjects[i].GetComponent<RangeWeapon>(), landfallContentDatabase);

                }
                if (allGameObjects[i].GetComponent<Landfall.TABS.Unit>())
                {
                    UManager.SetUnits(allGameObjects[i].GetComponent<Landfall.TABS.Unit>(), landfallContentDatabase);

                }
                if (allGameObjects[i].GetComponent<PlaySoundEffect>())
                {
                    UManager.SetEffects(allGameObjects[i]);

                }
                if (allGameObjects[i].GetComponent<Landfall.TABS.UnitEditor.SpecialAbility>())
                {
                    UManager.SetMoves(allGameObjects[i], allGameObjects[i].GetComponent<Landfall.TABS.Unit>(), landfallContentDatabase);
                }
                if (allGameObjects[i].GetComponent<Landfall.TABS.PropItem>())
                {
                    UManager.SetClothes(allGameObjects[i], allGameObjects[i].GetComponent<Landfall.TABS.CharacterItem>(), allGameObjects[i].GetComponent<Landfall.TABS.PropItemData>(), allGameObjects[i].GetComponent<Landfall.TABS.Unit>(), landfallContentDatabase);
                }

            }
            Landfall.TABS.UnitBlueprint[] unitBlueprints = Resources.FindObjectsOfTypeAll<Landfall.TABS.UnitBlueprint>();
            for (int k = 0; k < unitBlueprints.Length; k++)
            {
                // Validate is called on each blueprint right after SetBlueprint has received it.
                UManager.SetBlueprint(unitBlueprints[k], landfallContentDatabase);
                unitBlueprints[k].Validate();
            }

            Debug.Log("Loaded DeflectGods Successfully!");
            yield break;
        }

    }
}
