/*
 * Builds a playable survivor by cloning the Loader body prefab, giving it new stats and a single
 * skin, replacing every inherited skill slot with four new one-variant skill families, and cloning
 * an AI master that drives the same body. ThunderSetup fixes the order: TheSurvivor must run
 * first, because SkillSetup, the four slot setups and CreateMaster all read the static ThunderBody
 * it fills. The survivor def, body and master are only collected into PackLoader's lists here. A
 * nested MonoBehaviour added to the body attaches four item display models to each spawned
 * instance, placing them with the model's own display rules.
 */
using System;
using BepInEx;
using RoR2;
using R2API;
using BepInEx.Configuration;
using R2API.Utils;
using UnityEngine;
using UnityEngine.Networking;
using On;
using UnityEngine.AddressableAssets;
using EntityStates;
using RoR2.Skills;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using Rewired.ComponentControls.Effects;
using EntityStates.Merc;
using EntityStates.Huntress;

namespace SELDANOR
{
    public static class PackThunder
    {
        /// <summary>
        /// Cloned body prefab, shared by every setup method; null until TheSurvivor runs.
        /// </summary>
        public static GameObject ThunderBody;
        /// <summary>
        /// Points at the loaded Loader display prefab itself, not a clone, so the select screen
        /// shows Loader's display.
        /// </summary>
        public static GameObject ThunderDisplay;
        /// <summary>
        /// AI master clone whose bodyPrefab is ThunderBody; set by CreateMaster.
        /// </summary>
        public static GameObject Thunderganger;

        /// <summary>
        /// Order matters: SkillSetup and CreateMaster dereference ThunderBody, so calling them
        /// before TheSurvivor throws a NullReferenceException.
        /// </summary>
        internal static void ThunderSetup()
        {
            TheSurvivor();
            SkillSetup();
            CreateMaster();
        }

        internal static void TheSurvivor()
        {
            // Clones Loader under a new name and registers the clone as a network prefab so it can
            // be spawned on clients.
            ThunderBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody"), "Thunder_survivor");
            PrefabAPI.RegisterNetworkPrefab(ThunderBody);
            // Turns off both hit stun and freezing on the inherited SetStateOnHurt, so damage
            // never forces the body into those states.
            ThunderBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            ThunderBody.GetComponent<SetStateOnHurt>().canBeFrozen = false;
            ThunderBody.GetComponent<Evis>();
            ThunderBody.tag = "Player";

            // Replaces the skin list with one entry, Loader's skin at index 1, so only that skin
            // is offered; Loader must have at least two skins or this throws.
            ThunderBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[] {
                    Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1]
            };

            ThunderDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/LoaderDisplay");
            CharacterBody bodyComponent = ThunderBody.GetComponent<CharacterBody>();
            bodyComponent.name = "The Thunder";
            bodyComponent.baseNameToken = "The Thunder";
            // Assigning rather than OR-ing drops any flags inherited from Loader, leaving
            // ImmuneToExecutes as the only flag.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.baseMaxHealth = 400f;
            bodyComponent.levelMaxHealth = 20;
            bodyComponent.baseRegen = 5f;
            bodyComponent.levelRegen = 0.4f;
            bodyComponent.baseDamage = 6f;
            bodyComponent.levelDamage = 1f;
            bodyComponent.baseArmor = 70f;
            bodyComponent.baseJumpPower = 15f;
            bodyComponent.baseCrit = 5f;
            bodyComponent.levelCrit = 0.75f;
            bodyComponent.baseMoveSpeed = 10f;
            bodyComponent.baseAttackSpeed = 5f;
            bodyComponent.autoCalculateLevelStats = true;
            // Crosshair and move speed per level are copied from Loader and the drop pod from the
            // Croco body; each line reloads its source prefab by path.
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;
            // Added to the prefab, so every spawned copy runs ApplyDef.Start and gets the item
            // displays.
            ThunderBody.AddComponent<ApplyDef>();
           

            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "The_Thunder";
            // Description and outro tokens are just two line breaks, so there is no real
            // description or outro text.
            survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivorDef.bodyPrefab = ThunderBody;
            survivorDef.displayPrefab = ThunderDisplay;
            survivorDef.outroFlavorToken = Environment.NewLine + Environment.NewLine;
            survivorDef.desiredSortPosition = 119f;
            // Def and body are only queued in PackLoader's lists; nothing in this method hands
            // them to the game directly.
            PackLoader.survivorDefs.Add(survivorDef);
            PackLoader.bodyPrefabs.Add(ThunderBody);
        }
        internal static void SkillSetup()
        
