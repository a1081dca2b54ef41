/*
 * Adds two custom units to the game and builds their parts from stock assets. Init loads an asset
 * bundle embedded in this assembly, creates the units through SLMATool, and registers renamed
 * copies of stock weapons, moves, bases, clothes and one effect in SLMA.UPool.MyPool, taking each
 * source from the nested SLMALoader.SDic dictionaries. The Set methods each take one object and
 * compare it with pool entries by reference, or with unit names. Only when it matches do they
 * rewrite stats, meshes, materials and components; anything else passes through untouched. The
 * static bundle field is shared state: the Utility loaders read it, so LoadBundle must run before
 * any of them, and the pool names registered in Init must match the GetObject names used in the
 * Set methods.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Landfall.TABS;
using UnityEngine;
using SLMA;
using DM;
using HarmonyLib;
using Landfall.TABS.AI.Components;
using Landfall.TABS.AI.Components.Modifiers;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Landfall.TABS.AI;
using Object = UnityEngine.Object;
using Material = UnityEngine.Material;

namespace DeflectGods
{
    public static class UManager
    {
        static string comment;
        /// <summary>
        /// Helpers that read assets out of the shared bundle field. Each call looks the asset up
        /// again, with no caching, so every call needs bundle to be loaded already.
        /// </summary>
        public class Utility : MonoBehaviour
        {
            /// <summary>
            /// LoadAsset returns null for a name that is not in the bundle, and callers here use
            /// the result straight away. An asset of another type makes the cast throw.
            /// </summary>
            public static GameObject LoadBundleGameObject(string name) => (GameObject)bundle.LoadAsset(name);
            public static Material LoadBundleMaterial(string name) => (Material)bundle.LoadAsset(name);
            public static Sprite LoadBundleTextureToSprite(string name)
            {
                // A missing texture name gives null here, which fails on the next line when
                // filterMode is set.
                Texture2D result = (Texture2D)bundle.LoadAsset(name);
                // Point filtering samples the nearest texel, so the icon's pixels stay sharp
                // instead of being blended when the sprite is scaled.
                result.filterMode = FilterMode.Point;
                // The rect covers the whole texture and the pivot is its centre. For a 64×64
                // texture the rect is (0, 0, 64, 64), with the pivot at pixel (32, 32).
                return Sprite.Create(result, new Rect(0.0f, 0.0f, result.width, result.height), new Vector2(0.5f, 0.5f));
            }
        }
        /// <summary>
        /// Stays null until LoadBundle assigns it, so any Utility load before Init has run
        /// dereferences null.
        /// </summary>
        public static AssetBundle bundle = null;
        /// <summary>
        /// Fills in a blueprint when its entity name equals "Godslayer" or "Bastion", the two names
        /// given to SLMATool.CreateUnit in Init. The checks are separate ifs, but a name can
        /// satisfy at most one of them. All GetObject names used here must already have been
        /// registered by Init.
        /// </summary>
        public static void SetBlueprint(UnitBlueprint unit, LandfallContentDatabase db)
        {
            if (unit.Entity.Name == "Godslayer")
            {
                // Sets the unit's price through SLMATool. The Bastion branch uses 30000 for the
                // same call.
                SLMATool.UnitCost(unit, 12000); //Credit
                //Setting Base
                unit.UnitBase = SLMA.UPool.MyPool.GetObject("Godslayer_Base");

                //Voice
                SLMA.s.SetField(unit, "vocalRef", "Medieval Attack Vocals/Knight");
                // Voice and footstep fields are set by passing their names as strings to
                // SLMA.s.SetField, so the compiler cannot check a misspelled field name or a wrong
                // value type.
                SLMA.s.SetField(unit, "deathRef", "Medieval Death Vocals/Knight");
                SLMA.s.SetField(unit, "footRef", "Footsteps/Skeleton");
                // Pitch below 1 for the voice. Bastion uses 0.35f for a lower value.
                SLMA.s.SetField(unit, "voicePitch", 0.50f);


                // Godslayer has half of Bastion's 12000 health, but a far smaller massMultiplier
                // (45 against 3000) and a higher animationMultiplier (1.3 against 0.25).
                unit.health = 6000;
                // Equal min and max values of 1 collapse the random size range to a single size.
                unit.minSizeRandom = 1f;
                unit.maxSizeRandom = 1f;
                unit.sizeMultiplier = 1f;
                unit.massMultiplier = 45;
                unit.stepMultiplier = 1.6f;
                unit.balanceMultiplier = 1.6f;
                unit.animationMultiplier = 1.3f;
                unit.neckLimitMultiplier = 1.3f;
                unit.balanceForceMultiplier = 1.4f;
                unit.movementSpeedMuiltiplier = 1.8f;

                // Both hands get the same pooled VengriefBlade object. Its stats and looks are
                // rewritten in SetWeapon when that pooled object is passed there.
                unit.LeftWeapon = SLMA.UPool.MyPool.GetObject("VengriefBlade");
                unit.RightWeapon = SLMA.UPool.MyPool.GetObject("VengriefBlade");

                //Setting Clothes
                //Take all the items in this list as an outfit for the unit when it's initialised.
                unit.m_props = new GameObject[]
                {
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Ancient_ChestArmor001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Crusader_Priest_Shoulder"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["evil_Firebat_shoes_001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["legacy_thor_pants001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["legacy_flagbearer_pants001"],

                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Medieval_ElbowArmor002_L"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["GladiatorSleeve001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["good_gauntlet_glove001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["good_smitepriest_wrists001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["legacy_superboxer_armwraps001"],

                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Ancient_Dagger001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Spidermage_coat001"],
                    
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["evil_firewhip_helmet001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Crusader_Knight_Helmet"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Viking_Helmet010"],

                    SLMA.UPool.MyPool.GetObject("GodslayerHelmet")//Mask

                };
                // In each entry, m_colors and m_isTeamColor have the same length, one element per
                // colour slot. Every flag here is false, so no slot of these props takes the team
                // colour.
                PropItemData[] mydata = new PropItemData[]
                {
                    new PropItemData {m_colors = new int[3]{48, 76,49}, m_isTeamColor = new bool[3] {false, false, false}},
                    new PropItemData {m_colors = new int[3]{49, 48, 48}, m_isTeamColor = new bool[3] {false, false, false}},
                    new PropItemData {m_colors = new int[4]{48, 76, 48, -1}, m_isTeamColor = new bool[4] {false, false, false, false}},
                    new PropItemData {m_colors = new int[4]{48, 49, 39, 76}, m_isTeamColor = new bool[4] {false, false, false, false}},
                    new PropItemData {m_colors = new int[1]{47}, m_isTeamColor = new bool[1] {false}},
                    new PropItemData {m_colors = new int[4]{38, 76, 46, 76}, m_isTeamColor = new bool[4] {false, false, false, false}},
                    new PropItemData {m_colors = new int[3]{49, 36, 48}, m_isTeamColor = new bool[3] {false, false, false}},
                    new PropItemData {m_colors = new int[1]{48}, m_isTeamColor = new bool[1] {false}},
                    new PropItemData {m_colors = new int[1]{48}, m_isTeamColor = new bool[1] {false}},
                    new PropItemData {m_colors = new int[1]{48}, m_isTeamColor = new bool[1] {false}},
                    new PropItemData {m_colors = new int[3]{76, 76, 76}, m_isTeamColor = new bool[3] {false, false, false}},
                    new PropItemData {m_colors = new int[2]{48, 48}, m_isTeamColor = new bool[2] {false, false}},
                    new PropItemData {m_colors = new int[2]{49, 37}, m_isTeamColor = new bool[2] {false, false}},
                    new PropItemData {m_colors = new int[3]{76, 48, 49}, m_isTeamColor = new bool[3] {false, false, false}},
                    new PropItemData {m_colors = new int[3]{49, 76, 39}, m_isTeamColor = new bool[3] {false, false, false}}
                };

                // Replaces the whole prop data array, so any stock colour data on the blueprint is
                // discarded.
                unit.m_propData = mydata;

                //Setting Moves
                unit.objectsToSpawnAsChildren = new GameObject[]
                {
                    SLMA.UPool.MyPool.GetObject("Move_EliteParry"),
                    SLMA.UPool.MyPool.GetObject("Move_WitheredWings"),
                    SLMA.UPool.MyPool.GetObject("Move_EternalSlash"),
                    SLMA.UPool.MyPool.GetObject("Move_WatchfulDeflect")
                };
                // A new list holding one NeverStopRunning replaces whatever movement components
                // the blueprint had. Bastion does the same below.
                unit.MovementComponents = new List<IMovementComponent>
                {
                    new NeverStopRunning()
                };
            }
            // Second unit, matched by the other name passed to CreateUnit in Init.
            if (unit.Entity.Name == "Bastion")
            {
                SLMATool.UnitCost(unit, 30000);
                unit.UnitBase = SLMA.UPool.MyPool.GetObject("Bastion_Base");
                SLMA.s.SetField(unit, "vocalRef", "Medieval Attack Vocals/TheKing");
                SLMA.s.SetField(unit, "deathRef", "Medieval Death Vocals/TheKing");
                SLMA.s.SetField(unit, "footRef", "Footsteps/Mammoth");
                SLMA.s.SetField(unit, "voicePitch", 0.35f);
                unit.health = 12000;
                unit.minSizeRandom = 1f;
                unit.maxSizeRandom = 1f;
                unit.sizeMultiplier = 1f;
                // A massMultiplier of 3000, together with an animationMultiplier of 0.25, makes
                // this unit far heavier and slower-animated than Godslayer.
                unit.massMultiplier = 3000;
                unit.animationMultiplier = 0.25f;
                unit.stepMultiplier = 1.7f;
                unit.movementSpeedMuiltiplier = 1.7f;
                // Only RightWeapon is assigned, and that one shield is held with both hands.
                unit.holdinigWithTwoHands = true;
                unit.RightWeapon = SLMA.UPool.MyPool.GetObject("BastionGate_Shield");

                //Setting Clothes
                unit.m_props = new GameObject[]
                {
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Medieval_CalfArmor002"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Medieval_ThighArmor002"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Renaissance_Leggings001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Crusader_Knight_Boots"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["MongolianArmor001"],

                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["WetSuit001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["wilnyl_Gloves001"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Renaissance_HandGuard"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Medieval_ElbowArmor002_L"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Medieval_ElbowArmor_Both"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Crusader_Knight_Cape"],

                    SLMA.UPool.MyPool.GetObject("Bastion_Helmet"),//Mask
                    SLMA.UPool.MyPool.GetObject("Bastion_Shoulder"),//Shoulder
                    SLMA.UPool.MyPool.GetObject("Bastion_ShoulderFlipped")
                };
                // Every colour slot uses the same index, 44, with team colour off. The exception
                // is the final entry: new int[1] holds a single 0, and its flag is true, making it
                // the only team-coloured entry in either blueprint.
                PropItemData[] mydata = new PropItemData[]
                {
                    new PropItemData {m_colors = new int[2]{44,44}, m_isTeamColor = new bool[2] {false, false}},
                    new PropItemData {m_colors = new int[3]{44,44,44}, m_isTeamColor = new bool[3] {false, false, false}},
                    new PropItemData {m_colors = new int[1]{44}, m_isTeamColor = new bool[1] {false}},
                    new PropItemData {m_colors = new int[4]{44,44,44,44}, m_isTeamColor = new bool[4] {false, false, false, false}},
                    new PropItemData {m_colors = new int[3]{44,44,44}, m_isTeamColor = new bool[3] {false, false, false}},
                    new PropItemData {m_colors = new int[3]{44,44,44}, m_isTeamColor = new bool[3] {false, false, false}},
                    new PropItemData {m_colors = new int[1]{44}, m_isTeamColor = new bool[1] {false}},
                    new PropItemData {m_colors = new int[2]{44,44}, m_isTeamColor = new bool[2] {false, false}},
                    new PropItemData {m_colors = new int[4]{44,44,44,44}, m_isTeamColor = new bool[4] {false, false, false,false}},
                    new PropItemData {m_colors = new int[8]{44,44,44,44, 44,44,44,44}, m_isTeamColor = new bool[8] {false, false, false,false, false, false,false,false}},
                    new PropItemData {m_colors = new int[1], m_isTeamColor = new bool[1] {true}}
                };
                unit.m_propData = mydata;
                //Unit 2
                unit.objectsToSpawnAsChildren = new GameObject[]
                {
                    SLMA.UPool.MyPool.GetObject("Move_SacriteGateGuard"),
                    SLMA.UPool.MyPool.GetObject("Move_SacriteGateEnforce"),
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]["Small_Hover"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]["Taekwondo_Damage_L"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]["Taekwondo_Damage_R"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]["SkeletonGiant_Damage_L"],
                    (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]["SkeletonGiant_Damage_R"]
                };
                // Same single NeverStopRunning component as Godslayer, given as a fresh list.
                unit.MovementComponents = new List<IMovementComponent>
                {
                    new NeverStopRunning()
                };
            }
        }
        /// <summary>
        /// Reshapes four pooled clothing objects. Each branch compares cloth with a pool entry by
        /// Unity object identity, so a separate instance cloned from that entry would not match.
        /// The item, data, unit and db parameters are not read here.
        /// </summary>
        public static void SetClothes(GameObject cloth, CharacterItem item, PropItemData data, Unit unit, LandfallContentDatabase db)
        {
            // Godslayer's mask: team tint is removed, the mesh is replaced with the bundle's
            // WrathfulHelmet, and fixed materials are assigned.
            if (cloth == SLMA.UPool.MyPool.GetObject("GodslayerHelmet"))
            {
                // Object.Destroy takes effect at the end of the frame, so the removed TeamColor
                // components still exist for the rest of this call.
                foreach (TeamColor teamColor in cloth.GetComponentsInChildren<TeamColor>())
                    UnityEngine.Object.Destroy(teamColor);
                MeshFilter[] meshFilters = cloth.GetComponentsInChildren<MeshFilter>();
                for (int index = 0; index < meshFilters.Length; ++index)
                {
                    // The scale is set absolutely rather than multiplied, so running this again
                    // leaves it at 1.2. The AddComponent calls below, however, add another
                    // ChangePosition and ChangeRotation on every run.
                    meshFilters[index].gameObject.transform.localScale = Vector3.one * 1.2f;
                    meshFilters[index].gameObject.AddComponent<ChangePosition>().yscale = -0.08f;
                    // GetComponent finds the ChangePosition on this same object and sets its
                    // second offset value alongside the yscale set above.
                    meshFilters[index].gameObject.GetComponent<ChangePosition>().zscale = 0.008f;
                    meshFilters[index].gameObject.AddComponent<ChangeRotation>().xscale = 270f;
                    // The bundle prefab is loaded again on every pass of the loop, and it must
                    // contain a MeshFilter, or GetComponentInChildren returns null and this
                    // throws.
                    meshFilters[index].mesh = Utility.LoadBundleGameObject("WrathfulHelmet").gameObject.GetComponentInChildren<MeshFilter>().mesh;
                }
                // Every MeshRenderer in the mask gets the same two-slot list: the crusader metal
                // material, then the CompleteBlack material.
                foreach (MeshRenderer meshRenderer in cloth.GetComponentsInChildren<MeshRenderer>())
                    meshRenderer.materials = new Material[]
                    {
                        (Material) ((Dictionary<string, Dictionary<string, object>>) SLMALoader.SDic)["materials"]["M_Crusader_Knight_Metal3"],
                        (Material) ((Dictionary<string, Dictionary<string, object>>) SLMALoader.SDic)["materials"]["CompleteBlack"]
                    };
            }
            // Bastion's mask keeps its TeamColor components but swaps the mesh for
            // DeflectBastionHelmet and gives each renderer five material slots.
            if (cloth == SLMA.UPool.MyPool.GetObject("Bastion_Helmet"))
            {
                // The kept TeamColor components are pointed at material ID 3. In the five-slot
                // array assigned below, index 3 is the plain red Standard material.
                foreach (TeamColor teamColor in cloth.GetComponentsInChildren<TeamColor>())
                    teamColor.materialID = 3;
                MeshFilter[] meshFilters = cloth.GetComponentsInChildren<MeshFilter>();
                for (int index = 0; index < meshFilters.Length; ++index)
                {
                    meshFilters[index].mesh = Utility.LoadBundleGameObject("DeflectBastionHelmet").gameObject.GetComponentInChildren<MeshFilter>().mesh;
                    meshFilters[index].gameObject.AddComponent<ChangePosition>().yscale = -0.12f;
                    // GetComponentInChildren checks the object itself first, so it returns the
                    // ChangePosition found on this same object.
                    meshFilters[index].gameObject.GetComponentInChildren<ChangePosition>().zscale = 0.028f;
                    meshFilters[index].gameObject.AddComponent<ChangeRotation>().xscale = 270f;
                    meshFilters[index].gameObject.GetComponentInChildren<ChangeRotation>().yscale = 90f;
                }
                MeshRenderer[] meshRendArray = cloth.GetComponentsInChildren<MeshRenderer>();
                for (int index = 0; index < meshRendArray.Length; ++index)
                {
                    // New Standard materials are created for every renderer on every call, so
                    // renderers do not share these material objects. The fifth slot is the shared
                    // Axemetal material from SDic.
                    meshRendArray[index].materials = new Material[]
                    {
                        new Material(Shader.Find("Standard")){color = Color.black},
                        new Material(Shader.Find("Standard")){color = new Color(0.3f,0.1f,0f)},
                        new Material(Shader.Find("Standard")){color = new Color(0.35f,0.35f,0.35f)},
                        new Material(Shader.Find("Standard")){color = Color.red},
                        (Material) ((Dictionary<string, Dictionary<string, object>>) SLMALoader.SDic)["materials"]["Axemetal"]
                    };
                    (meshRendArray[index]).gameObject.transform.localScale = Vector3.one * 1.4f;
                }
            }
            // Right shoulder pad: the root is shifted on x and turned 90° about y, team tint is
            // removed, and the mesh becomes the bundle's ToweringShoulder.
            if (cloth == SLMA.UPool.MyPool.GetObject("Bastion_Shoulder"))
            {
                cloth.AddComponent<ChangePosition>().xscale = 0.1f;
                cloth.AddComponent<ChangeRotation>().yscale = 90f;
                foreach (TeamColor teamColor in cloth.GetComponentsInChildren<TeamColor>())
                    UnityEngine.Object.Destroy(teamColor);
                foreach (MeshFilter meshFilter in cloth.GetComponentsInChildren<MeshFilter>())
                    meshFilter.mesh = Utility.LoadBundleGameObject("ToweringShoulder").gameObject.GetComponentInChildren<MeshFilter>().mesh;
                MeshRenderer[] meshRendArray = cloth.GetComponentsInChildren<MeshRenderer>();
                for (int index = 0; index < meshRendArray.Length; ++index)
                {
                    meshRendArray[index].materials = new Material[]
                    {
                        (Material) ((Dictionary<string, Dictionary<string, object>>) SLMALoader.SDic)["materials"]["CompleteBlack"],
                        new Material(Shader.Find("Standard")){color = new Color(0.35f,0.35f,0.35f)}
                    };
                    (meshRendArray[index]).gameObject.transform.localScale = (meshRendArray[index]).gameObject.transform.localScale * 3f;
                }
            }
            // The mirror of Bastion_Shoulder, built from the same source prop. It turns -90° about
            // y instead of 90° and gets no position offset, but the mesh, materials and ×3 scaling
            // match.
            if (cloth == SLMA.UPool.MyPool.GetObject("Bastion_ShoulderFlipped"))
            {
                cloth.AddComponent<ChangeRotation>().yscale = -90f;
                foreach (TeamColor teamColor in cloth.GetComponentsInChildren<TeamColor>())
                    UnityEngine.Object.Destroy(teamColor);
                foreach (MeshFilter meshFilter in cloth.GetComponentsInChildren<MeshFilter>())
                    meshFilter.mesh = Utility.LoadBundleGameObject("ToweringShoulder").gameObject.GetComponentInChildren<MeshFilter>().mesh;
                MeshRenderer[] meshRendArray = cloth.GetComponentsInChildren<MeshRenderer>();
                for (int index = 0; index < meshRendArray.Length; ++index)
                {
                    meshRendArray[index].materials = new Material[]
                    {
                        (Material) ((Dictionary<string, Dictionary<string, object>>) SLMALoader.SDic)["materials"]["CompleteBlack"],
                        new Material(Shader.Find("Standard")){color = new Color(0.35f,0.35f,0.35f)}
                    };
                    (meshRendArray[index]).gameObject.transform.localScale = (meshRendArray[index]).gameObject.transform.localScale * 3f;
                }
            }
        }
        /// <summary>
        /// Tunes pooled combat moves. Each branch compares move with a pool entry by identity and
        /// expects certain components, such as Counter and BlockMove, in its children; if one is
        /// missing, GetComponentInChildren returns null and the assignment throws.
        /// </summary>
        public static void SetMoves(GameObject move, Unit unit, LandfallContentDatabase db)
        {
            //Unit 1
            if (move == SLMA.UPool.MyPool.GetObject("Move_WatchfulDeflect"))
            {
                //Block_Samuraigiant
                move.transform.localScale = move.transform.localScale * 2;
                // Godslayer's block move is made to block at once and without limit: cooldown 0,
                // maximum block power and angle, reflection on, and unlimited projectiles per
                // block, including friendly ones.
                move.GetComponentInChildren<Counter>().cooldown = 0;
                move.GetComponentInChildren<BlockMove>().reflect = true;
                move.GetComponentInChildren<BlockMove>().useWeaponPos = false;
                move.GetComponentInChildren<BlockMove>().useLineEffect = false;
                move.GetComponentInChildren<BlockMove>().useSliceEffect = false;
                move.GetComponentInChildren<BlockMove>().blockPower = float.MaxValue;
                move.GetComponentInChildren<BlockMove>().blockAngle = float.MaxValue;
                // 0.001 seconds between melee blocks lets the move block again on nearly every
                // frame.
                move.GetComponentInChildren<BlockMove>().timeBetweenMeleeBlocks = 0.001f;
                move.GetComponentInChildren<BlockMove>().blockFriendlyProjectiles = true;
                move.GetComponentInChildren<BlockMove>().projectilesPerBlock = int.MaxValue;
                // Registers a new pool entry built from the move's current slice effect, under its
                // own name, so the copy's size and materials can be changed before it is handed
                // back to the move.
                GameObject blockAllSliceVFX = SLMA.UPool.MyPool.AddObject("BlockAllSliceVFX", move.GetComponentInChildren<BlockMove>().sliceEffect, true,
                    UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 0);
                // Scales the copied slice effect 400 times in every axis.
                blockAllSliceVFX.transform.localScale = Vector3.one * 400;
                foreach (Renderer rend in blockAllSliceVFX.GetComponentsInChildren<Renderer>())
                {
                    // One replacement material is built for each existing slot, so the renderer
                    // keeps its slot count while every slot turns the same opaque purple.
                    List<Material> matMycket = new List<Material>();
                    foreach (Material _ in rend.materials)
                        matMycket.Add(new Material(Shader.Find("Standard")) { color = new Color(0.25f, 0, 0.25f, 1f) });
                    rend.materials = matMycket.ToArray();
                }
                move.GetComponentInChildren<BlockMove>().sliceEffect = blockAllSliceVFX;
            }

            // Godslayer's fear move: the explosion radius becomes infinite, the trigger is rebuilt
            // as one timed condition, the slice effect is added, and the particles are hidden.
            if (move == SLMA.UPool.MyPool.GetObject("Move_EternalSlash"))
            {
                //Fear_Giant
                move.GetComponentInChildren<Explosion>().radius = float.PositiveInfinity;

                // The event becomes player-controllable, and with ignoreDead set to false it no
                // longer skips the dead.
                move.GetComponentInChildren<ConditionalEvent>().controllableByPlayer = true;
                move.GetComponentInChildren<ConditionalEvent>().ignoreDead = false;
                EventCondition cond = new EventCondition();
                // The first event needs at least two conditions, because its second one, at index
                // 1, is the template copied into cond.
                s.DeepCopyOf(cond, move.GetComponentInChildren<ConditionalEvent>().events[0].conditions[1]);
                cond.alwaysResetCounter = true;
                cond.startOnCD = false;
                cond.value = 0.5f;
                cond.extraRandomCooldown = 0f;
                cond.cooldownRange = 40f;
                cond.counter = 0.5f;
                // The whole conditions array is replaced by the single tuned copy, so every other
                // condition of that event is dropped.
                move.GetComponentInChildren<ConditionalEvent>().events[0].conditions = new EventCondition[] { cond };

                //Add slice effect
                move.GetComponentInChildren<AddObjectEffect>().EffectPrefab = SLMA.UPool.MyPool.GetObject("Eff_EternalSlash")
                    .GetComponentInChildren<UnitEffectBase>();

                // Deactivating the GameObject of each particle system also deactivates everything
                // below it in the hierarchy, not just the particle system itself.
                foreach (ParticleSystem particleSystem in move.GetComponentsInChildren<ParticleSystem>())
                {
                    particleSystem.gameObject.SetActive(false);
                }
            }

            // Godslayer's wing move: the wing renderers get a dark purple copy of the
            // ExpotionSwirl material, and both team materials become the same metal.
            if (move == SLMA.UPool.MyPool.GetObject("Move_WitheredWings"))
            {
                //CrowWingsBig
                Material mat2 = new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["ExpotionSwirl"]) { color = new Color(0.1f, 0, 0.1f) };
                // One Material instance fills both slots and is given to every skinned renderer on
                // the wings.
                Material[] mats2 = new Material[] { mat2, mat2 };
                foreach (SkinnedMeshRenderer meshRenderer in move.GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    meshRenderer.materials = mats2;
                }

                // Red and blue are set to the same material, so the wings look identical on either
                // team.
                foreach (TeamColor t in move.GetComponentsInChildren<TeamColor>())
                {
                    t.redMaterial = (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["M_Crusader_Knight_Metal3"];
                    t.blueMaterial = (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["M_Crusader_Knight_Metal3"];
                }
            }

            // Godslayer's parry move: the dodge component is removed, parry strength goes up, the
            // riposte has no delay, and the particles are recoloured.
            if (move == SLMA.UPool.MyPool.GetObject("Move_EliteParry"))
            {
                //SwordArtParry_Piratequeen
                UnityEngine.Object.Destroy(move.GetComponentInChildren<DodgeMove>());
                // The parry's force and parryPower are both set to 100.
                move.GetComponentInChildren<Parry>().force = 100;
                move.GetComponentInChildren<Parry>().parryPower = 100;
                move.GetComponentInChildren<Riposte>().secondsTilAttack = 0;
                // A new copy of fire3 is tinted, so the shared fire3 material in SDic keeps its
                // own colour and emission.
                Material mat = new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["fire3"]);
                mat.color = new Color(0.3f, 0, 0.3f);
                mat.SetColor("_EmissionColor", new Color(0.3f, 0, 0.3f));
                // The one tinted copy is shared by every particle renderer in the move.
                foreach (ParticleSystemRenderer renderer in move.GetComponentsInChildren<ParticleSystemRenderer>())
                {
                    renderer.material = mat;
                }
                foreach (ParticleSystem particleSystem in move.GetComponentsInChildren<ParticleSystem>())
                {
                    particleSystem.startSpeed = 55;
                    particleSystem.startLifetime = 3;
                    // A negative gravity modifier reverses gravity for these particles, so they
                    // drift upward instead of falling.
                    particleSystem.gravityModifier = -1f;
                    particleSystem.startColor = new Color(0.3f, 0, 0.3f);
                    // Multiplied rather than set, so each extra pass enlarges the particles by
                    // another 1.35.
                    particleSystem.gameObject.transform.localScale = particleSystem.gameObject.transform.localScale * 1.35f;
                }

            }

            //Unit 2
            if (move == SLMA.UPool.MyPool.GetObject("Move_SacriteGateGuard"))
            {
                //BlockShogun
                move.GetComponentInChildren<Counter>().cooldown = 0;
                // Bastion's first block move, copied from BlockShogun: no cooldown, reflection on,
                // and the same unlimited-block settings as Godslayer's block.
                move.GetComponentInChildren<BlockMove>().reflect = true;
                // The stock angle is multiplied by 360 rather than replaced, so the result depends
                // on BlockShogun's own value.
                move.GetComponentInChildren<BlockMove>().blockAngle = move.GetComponentInChildren<BlockMove>().blockAngle * 360f;
                move.GetComponentInChildren<BlockMove>().blockPower = 1E+09f;
                // 1E+09 × 1E+08 leaves blockPower at 1E+17. The float can hold this, so it does
                // not overflow to infinity.
                move.GetComponentInChildren<BlockMove>().blockPower = move.GetComponentInChildren<BlockMove>().blockPower * 1E+08f;
                move.GetComponentInChildren<BlockMove>().useWeaponPos = false;
                move.GetComponentInChildren<BlockMove>().useLineEffect = false;
                move.GetComponentInChildren<BlockMove>().useSliceEffect = false;
                move.GetComponentInChildren<BlockMove>().timeBetweenMeleeBlocks = 0.001f;
                move.GetComponentInChildren<BlockMove>().blockFriendlyProjectiles = true;
                move.GetComponentInChildren<BlockMove>().projectilesPerBlock = int.MaxValue;
                // The pooled shield copy VFX_SacriteGuard becomes the slice effect. SetWeapon
                // strips and restyles that same object.
                move.GetComponentInChildren<BlockMove>().sliceEffect = SLMA.UPool.MyPool.GetObject("VFX_SacriteGuard");
                foreach (var item in move.GetComponentsInChildren<BoxCollider>())
                {
                    // Each object that carries a BoxCollider gets its own SurfaceBlock component.
                    item.gameObject.AddComponent<SurfaceBlock>();
                }
            }

            // Second copy of BlockShogun, set up exactly like Move_SacriteGateGuard except for the
            // threefold scale. Both must be registered as separate pool entries so that they can
            // be told apart here.
            if (move == SLMA.UPool.MyPool.GetObject("Move_SacriteGateEnforce"))
            {
                //BlockShogun
                move.transform.localScale = move.transform.localScale * 3;
                move.GetComponentInChildren<Counter>().cooldown = 0;
                move.GetComponentInChildren<BlockMove>().reflect = true;
                move.GetComponentInChildren<BlockMove>().blockAngle = move.GetComponentInChildren<BlockMove>().blockAngle * 360f;
                move.GetComponentInChildren<BlockMove>().blockPower = 1E+09f;
                move.GetComponentInChildren<BlockMove>().blockPower = move.GetComponentInChildren<BlockMove>().blockPower * 1E+08f;
                move.GetComponentInChildren<BlockMove>().useWeaponPos = false;
                move.GetComponentInChildren<BlockMove>().useLineEffect = false;
                move.GetComponentInChildren<BlockMove>().useSliceEffect = false;
                move.GetComponentInChildren<BlockMove>().timeBetweenMeleeBlocks = 0.001f;
                move.GetComponentInChildren<BlockMove>().blockFriendlyProjectiles = true;
                move.GetComponentInChildren<BlockMove>().projectilesPerBlock = int.MaxValue;
                move.GetComponentInChildren<BlockMove>().sliceEffect = SLMA.UPool.MyPool.GetObject("VFX_SacriteGuard");
                foreach (var item in move.GetComponentsInChildren<BoxCollider>())
                {
                    item.gameObject.AddComponent<SurfaceBlock>();
                }

            }
        }
        /// <summary>
        /// Adjusts the two pooled unit bases. It matches on unit.Entity.Name, which must equal the
        /// names given to the pooled Humanoid copies in Init, not the unit names used in
        /// SetBlueprint.
        /// </summary>
        public static void SetUnits(Unit unit, LandfallContentDatabase db)
        {
            //Godslayer
            if (unit.Entity.Name == "Godslayer_Base")
            {
                // The scale is multiplied, so the base is made 2.2 times its current size. Bastion
                // uses 4.8.
                unit.gameObject.transform.localScale = unit.gameObject.transform.localScale * 2.2f;
                unit.neverStopRunning = true;
                unit.data.takeFallDamage = false;
                // Bastion's multiplier of 100 marks it as a far higher targeting priority than
                // Godslayer's 1.5.
                unit.targetingPriorityMultiplier = 1.5f;
                // Turning off rigidbody size randomisation keeps every spawned copy's body parts
                // at fixed sizes.
                unit.GetComponentInChildren<RigidbodyHolder>().randomizeRigidbodySizes = false;

                //Add single eye
                GameObject testEye = SLMA.UPool.MyPool.AddObject("Godslayer_Eye", unit.GetComponentInChildren<EyeSpawner>().eyeObject, true,
                    UnityEngine.HideFlags.DontSave, null, 0, false);
                // A pooled copy of the stock eye is restyled instead of the stock eye itself. The
                // copy needs at least two MeshRenderers: index 0 gets the black eye material and
                // index 1 the neon glow.
                testEye.GetComponentsInChildren<MeshRenderer>()[0].material = (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["EyeBlack"];
                testEye.GetComponentsInChildren<MeshRenderer>()[1].material = (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["Glow_Neon_Chill"];
                // The second renderer is flattened into a thin bar, 0.05 long and 0.002 in the
                // other two axes.
                testEye.GetComponentsInChildren<MeshRenderer>()[1].transform.localScale = new Vector3(0.05f, 0.002f, 0.002f);
                // The spawner now uses the restyled copy, and with randomisation off it does not
                // swap in other eye types.
                unit.GetComponentInChildren<EyeSpawner>().eyeObject = testEye;
                unit.GetComponentInChildren<EyeSpawner>().randomizeEyes = false;

                //Reflect all edges
                foreach (Collider c in unit.gameObject.GetComponentsInChildren<Collider>())
                {
                    // Every object that has a collider gets a UnitBaseDeflect component, including
                    // colliders on weapons and props already attached beneath the unit.
                    c.gameObject.AddComponent<UnitBaseDeflect>();
                }

                //Color
                foreach (TeamColor col in unit.GetComponentsInChildren<TeamColor>())
                {
                    // The team materials are copied before recolouring, so the shared originals
                    // used by other units keep their colour.
                    col.redMaterial = new Material(col.redMaterial);
                    col.blueMaterial = new Material(col.blueMaterial);
                    col.redMaterial.color = new Color(0.5f, 0.3f, 0.3f);
                    col.blueMaterial.color = new Color(0.3f, 0.3f, 0.5f);
                }
                foreach (ParticleTeamColor particleTeam in unit.GetComponentsInChildren<ParticleTeamColor>())
                {
                    // Both particle team materials become dark purple Standard materials, and both
                    // particle team colours are set to black.
                    particleTeam.redMat = new Material(Shader.Find("Standard")) { color = new Color(0.15f, 0, 0.1f) };
                    particleTeam.blueMat = new Material(Shader.Find("Standard")) { color = new Color(0.1f, 0, 0.15f) };
                    particleTeam.redColor = Color.black;
                    particleTeam.blueColor = Color.black;
                }
                foreach (ParticleSystem particleSystem in unit.GetComponentsInChildren<ParticleSystem>())
                {
                    // startSize is doubled relative to the current value, so running this again
                    // doubles it again.
                    particleSystem.startSize *= 2;
                    particleSystem.startColor = Color.black;
                }
                foreach (ParticleSystemRenderer particleSystem in unit.GetComponentsInChildren<ParticleSystemRenderer>())
                {
                    // Every particle renderer gets its own new dark purple material.
                    particleSystem.material = new Material(Shader.Find("Standard")) { color = new Color(0.15f, 0, 0.15f) };
                }
            }

            //Unit 2
            if (unit.Entity.Name == "Bastion_Base")
            {
                // Bastion's base grows 4.8 times, then gets the same no-fall-damage and fixed
                // rigidbody settings as Godslayer.
                unit.gameObject.transform.localScale = unit.gameObject.transform.localScale * 4.8f;
                unit.neverStopRunning = true;
                unit.data.takeFallDamage = false;
                unit.targetingPriorityMultiplier = 100f;
                unit.GetComponentInChildren<RigidbodyHolder>().randomizeRigidbodySizes = false;
                foreach (FootSupport footSupport in unit.GetComponentsInChildren<FootSupport>())
                {
                    // Infinite extra support time with zero extra no-support time, and no slippery
                    // reference, on every FootSupport.
                    footSupport.extraSupportTime = float.PositiveInfinity;
                    footSupport.extraNoSupportTime = 0f;
                    footSupport.slippery = null;
                }
                foreach (TeamColor teamColor in unit.GetComponentsInChildren<TeamColor>())
                {
                    // The shared stone material from SDic is assigned directly, without copying,
                    // to both teams, so both look the same and share one material object.
                    teamColor.redMaterial =
                        (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["M_Viking_Stone002"];
                    teamColor.blueMaterial =
                        (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["M_Viking_Stone002"];
                }
                // Every collider's object gets UnitBaseDeflect, as on the Godslayer base.
                foreach (Collider collider in unit.gameObject.GetComponentsInChildren<Collider>())
                    collider.gameObject.AddComponent<UnitBaseDeflect>();
                // Only the EyeSpawner component is destroyed, not its GameObject, so no eyes are
                // spawned for this base.
                Object.Destroy(unit.GetComponentInChildren<EyeSpawner>());
            }
        }
        /// <summary>
        /// One-time setup that every Set method depends on. It loads the bundle, creates both
        /// units, then fills the pool with renamed copies of stock assets.
        /// </summary>
        public static void Init(LandfallContentDatabase db)
        {
            // This must come first, because every icon sprite below is read from the bundle this
            // loads.
            LoadBundle("deflectgodsbundle");

            comment = @"-------------------------------------------------------------- Units --------------------------------------------------------------";
            // The names "Bastion" and "Godslayer" are the ones SetBlueprint checks. The factions
            // come from the "factions" dictionary in SDic, looked up by key.
            SLMATool.CreateUnit("Bastion", null, (Faction)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["factions"]["Secret"],
                Utility.LoadBundleTextureToSprite("icon_deflectbastion"));
            SLMATool.CreateUnit("Godslayer", null, (Faction)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["factions"]["FantasyEvil"],
                Utility.LoadBundleTextureToSprite("icon_godslayer"));

            comment = @"-------------------------------------------------------------- Weapons --------------------------------------------------------------";

            // Weapon pool entries. Their names are what SetBlueprint, SetMoves and SetWeapon pass
            // to GetObject, so a rename here must be matched in each of those methods.
            SLMA.UPool.MyPool.AddObject("BastionGate_Shield", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["weapons"]
                ["Shield_Tower"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_deflectbastion"), 49575867);
            // The Ballistic Shield copy serves as the block effect of Bastion's block moves.
            // Unlike the other entries, this call passes a trailing false.
            SLMA.UPool.MyPool.AddObject("VFX_SacriteGuard", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["weapons"]
                ["Ballistic Shield"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_deflectbastion"), 0, false);
            SLMA.UPool.MyPool.AddObject("VengriefBlade", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["weapons"]
                ["FlamingSword"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 49575868);
            comment = @"-------------------------------------------------------------- Combat Moves --------------------------------------------------------------";
            // Move entries copy stock moves under new names. Godslayer's moves are given to its
            // blueprint in SetBlueprint and tuned in SetMoves.
            SLMA.UPool.MyPool.AddObject("Move_EliteParry", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]
                ["SwordArtParry_Piratequeen"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 72086375);
            SLMA.UPool.MyPool.AddObject("Move_WitheredWings", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]
                ["CrowWingsBig"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 72086376);
            SLMA.UPool.MyPool.AddObject("Move_EternalSlash", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]
                ["Move_Fear_Giant"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 72086377);
            SLMA.UPool.MyPool.AddObject("Move_WatchfulDeflect", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]
                ["Block_Samuraigiant"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 802106481);
            // Two separate entries are copied from the same BlockShogun source so that SetMoves
            // can tell them apart by reference and scale only the Enforce one.
            SLMA.UPool.MyPool.AddObject("Move_SacriteGateGuard", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]["BlockShogun"],
                true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_deflectbastion"), 72086379);
            SLMA.UPool.MyPool.AddObject("Move_SacriteGateEnforce", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["moves"]["BlockShogun"],
                true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_deflectbastion"), 39821859);

            comment = @"-------------------------------------------------------------- Unit Bases --------------------------------------------------------------";
            // Both bases copy Humanoid. SetUnits tells them apart by their pooled names.
            SLMA.UPool.MyPool.AddObject("Bastion_Base", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["bases"]
                ["Humanoid"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_deflectbastion"), 61644007);
            SLMA.UPool.MyPool.AddObject("Godslayer_Base", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["bases"]
                ["Humanoid"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 61644008);

            comment = @"-------------------------------------------------------------- Clothes --------------------------------------------------------------";
            // Bastion_Helmet and GodslayerHelmet both copy Misc_Mask001 but are separate entries,
            // each given its own mesh and materials in SetClothes.
            SLMA.UPool.MyPool.AddObject("Bastion_Helmet", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]
                ["Misc_Mask001"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_deflectbastion"), 38023503);
            // Both shoulder entries copy the same pad, so SetClothes can turn one 90° and the
            // other -90°.
            SLMA.UPool.MyPool.AddObject("Bastion_Shoulder", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Ancient_ShoulderPad001"],
                true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_deflectbastion"), 380355323);
            SLMA.UPool.MyPool.AddObject("Bastion_ShoulderFlipped", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Ancient_ShoulderPad001"],
                true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_deflectbastion"), 480355323);
            SLMA.UPool.MyPool.AddObject("GodslayerHelmet", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["clothes"]["Misc_Mask001"],
                true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 38023504);

            comment = @"-------------------------------------------------------------- Slice Effect --------------------------------------------------------------";
            // Registered last. SetMoves uses this pooled effect for the fear move's slice, and
            // SetEffects tunes it.
            SLMA.UPool.MyPool.AddObject("Eff_EternalSlash", (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["effects"]
                ["E_Shogun_Slash"], true, UnityEngine.HideFlags.DontSave, Utility.LoadBundleTextureToSprite("icon_godslayer"), 0);
        }
        /// <summary>
        /// Rewrites three pooled weapons. Every branch uses melee and never reads range, team, unit
        /// or db, so the branches need a non-null melee.
        /// </summary>
        public static void SetWeapon(GameObject weapon, Team team, Unit unit, MeleeWeapon melee, RangeWeapon range, LandfallContentDatabase db)
        {
            //KatanaGodslayer
            if (weapon == SLMA.UPool.MyPool.GetObject("VengriefBlade"))
            {
                // The weapon is made 1.6 times larger, and the reach multiplies by 4: a maxRange
                // of 1 becomes 4.
                weapon.transform.localScale = weapon.transform.localScale * 1.6f;
                melee.maxRange = melee.maxRange * 4f;
                melee.curveForce = melee.curveForce * 2f;
                melee.attackSpeedM = melee.attackSpeedM * 1.2f;
                melee.internalCooldown = 2f;
                melee.SoundRef = "Effects/Slice";
                melee.requiredPowerToParry = 1000f;
                melee.requiredPowerToParry = float.PositiveInfinity;
                // The trail width starts at 0, peaks at 0.75 halfway through the swing, and falls
                // back to 0 at the end, so the trail tapers at both ends.
                AnimationCurve SwordTrailWidthCurve = new AnimationCurve();
                SwordTrailWidthCurve.AddKey(0f, 0f);
                SwordTrailWidthCurve.AddKey(0.5f, 0.75f);
                SwordTrailWidthCurve.AddKey(1f, 0f);
                weapon.AddComponent<SwordTwirl>();
                SlayerTrail slayerTrail = weapon.AddComponent<SlayerTrail>();
                slayerTrail.animationCurve = SwordTrailWidthCurve;
                slayerTrail.swingMaterialGlobe = new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]
                    ["M_viking_ice_Transparent"]) { color = new Color(2, 0, 2, 0.75f) };
                slayerTrail.swingMaterialCenter = new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]
                    ["CompleteBlack"]);
                // ignoreDissarm is turned on for the sword's Holdable.
                weapon.GetComponentInChildren<Holdable>().ignoreDissarm = true;
                weapon.GetComponentInChildren<CollisionWeapon>().damage = 2200f;
                // With ignoreTeamMates false, hits on allies still land, and teamDamage is set to
                // 0.3.
                weapon.GetComponentInChildren<CollisionWeapon>().teamDamage = 0.3f;
                weapon.GetComponentInChildren<CollisionWeapon>().onImpactForce = weapon.GetComponentInChildren<CollisionWeapon>().onImpactForce * 1.8f;
                weapon.GetComponentInChildren<CollisionWeapon>().impactMultiplier = 1.8f;
                weapon.GetComponentInChildren<CollisionWeapon>().ignoreTeamMates = false;
                weapon.GetComponentInChildren<CollisionWeapon>().screenShakeMultiplier = weapon.GetComponentInChildren<CollisionWeapon>().screenShakeMultiplier * 2.3f;
                weapon.GetComponentInChildren<CollisionWeapon>().hitFasterAfterDealDamage = true;
                //Dark Flame Master
                weapon.GetComponentInChildren<MeleeWeaponAddEffect>().EffectPrefab =
                    ((GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["effects"]["14_E_DarkKingFire"]).GetComponentInChildren<DamageOverTimeEffect>();
                // Both the hit effect and the object effect get the DamageOverTimeEffect from the
                // 14_E_DarkKingFire effect prefab. The FlamingSword copy must contain both
                // components.
                weapon.GetComponentInChildren<AddObjectEffect>().EffectPrefab =
                    ((GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["effects"]["14_E_DarkKingFire"]).GetComponentInChildren<DamageOverTimeEffect>();

                //Slash Animations
                s.DeepCopyOf(weapon.AddComponent<WeaponForceAnimation>(),
                    ((GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["weapons"]["shogunSword"]).GetComponentInChildren<WeaponForceAnimation>());
                // New curves filled by s.DeepCopyOf from the first animation of shogunSword's
                // WeaponForceAnimation. They go into the single SpellAnimation built below.
                AnimationCurve rangeMultiplierCurve1 = new AnimationCurve();
                s.DeepCopyOf(rangeMultiplierCurve1,
                    ((GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["weapons"]["shogunSword"]).GetComponentInChildren<WeaponForceAnimation>()
                    .animations[0].rangeMultiplierCurve);
                AnimationCurve rigAnimationCurve1 = new AnimationCurve();
                s.DeepCopyOf(rigAnimationCurve1,
                    ((GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["weapons"]["shogunSword"]).GetComponentInChildren<WeaponForceAnimation>()
                    .animations[0].rigAnimationCurve);

                // A single left-rig animation that keeps setting its direction to Up, with no
                // delay and a rig force of 300.
                SpellAnimation[] spellAnimationArray = new SpellAnimation[1]
                {
                    new SpellAnimation
                    {
                        rangeMultiplierCurve = rangeMultiplierCurve1,
                        rigAnimationCurve = rigAnimationCurve1,
                        animationRig = SpellAnimation.AnimationRig.Left,
                        setDirectionContinious = true,
                        animationDirection = RangeWeapon.SpawnRotation.Up,
                        animationDelay = 0f,
                        rigAnimationForce = 300f
                    }
                };
                // Replaces the whole animation list with the one built above.
                weapon.GetComponentInChildren<WeaponForceAnimation>().animations = spellAnimationArray;
                //Model
                Material[] swordMats = new Material[]
                {
                    (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["CompleteBlack"],
                    (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["Slice_Neon"],
                    new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]
                      ["M_Crusader_Metal001"]){ color = new Color(0.14f,0.14f, 0.14f) },
                    (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["CompleteBlack"],
                    new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]
                      ["M_Crusader_Metal001"]){ color = new Color(0.14f,0.14f, 0.14f) },
                    (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["Slice_Neon"],
                    (Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["Slice_Neon"]
                };
                // A tinted copy of fire3 for the sword's particles, leaving the shared fire3
                // material unchanged.
                Material mat = new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["fire3"]);
                mat.color = new Color(0.1f, 0, 0.1f);
                mat.SetColor("_EmissionColor", new Color(0.1f, 0, 0.1f));
                // FindChild returns null if no child named CP_Crusader_King_Sword exists directly
                // under the weapon, and the call then throws.
                foreach (var rend in weapon.transform.FindChild("CP_Crusader_King_Sword").gameObject.GetComponentsInChildren<Renderer>())
                {
                    // Every MeshFilter under each renderer takes the katana mesh, found on the
                    // Katana prefab at Scaler/CP_Asia_Katana001.
                    foreach (var filter in rend.gameObject.GetComponentsInChildren<MeshFilter>())
                        filter.mesh = ((GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["weapons"]["Katana"]).transform.FindChild("Scaler")
                            .gameObject.transform.FindChild("CP_Asia_Katana001").gameObject.GetComponentInChildren<MeshFilter>().mesh;
                    // Absolute scale of 10 on each renderer object, plus a -90 ChangeRotation on
                    // y.
                    rend.gameObject.transform.localScale = new Vector3(10f, 10f, 10f);
                    rend.gameObject.AddComponent<ChangeRotation>().yscale = -90;
                    // The seven-slot array is shared by every renderer of the sword model.
                    rend.materials = swordMats;
                }
                foreach (ParticleSystem particleSystem in weapon.GetComponentsInChildren<ParticleSystem>())
                {
                    // A negative start speed sends particles in the opposite direction to the
                    // emitter's usual one.
                    particleSystem.startSpeed = -120f;
                    particleSystem.startLifetime = 2f;
                    particleSystem.gravityModifier = -0.5f;
                    particleSystem.startColor = new Color(0.2f, 0, 0.2f);
                    // Particle objects shrink to 0.04 of their current scale, so repeated passes
                    // keep shrinking them.
                    particleSystem.gameObject.transform.localScale = particleSystem.gameObject.transform.localScale * 0.04f;
                }
                foreach (ParticleSystemRenderer particleSystem in weapon.GetComponentsInChildren<ParticleSystemRenderer>())
                {
                    // Stretched billboards draw each particle drawn out along its motion, and all
                    // of them use the dark fire copy.
                    particleSystem.renderMode = ParticleSystemRenderMode.Stretch;
                    particleSystem.material = mat;
                }
            }
            // Bastion's tower shield: made twelve times larger, given much longer reach and
            // heavier impact, fitted with a bundle mesh, and stripped of team colour.
            if (weapon == SLMA.UPool.MyPool.GetObject("BastionGate_Shield"))
            {
                weapon.transform.localScale = Vector3.one * 12f;
                melee.maxRange *= 8f;
                melee.curveForce *= 5f;
                melee.internalCooldown = 2f;
                // 2000 × 500 × 300000000 comes to 3E+14, the parry threshold for this shield. The
                // same product is used for VFX_SacriteGuard.
                melee.requiredPowerToParry = 2000F * 500F * 300000000f;
                // The shield can deal damage outside its swing, so contact alone can hurt enemies.
                melee.canDealDamageOutSideOfSwing = true;
                weapon.AddComponent<SurfaceDeflect>();
                weapon.GetComponentInChildren<Holdable>().ignoreDissarm = true;
                weapon.GetComponentInChildren<CollisionWeapon>().damage = 5000f;
                weapon.GetComponentInChildren<CollisionWeapon>().onImpactForce *= 6f;
                weapon.GetComponentInChildren<CollisionWeapon>().impactMultiplier *= 6f;
                weapon.GetComponentInChildren<CollisionWeapon>().ignoreTeamMates = true;
                weapon.GetComponentInChildren<CollisionWeapon>().screenShakeMultiplier *= 1.2f;

                // Each time this component fires, it spawns the samurai giant's explosion at the
                // weapon's position.
                MeleeWeaponSpawn meVFXLong = weapon.AddComponent<MeleeWeaponSpawn>();
                meVFXLong.objectToSpawn = (GameObject)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["explosions"]["E_ExplosionSamuraiGiant"];
                meVFXLong.pos = MeleeWeaponSpawn.Pos.loc;

                //materials
                Material[] matsWeap = new Material[]
                {

                        new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]
                          ["M_Crusader_Metal001"]){ color = new Color(0.14f,0.14f, 0.14f) },
                        new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]
                          ["M_Crusader_Metal001"]){ color = new Color(0.23f,0.23f, 0.23f) },
                        new Material(Shader.Find("Standard")){color = new Color(0.3f,0.3f,0.3f)}
                };
                // All mesh renderers share one three-slot material array.
                foreach (MeshRenderer part in weapon.GetComponentsInChildren<MeshRenderer>())
                    part.materials = matsWeap;

                //Model
                MeshFilter[] meshes = weapon.gameObject.GetComponentsInChildren<MeshFilter>();
                for (int i = 0; i < meshes.Length; i++)
                {
                    // Contains is case-sensitive, so only objects whose names include the exact
                    // text "LOD" get the new mesh and transform.
                    if (meshes[i].gameObject.name.Contains("LOD"))
                    {
                        meshes[i].gameObject.transform.localScale = Vector3.one * 1.2f;
                        meshes[i].gameObject.AddComponent<ChangeRotation>().xscale = 295;
                        meshes[i].gameObject.AddComponent<ChangePosition>().zscale = 0.15f;
                        meshes[i].mesh = Utility.LoadBundleGameObject("BastionShield").gameObject.GetComponentInChildren<MeshFilter>().mesh;
                    }
                }

                //Remove team colors
                foreach (TeamColor TC in weapon.GetComponentsInChildren<TeamColor>())
                {
                    // Team colour components are destroyed at the end of the frame, so the shield
                    // keeps the materials set above.
                    UnityEngine.Object.Destroy(TC);
                }
            }

            // The shield copy that Bastion's block moves use as their block effect. Hands,
            // rigidbody and holdable are removed, it is given a lifetime, it deals no damage, and
            // it gets a transparent purple look.
            if (weapon == SLMA.UPool.MyPool.GetObject("VFX_SacriteGuard"))
            {
                // Each of the four hand marker types must be present in the copy, or the
                // .gameObject call on null throws.
                UnityEngine.Object.Destroy(weapon.GetComponentInChildren<HandLeftAlternative>().gameObject);
                UnityEngine.Object.Destroy(weapon.GetComponentInChildren<HandRightAlternative>().gameObject);
                UnityEngine.Object.Destroy(weapon.GetComponentInChildren<HandLeft>().gameObject);
                UnityEngine.Object.Destroy(weapon.GetComponentInChildren<HandRight>().gameObject);
                UnityEngine.Object.Destroy(weapon.GetComponentInChildren<Rigidbody>());
                UnityEngine.Object.Destroy(weapon.GetComponentInChildren<Holdable>());
                weapon.transform.localScale = new Vector3(4f, 4f, 4f);
                melee.requiredPowerToParry = 2000F * 500F * 300000000f;
                // RemoveAfterSeconds removes the effect object after 3 seconds.
                weapon.AddComponent<RemoveAfterSeconds>().seconds = 3f;
                // With damage set to 0, the effect does no harm even though ignoreTeamMates is
                // false.
                weapon.GetComponentInChildren<CollisionWeapon>().damage = 0f;
                weapon.GetComponentInChildren<CollisionWeapon>().ignoreTeamMates = false;
                weapon.GetComponentInChildren<CollisionWeapon>().screenShakeMultiplier *= 1.2f;
                // The copy's own BlockMove is given this same pooled object as its slice effect.
                weapon.GetComponentInChildren<BlockMove>().sliceEffect = SLMA.UPool.MyPool.GetObject("VFX_SacriteGuard");

                foreach (BoxCollider boxCollider in weapon.gameObject.GetComponentsInChildren<BoxCollider>())
                {
                    boxCollider.gameObject.AddComponent<SurfaceDeflect>();
                }
                // shrink is set on every RemoveAfterSeconds in the hierarchy, including the one
                // added above.
                foreach (RemoveAfterSeconds remove in weapon.GetComponentsInChildren<RemoveAfterSeconds>())
                {
                    remove.shrink = true;
                }

                Material mat = new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["M_viking_ice_Transparent"])
                { color = new Color(0.15f, 0, 0.15f, 0.75f) };
                foreach (Renderer rend in weapon.GetComponentsInChildren<Renderer>())
                {
                    // Four slots on every renderer all point to the one transparent material.
                    rend.materials = new Material[]
                    {
                        mat, mat, mat, mat
                    };
                }
            }
        }
        /// <summary>
        /// Tunes the pooled slash effect that SetMoves attaches to Godslayer's fear move. Other
        /// effects are left as they are.
        /// </summary>
        public static void SetEffects(GameObject effect)
        {
            if (effect == SLMA.UPool.MyPool.GetObject("Eff_EternalSlash"))
            {
                //E_Shogun_Slash
                effect.gameObject.transform.localScale = Vector3.one * 3;
                // Removing UnitDontWalkFor and FreezeBody takes these components out of the slash
                // effect.
                UnityEngine.Object.Destroy(effect.GetComponentInChildren<UnitDontWalkFor>());
                UnityEngine.Object.Destroy(effect.GetComponentInChildren<FreezeBody>());
                // A copy of Slice is tinted purple, with a matching emission colour, so the shared
                // Slice material is not altered.
                Material mat = new Material((Material)((Dictionary<string, Dictionary<string, object>>)SLMALoader.SDic)["materials"]["Slice"]);
                mat.color = new Color(0.15f, 0, 0.15f);
                mat.SetColor("_EmissionColor", new Color(0.15f, 0, 0.15f));
                effect.GetComponentInChildren<MeshRenderer>().material = mat;
                // Fires after 0.01 seconds and is removed after 1 second. The damage-over-time
                // parameters are set to 0.1 seconds.
                effect.GetComponentInChildren<DelayEvent>().delay = 0.01f;
                effect.GetComponentInChildren<RemoveAfterSeconds>().seconds = 1f;
                effect.GetComponentInChildren<DamageOverTimeEffect>().effectTime = 0.1f;
                effect.GetComponentInChildren<DamageOverTimeEffect>().effectDuration = 0.1f;
                // Each stack deals 500 damage, and the multiplier is 1.2.
                effect.GetComponentInChildren<DamageOverTimeEffect>().damagePerStack = 500f;
                effect.GetComponentInChildren<DamageOverTimeEffect>().damageMultiplier = 1.2f;

                foreach (ParticleSystem particleSystem in effect.GetComponentsInChildren<ParticleSystem>())
                    particleSystem.startColor = new Color(0.05f, 0, 0.05f);
            }
        }
        /// <summary>
        /// Loads the named manifest resource of this assembly as an asset bundle into the shared
        /// field. A second call overwrites the field.
        /// </summary>
        public static void LoadBundle(string assetBundleName)
        {
            // GetManifestResourceStream returns null when no embedded resource has exactly this
            // name.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assetBundleName))
            {
                // The stream is disposed when the using block ends.
                bundle = AssetBundle.LoadFromStream(stream);
            }
        }
    }
}
