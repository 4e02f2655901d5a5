/*
 * Builds a playable survivor by cloning the Mercenary body prefab, then gives it new stats, a
 * single borrowed skin, four custom skills, an AI master and a component that attaches extra
 * display models at spawn. MentalSetup fixes the order: TheSurvivor fills MentalBody, and then
 * SkillSetup and CreateMaster both read it. Results go into the shared PackLoader lists
 * (survivorDefs, bodyPrefabs, masterPrefabs) and are not registered here directly. Each skill slot
 * is built the same way: a SkillDef, a new GenericSkill, a one-variant SkillFamily attached by
 * reflection, and then the variant is filled in.
 */
using EntityStates.BrotherMonster;
using EntityStates.BrotherMonster.WeaponSlam;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.Skills;
using System;
using UnityEngine;

namespace SELDANOR
{
    public static class PackMental
    {
        /// <summary>
        /// Cloned body prefab created by TheSurvivor. It stays null until that runs, and every
        /// later setup step dereferences it.
        /// </summary>
        public static GameObject MentalBody;
        /// <summary>
        /// The stock Mercenary display prefab, loaded and used as is without being cloned.
        /// </summary>
        public static GameObject MentalDisplay;
        /// <summary>
        /// AI master clone whose bodyPrefab points at MentalBody, so the AI controls this
        /// survivor's body.
        /// </summary>
        public static GameObject MentalGanger;

        /// <summary>
        /// The order matters: the skill setups and CreateMaster read MentalBody, so calling them
        /// before TheSurvivor would throw on a null prefab.
        /// </summary>
        internal static void MentalSetup()
        {
            TheSurvivor();
            SkillSetup();
            CreateMaster();
        }

        internal static void TheSurvivor()
        {
            // The clone is registered for networking right away so that spawned copies can be
            // synced. The source MercBody prefab itself is left unchanged.
            MentalBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody"), "Mental_survivor");
            PrefabAPI.RegisterNetworkPrefab(MentalBody);
            // Turning off hit stun means SetStateOnHurt no longer forces the stunned state when
            // this body takes damage.
            MentalBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            MentalBody.tag = "Player";

            // Takes the skin at index 1 of the Mercenary's skin list. This needs the source
            // controller to have at least two skins, or the indexer throws.
            var skin = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1];
            // Replaces the clone's whole skin array with that one skin, so it becomes the only
            // choice, at index 0.
            MentalBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[] { skin };

            MentalDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/MercDisplay");
            CharacterBody bodyComponent = MentalBody.GetComponent<CharacterBody>();
            bodyComponent.name = "The Mentalist";
            bodyComponent.baseNameToken = "The Mentalist";
            // Plain assignment, not a bitwise OR, so any flags the Mercenary clone had are cleared
            // and only ImmuneToExecutes remains.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.baseMaxHealth = 400f;
            bodyComponent.levelMaxHealth = 20f;
            bodyComponent.baseRegen = 6f;
            bodyComponent.levelRegen = 1f;
            bodyComponent.baseDamage = 4f;
            bodyComponent.levelDamage = 2f;
            bodyComponent.baseArmor = 100f;
            bodyComponent.baseJumpPower = 15f;
            bodyComponent.baseCrit = 5f;
            bodyComponent.levelCrit = 0.75f;
            bodyComponent.baseMoveSpeed = 8f;
            bodyComponent.baseAttackSpeed = 10f;
            bodyComponent.autoCalculateLevelStats = true;
            // The crosshair and the drop pod come from the Acrid body, while the model and skin
            // come from the Mercenary.
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;

            // Adds the display helper to the prefab, so every spawned instance runs its Start and
            // attaches the extra follower models.
            MentalBody.AddComponent<ApplyDef>();

            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "The_Mentalist";
            // The description and outro tokens are just two line breaks each, not localization
            // keys.
            survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivorDef.bodyPrefab = MentalBody;
            survivorDef.displayPrefab = MentalDisplay;
            survivorDef.outroFlavorToken = Environment.NewLine + Environment.NewLine;
            survivorDef.desiredSortPosition = 103f;
            // Only queued in PackLoader's lists here. Whatever consumes those lists has to run
            // after this method for the survivor to appear.
            PackLoader.survivorDefs.Add(survivorDef);
            PackLoader.bodyPrefabs.Add(MentalBody);
        }