        { 
            // Includes skills on child objects; every inherited GenericSkill is removed so only
            // the four added below remain.
            var genericSkills = ThunderBody.GetComponentsInChildren<GenericSkill>();
            for (int i = 0; i < genericSkills.Length; i++)
            {
                // DestroyImmediate removes the components at once, so the new GenericSkill
                // components added in the same call are the only ones present afterwards.
                UnityEngine.Object.DestroyImmediate(genericSkills[i]);
            }
            var component = ThunderBody.GetComponent<SkillLocator>();
            // Each slot setup adds one GenericSkill on the root and points one SkillLocator slot
            // at it; the four calls are independent of each other's order.
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }
         internal static void PrimarySetup()
        {
            SkillLocator skillLocator = ThunderBody.GetComponent<SkillLocator>();
            SkillDef NoPricePal = ScriptableObject.CreateInstance<SkillDef>();
            // Runs Thunderattacks.Primary3 on the body's "Weapon" state machine, the same machine
            // every slot in this class uses, so skills interrupt each other according to
            // interruptPriority.
            NoPricePal.activationState = new SerializableEntityStateType(typeof(Thunderattacks.Primary3));
            NoPricePal.activationStateMachineName = "Weapon";
            NoPricePal.baseMaxStock = 1;
            // One stock with no recharge delay and mustKeyPress false means holding the button
            // re-fires as soon as the state allows.
            NoPricePal.baseRechargeInterval = 0f;
            NoPricePal.beginSkillCooldownOnSkillEnd = false;
            NoPricePal.canceledFromSprinting = false;
            NoPricePal.fullRestockOnAssign = true;
            // Any lets every other skill on the Weapon machine cut this attack short.
            NoPricePal.interruptPriority = InterruptPriority.Any;
            NoPricePal.isCombatSkill = true;
            NoPricePal.mustKeyPress = false;
            NoPricePal.cancelSprintingOnActivation = true;
            NoPricePal.rechargeStock = 1;
            NoPricePal.requiredStock = 1;
            NoPricePal.stockToConsume = 1;
            // Borrows the icon from Bandit2's secondary family, variant index 1; that family needs
            // at least two variants.
            NoPricePal.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponentInChildren<SkillLocator>().secondary.skillFamily.variants[1].skillDef.icon;
            NoPricePal.skillDescriptionToken = $"The Thunder blow her energy cor onward";
            NoPricePal.skillName = $"Beam of energy";
            NoPricePal.skillNameToken = $"Beam of energy";
            // Registers the def with R2API's loadout system so the game's skill catalog knows it.
            LoadoutAPI.AddSkillDef(NoPricePal);
            skillLocator.primary = ThunderBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // Family starts with one empty slot; variant 0 is filled after registration, and
            // because the same array object is held by the family, the registered family sees it.
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            // GenericSkill has no public setter for its family, so the private _skillFamily field
            // is written through R2API reflection.
            Reflection.SetFieldValue<SkillFamily>(skillLocator.primary, "_skillFamily", skillFamily);
            // Reads back the family just stored; it is the same object created above, not a copy.
            SkillFamily skillFamily2 = skillLocator.primary.skillFamily;
            // The viewable node is keyed by the skill name token, so the loadout screen groups it
            // under that string.
            skillFamily2.variants[0] = new SkillFamily.Variant
            {
                skillDef = NoPricePal,
                viewableNode = new ViewablesCatalog.Node(NoPricePal.skillNameToken, false, null)
            };

      }