        internal static void SkillSetup()
        {
            // Removes every GenericSkill inherited from the Mercenary, including those on
            // children. DestroyImmediate is used so that they are gone right away, before the four
            // new ones are added in the same call.
            var list = MentalBody.GetComponentsInChildren<GenericSkill>();
            for (int i = 0; i < list.Length; i++)
            {
                UnityEngine.Object.DestroyImmediate(list[i]);
            }

            SkillLocator skillLocator = MentalBody.GetComponent<SkillLocator>();

            // Each setup assigns one SkillLocator slot. The calls are independent of each other
            // but must follow the removal loop above.
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }

        internal static void PrimarySetup()
        {
            SkillLocator skillLocator = MentalBody.GetComponent<SkillLocator>();

            SkillDef skilldef = ScriptableObject.CreateInstance<SkillDef>();
            skilldef.activationState = new EntityStates.SerializableEntityStateType(typeof(MainSword.Primary));
            skilldef.activationStateMachineName = "Weapon";
            // With every stock value at 0 and no recharge, the skill works off no stock count, and
            // mustKeyPress false lets it repeat while held. Priority Any lets almost any other
            // state interrupt it.
            skilldef.baseMaxStock = 0;
            skilldef.baseRechargeInterval = 0f;
            skilldef.beginSkillCooldownOnSkillEnd = false;
            skilldef.canceledFromSprinting = false;
            skilldef.fullRestockOnAssign = true;
            skilldef.interruptPriority = EntityStates.InterruptPriority.Any;
            skilldef.isCombatSkill = true;
            skilldef.mustKeyPress = false;
            skilldef.cancelSprintingOnActivation = false;
            skilldef.rechargeStock = 0;
            skilldef.requiredStock = 0;
            skilldef.stockToConsume = 0;

            // Borrows the icon from the default SkillDef of the Artificer body's second
            // GenericSkill, index 1, on the component list of the root object.
            skilldef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
            skilldef.skillDescriptionToken = "Casts a energy aura zaps enemys around it";
            skilldef.skillName = "Aura Of Energy";
            skilldef.skillNameToken = "Aura Of Energy";


            // The SkillDef is registered before it goes into the family, so the loadout system
            // knows it when the family is registered.
            LoadoutAPI.AddSkillDef(skilldef);

            // The new GenericSkill sits on the root object and starts without a family.
            skillLocator.primary = MentalBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();

            // The array is sized at one and left empty until after registration. This works
            // because the family is registered by reference, so filling variants[0] later changes
            // the registered object.
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            // The family is written to the private field _skillFamily by reflection, and the
            // skillFamily read on the next line is used to fill in the variant.
            Reflection.SetFieldValue<SkillFamily>(skillLocator.primary, "_skillFamily", newFamily);

            SkillFamily skillFamily = skillLocator.primary.skillFamily;

            // The viewable node is named from the skill name token, with no children, so the
            // loadout has one unlock entry for this single variant.
            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skilldef,
                viewableNode = new ViewablesCatalog.Node(skilldef.skillNameToken, false, null)
            };
        }
        internal static void SecondarySetup()
        {
            SkillLocator skillLocator = MentalBody.GetComponent<SkillLocator>();

            SkillDef skilldef = ScriptableObject.CreateInstance<SkillDef>();
            skilldef.activationState = new EntityStates.SerializableEntityStateType(typeof(MainSword.Secondary));
            skilldef.activationStateMachineName = "Weapon";
            skilldef.baseMaxStock = 0;
            skilldef.baseRechargeInterval = 0f;
            skilldef.beginSkillCooldownOnSkillEnd = false;
            skilldef.canceledFromSprinting = false;
            skilldef.fullRestockOnAssign = true;
            // PrioritySkill is used instead of Any, so this state resists more interruptions than
            // the primary does.
            skilldef.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            skilldef.isCombatSkill = true;
            skilldef.mustKeyPress = false;
            skilldef.cancelSprintingOnActivation = false;
            skilldef.rechargeStock = 0;
            skilldef.requiredStock = 0;
            skilldef.stockToConsume = 0;

            // Uses the icon of the Captain body's first skill, index 0.
            skilldef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            skilldef.skillDescriptionToken = "Casts a chaos aura slows enemys around it while slightly lifting you upwards on consant attack mid jump";
            skilldef.skillName = "Aura Of Chaos";
            skilldef.skillNameToken = "Aura Of Chaos";


            LoadoutAPI.AddSkillDef(skilldef);

            skillLocator.secondary = MentalBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();

            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue<SkillFamily>(skillLocator.secondary, "_skillFamily", newFamily);

            SkillFamily skillFamily = skillLocator.secondary.skillFamily;

            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skilldef,
                viewableNode = new ViewablesCatalog.Node(skilldef.skillNameToken, false, null)
            };
        }

        internal static void UtilitySetup()
        {
            SkillLocator skillLocator = MentalBody.GetComponent<SkillLocator>();

            SkillDef skilldef = ScriptableObject.CreateInstance<SkillDef>();
            // Reuses the Huntress blink state as the utility skill, running it on the "Weapon"
            // state machine like the other three.
            skilldef.activationState = new EntityStates.SerializableEntityStateType(typeof(EntityStates.Huntress.BlinkState));
            skilldef.activationStateMachineName = "Weapon";
            skilldef.baseMaxStock = 1;
            // There is one charge with a 1.5 second recharge. Since beginSkillCooldownOnSkillEnd
            // is true, the 1.5 seconds start counting only when the blink state ends, not when it
            // starts.
            skilldef.baseRechargeInterval = 1.5f;
            skilldef.beginSkillCooldownOnSkillEnd = true;
            skilldef.canceledFromSprinting = false;
            skilldef.fullRestockOnAssign = true;
            skilldef.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            skilldef.isCombatSkill = false;
            // mustKeyPress requires a fresh press for each blink, so holding the key does not
            // chain them.
            skilldef.mustKeyPress = true;
            // Using the blink stops sprinting, unlike the two aura skills.
            skilldef.cancelSprintingOnActivation = true;
            skilldef.rechargeStock = 1;
            skilldef.requiredStock = 1;
            skilldef.stockToConsume = 1;

            // Icon taken from the Commando body's second GenericSkill, index 1.
            skilldef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
            skilldef.skillDescriptionToken = "Casts a energy aura zaps enemys around it";
            skilldef.skillName = "Frame of Mind";
            skilldef.skillNameToken = "Frame of Mind";


            LoadoutAPI.AddSkillDef(skilldef);

            skillLocator.utility = MentalBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();

            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue<SkillFamily>(skillLocator.utility, "_skillFamily", newFamily);

            SkillFamily skillFamily = skillLocator.utility.skillFamily;

            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skilldef,
                viewableNode = new ViewablesCatalog.Node(skilldef.skillNameToken, false, null)
            };
        }

        internal static void SpecialSetup()
        {
            SkillLocator skillLocator = MentalBody.GetComponent<SkillLocator>();

            SkillDef skilldef = ScriptableObject.CreateInstance<SkillDef>();
            skilldef.activationState = new EntityStates.SerializableEntityStateType(typeof(MainSword.Special));
            skilldef.activationStateMachineName = "Weapon";
            skilldef.baseMaxStock = 0;
            skilldef.baseRechargeInterval = 0f;
            skilldef.beginSkillCooldownOnSkillEnd = true;
            skilldef.canceledFromSprinting = false;
            // Unlike the other three, the stock is not refilled when the skill is assigned. With
            // all stock values at 0, this has no visible effect.
            skilldef.fullRestockOnAssign = false;
            skilldef.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            skilldef.isCombatSkill = true;
            skilldef.mustKeyPress = false;
            skilldef.cancelSprintingOnActivation = true;
            skilldef.rechargeStock = 0;
            skilldef.requiredStock = 0;
            skilldef.stockToConsume = 0;

            // Icon taken from the Artificer body's first GenericSkill, index 0.
            skilldef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            skilldef.skillDescriptionToken = "Casts a fire aura burns enemys around you";
            skilldef.skillName = "Aura Of Fire";
            skilldef.skillNameToken = "Aura Of Fire";


            LoadoutAPI.AddSkillDef(skilldef);

            skillLocator.special = MentalBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();

            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue<SkillFamily>(skillLocator.special, "_skillFamily", newFamily);

            SkillFamily skillFamily = skillLocator.special.skillFamily;

            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skilldef,
                viewableNode = new ViewablesCatalog.Node(skilldef.skillNameToken, false, null)
            };
        }

        internal static void CreateMaster()
        {
            // The third argument registers the clone as a network prefab right away, unlike the
            // body, which is registered in a separate call.
            MentalGanger = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/charactermasters/ClayBruiserMaster"), "MentallistMonsterMaster", true);
            // Links the master to the custom body, so the AI spawns and drives the Mentalist
            // instead of the Clay Templar body.
            MentalGanger.GetComponent<CharacterMaster>().bodyPrefab = MentalBody;

            PackLoader.masterPrefabs.Add(MentalGanger);
        }

        /// <summary>
        /// Runs on each spawned body and places the display models defined for the AffixRed
        /// equipment onto this model, whether or not that equipment is held.
        /// </summary>
        public class ApplyDef : MonoBehaviour
        {
            private CharacterModel model;
            private ChildLocator childLocator;
            public void Start()
            {
                // Both lookups search the children, since the model and its child locator sit
                // under the body's model transform and not on the root.
                this.model = base.GetComponentInChildren<CharacterModel>();
                this.childLocator = GetComponentInChildren<ChildLocator>();

                AddDef();
            }


            public void AddDef()
            {
                // Nothing happens when no CharacterModel is found. The display rule set and the
                // child locator are read only inside this check.
                if (model)
                {
                    var rule = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixRed);
                    // A group needs more than one rule, so at least two, to be applied. A group
                    // with exactly one rule places nothing, and any rules past index 1 are
                    // ignored.
                    if (rule.rules.Length > 1)
                    {
                        // Each rule names a bone or child by string. If the child locator cannot
                        // resolve that name, only that rule is skipped.
                        var trans = childLocator.FindChild(rule.rules[0].childName);
                        if (trans)
                        {
                            // Rule angles are Euler degrees, converted here to the rotation that
                            // Apply expects.
                            Apply(model, rule.rules[0].followerPrefab, trans, rule.rules[0].localPos, Quaternion.Euler(rule.rules[0].localAngles), rule.rules[0].localScale);
                        }
                        var secondTrans = childLocator.FindChild(rule.rules[1].childName);
                        if (secondTrans)
                        {
                            Apply(model, rule.rules[1].followerPrefab, secondTrans, rule.rules[1].localPos, Quaternion.Euler(rule.rules[1].localAngles), rule.rules[1].localScale);
                        }
                    }
                }
            }


            /// <summary>
            /// Instantiates the prefab as a child of the given parent and then applies the local
            /// offset, rotation and scale, so the follower moves with that bone.
            /// </summary>
            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {
                // The characterModel argument is not read in this method. Placement depends only
                // on the parent and the local transform values.
                var followerObject = UnityEngine.Object.Instantiate(prefab.gameObject, parent);
                followerObject.transform.localPosition = localPosition;
                followerObject.transform.localRotation = localRotation;
                followerObject.transform.localScale = localScale;

                // Some follower prefabs carry a LimbMatcher. Giving it this body's child locator
                // lets it find the limbs it should match. Prefabs without one skip this step.
                var limbMatcher = followerObject.GetComponent<LimbMatcher>();

                if (limbMatcher && childLocator)
                {
                    limbMatcher.SetChildLocator(childLocator);
                }
            }
        }
    }
}