         internal static void SecondarySetup()
        {
            SkillLocator skillLocator = ThunderBody.GetComponent<SkillLocator>();
            SkillDef lightning = ScriptableObject.CreateInstance<SkillDef>();
            // Thunderattacks.Primary2 on the Weapon machine; PrioritySkill lets it interrupt the
            // primary, whose priority is Any.
            lightning.activationState = new SerializableEntityStateType(typeof(Thunderattacks.Primary2));
            lightning.activationStateMachineName = "Weapon";
            lightning.baseMaxStock = 1;
            // Cooldown of one second starts only when the state ends because
            // beginSkillCooldownOnSkillEnd is true, and mustKeyPress means each press fires once.
            lightning.baseRechargeInterval = 1f;
            lightning.beginSkillCooldownOnSkillEnd = true;
            lightning.canceledFromSprinting = false;
            lightning.fullRestockOnAssign = true;
            lightning.interruptPriority = InterruptPriority.PrioritySkill;
            lightning.isCombatSkill = true;
            lightning.mustKeyPress = true;
            lightning.cancelSprintingOnActivation = false;
            lightning.rechargeStock = 1;
            lightning.requiredStock = 1;
            lightning.stockToConsume = 1;
            // Icon comes from variant 0 of Bandit2's utility family.
            lightning.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponentInChildren<SkillLocator>().utility.skillFamily.variants[0].skillDef.icon;
            lightning.skillDescriptionToken = $"The Thunder emits an intese lightning strike";
            lightning.skillName = $"Thunderattacks";
            lightning.skillNameToken = $"Thunderattacks";
            LoadoutAPI.AddSkillDef(lightning);
            skillLocator.secondary = ThunderBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            Reflection.SetFieldValue<SkillFamily>(skillLocator.secondary, "_skillFamily", skillFamily);
            skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = lightning,
                viewableNode = new ViewablesCatalog.Node(lightning.skillNameToken, false, null)
            };

        }

        internal static void UtilitySetup()
        {
            SkillLocator skillLocator = ThunderBody.GetComponent<SkillLocator>();
            SkillDef charge = ScriptableObject.CreateInstance<SkillDef>();
            // Reuses the Huntress BlinkState for a forward dash, run on this body's Weapon
            // machine.
            charge.activationState = new SerializableEntityStateType(typeof(EntityStates.Huntress.BlinkState));
            charge.activationStateMachineName = "Weapon";
            charge.baseMaxStock = 1;
            charge.baseRechargeInterval = 1f;
            charge.beginSkillCooldownOnSkillEnd = true;
            charge.canceledFromSprinting = false;
            charge.fullRestockOnAssign = true;
            charge.interruptPriority = InterruptPriority.PrioritySkill;
            // Marked non-combat, and sprint is cancelled when the dash starts.
            charge.isCombatSkill = false;
            charge.mustKeyPress = true;
            charge.cancelSprintingOnActivation = true;
            charge.rechargeStock = 1;
            charge.requiredStock = 1;
            charge.stockToConsume = 1;
            // Icon from the default skill of the third GenericSkill component (index 2) on the
            // Huntress root object; fewer than three components would throw.
            charge.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/HuntressBody").GetComponents<GenericSkill>()[2].skillFamily.defaultSkillDef.icon;
            charge.skillDescriptionToken = $"The Thunder shifts onward";
            charge.skillName = $"EnergyCurrent";
            // Name token differs from skillName, and the viewable node below uses this token.
            charge.skillNameToken = $"Energy Corrent";
            LoadoutAPI.AddSkillDef(charge);
            skillLocator.utility = ThunderBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            Reflection.SetFieldValue<SkillFamily>(skillLocator.utility, "_skillFamily", skillFamily);
            skillLocator.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = charge,
                viewableNode = new ViewablesCatalog.Node(charge.skillNameToken, false, null)
            };

        }
        internal static void SpecialSetup()
        {
            SkillLocator skillLocator = ThunderBody.GetComponent<SkillLocator>();
            SkillDef infusion = ScriptableObject.CreateInstance<SkillDef>();
            // Thunderattacks.Clap2 with a 15 second recharge that starts when the state ends.
            infusion.activationState = new SerializableEntityStateType(typeof(Thunderattacks.Clap2));
            infusion.activationStateMachineName = "Weapon";
            infusion.baseMaxStock = 1;
            infusion.baseRechargeInterval = 15f;
            infusion.beginSkillCooldownOnSkillEnd = true;
            infusion.canceledFromSprinting = false;
            // fullRestockOnAssign false means the single stock is not refilled when the skill is
            // assigned, unlike the other three slots.
            infusion.fullRestockOnAssign = false;
            infusion.interruptPriority = InterruptPriority.PrioritySkill;
            infusion.isCombatSkill = true;
            infusion.mustKeyPress = false;
            infusion.cancelSprintingOnActivation = false;
            infusion.rechargeStock = 1;
            infusion.requiredStock = 1;
            infusion.stockToConsume = 1;
            // Icon from the default skill of the fifth GenericSkill component (index 4) on the
            // Croco root object.
            infusion.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponents<GenericSkill>()[4].skillFamily.defaultSkillDef.icon;
            infusion.skillDescriptionToken = $"The Thunder infuse herself with electrigty to gain more power";
            infusion.skillName = $"Electric Infusion";
            infusion.skillNameToken = $"Electric Infusion";
            LoadoutAPI.AddSkillDef(infusion);
            skillLocator.special = ThunderBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            Reflection.SetFieldValue<SkillFamily>(skillLocator.special, "_skillFamily", skillFamily);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = infusion,
                viewableNode = new ViewablesCatalog.Node(infusion.skillNameToken, false, null)
            };
        }


        internal static void CreateMaster()
        {
            // Clones the ClayBruiserMaster prefab with network registration on, keeping its AI
            // setup, then swaps its body so the AI spawns this survivor.
            Thunderganger = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/charactermasters/ClayBruiserMaster"), "ThunderMonsterMaster", true);
            Thunderganger.GetComponent<CharacterMaster>().bodyPrefab = ThunderBody;
            PackLoader.masterPrefabs.Add(Thunderganger);
        }
        /// <summary>
        /// Per-instance helper that, once the body spawns, attaches display models for four fixed
        /// items using the model's own display rules.
        /// </summary>
        public class ApplyDef : MonoBehaviour
        {
            /// <summary>
            /// Both are looked up once in Start and reused by every AddDef method and by Apply.
            /// </summary>
            CharacterModel model;
            ChildLocator childLocator;

            /// <summary>
            /// Each AddDef runs independently; one finding no rule does not stop the others.
            /// </summary>
            public void Start()
            {
                model = GetComponentInChildren<CharacterModel>();
                childLocator = GetComponentInChildren<ChildLocator>();
                AddDef();
                AddDef2();
                AddDef3();
                AddDef4();
            }

            public void AddDef()
            {
                // A missing CharacterModel skips this display entirely.
                if (model)
                {
                    // Uses the model's own rule set, so positions and bones match the cloned
                    // Loader rig.
                    DisplayRuleGroup rep = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.CritGlasses);
                    // Only the first rule of the group is used, even when the group has more.
                    if (rep.rules.Length > 0)
                    {
                        Transform transform = childLocator.FindChild(rep.rules[0].childName);
                        Apply(model, rep.rules[0].followerPrefab, transform, rep.rules[0].localPos, Quaternion.Euler(rep.rules[0].localAngles), rep.rules[0].localScale);
                    }
                }
            }
            public void AddDef2()
            {
                if (model)
                {
                    // The elite affix group is placed with two rules instead of one.
                    DisplayRuleGroup rep = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixRed);
                    // Needs at least two rules: a group with exactly one rule places nothing, and
                    // with three only rules 0 and 1 are placed.
                    if (rep.rules.Length > 1)
                    {
                        Transform transform = childLocator.FindChild(rep.rules[0].childName);
                        // Each half is placed only if its bone name is found, so one missing bone
                        // still lets the other model appear.
                        if (transform)
                        {
                            Apply(model, rep.rules[0].followerPrefab, transform, rep.rules[0].localPos, Quaternion.Euler(rep.rules[0].localAngles), rep.rules[0].localScale);
                        }
                        Transform transform2 = childLocator.FindChild(rep.rules[1].childName);
                        if (transform2)
                        {
                            Apply(model, rep.rules[1].followerPrefab, transform2, rep.rules[1].localPos, Quaternion.Euler(rep.rules[1].localAngles), rep.rules[1].localScale);
                        }
                    }

                }
            }
            public void AddDef3()
            {
                if (model)
                {
                    // Same single-rule placement as AddDef, for the GhostOnKill display.
                    DisplayRuleGroup rep = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.GhostOnKill);
                    if (rep.rules.Length > 0)
                    {
                        Transform transform = childLocator.FindChild(rep.rules[0].childName);
                        Apply(model, rep.rules[0].followerPrefab, transform, rep.rules[0].localPos, Quaternion.Euler(rep.rules[0].localAngles), rep.rules[0].localScale);
                    }
                }
            }
            public void AddDef4()
            {
                if (model)
                {
                    // Same single-rule placement for the Dagger display.
                    DisplayRuleGroup rep = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.Dagger);
                    if (rep.rules.Length > 0)
                    {
                        Transform transform = childLocator.FindChild(rep.rules[0].childName);
                        Apply(model, rep.rules[0].followerPrefab, transform, rep.rules[0].localPos, Quaternion.Euler(rep.rules[0].localAngles), rep.rules[0].localScale);
                    }
                }
            }

            /// <summary>
            /// Shared placement step; characterModel is accepted but not read, all positioning goes
            /// through parent and the local pose.
            /// </summary>
            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {

                // Instantiating with a parent makes the local values below relative to that bone.
                GameObject gameObject = Instantiate(prefab.gameObject, parent);
                gameObject.transform.localPosition = localPosition;
                gameObject.transform.localRotation = localRotation;
                gameObject.transform.localScale = localScale;
                // Display models with a LimbMatcher get the body's ChildLocator so they can follow
                // the limbs they match; without a locator this step is skipped.
                LimbMatcher component = gameObject.GetComponent<LimbMatcher>();
                if (component && childLocator)
                {
                    component.SetChildLocator(childLocator);
                }
            }
           
        }
    }   
}
