/*
 * Builds a playable survivor by cloning the stock mage body prefab, retuning its stats and flags,
 * replacing its skills with four new single-variant skill families, and cloning an AI master that
 * drives the new body. NecroSetup runs TheSurvivor, SkillSetup and CreateMaster in that order, and
 * the order matters: the static NecroBody field is created by TheSurvivor and then read by every
 * skill setup method and by CreateMaster. Finished objects are collected into PackLoader's
 * survivor, body and master lists. The nested ApplyDef component rides on the body and, when each
 * instance starts, attaches item display models taken from the character model's own item display
 * rule set.
 */
using R2API;
using RoR2;
using RoR2.Skills;
using System;
using UnityEngine;
using UnityEngine.Networking;

using EntityStates;
using EntityStates.Commando.CommandoWeapon;
using R2API.Utils;
using RS.NecroStuff;

namespace SELDANOR
{
    /// <summary>
    /// Holds the prefabs built here as static fields so the setup steps can share them across
    /// calls.
    /// </summary>
    public static class PackNecro
    {
        /// <summary>
        /// Network-registered clone of the mage body; null until TheSurvivor runs, and dereferenced
        /// by every later setup step.
        /// </summary>
        public static GameObject NecroBody;
        /// <summary>
        /// Not a clone: it points at the mage's own display prefab, so character select shows the
        /// stock display model.
        /// </summary>
        public static GameObject NecroDisplay;

        /// <summary>
        /// Master prefab cloned from the croco monster master with its body swapped to NecroBody;
        /// built by CreateMaster.
        /// </summary>
        public static GameObject NecroGanger;




        /// <summary>
        /// Entry point. TheSurvivor must come first because SkillSetup and CreateMaster both read
        /// NecroBody, which would still be null otherwise.
        /// </summary>
        internal static void NecroSetup()
        {

            TheSurvivor();
            SkillSetup();
            CreateMaster();
        }
        internal static void TheSurvivor()
        {


            // InstantiateClone copies the mage body under a new name, and RegisterNetworkPrefab
            // lets the copy be spawned over the network.
            NecroBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody"), "Necro_survivor");
            PrefabAPI.RegisterNetworkPrefab(NecroBody);
            // Turning off hit stun means damage never forces this body into the stunned state.
            NecroBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            NecroBody.tag = "Player";
            // Replaces the skin list with a one-element array holding the mage's second skin
            // (index 1), reached through the mage prefab's model locator, model transform and skin
            // controller.
            NecroBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[] { Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1] };


            NecroDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/MageDisplay");

            CharacterBody bodyComponent = NecroBody.GetComponent<CharacterBody>();
            // The same literal string serves as object name, name token and subtitle token.
            bodyComponent.name = "The Necro";
            bodyComponent.baseNameToken = "The Necro";
            bodyComponent.subtitleNameToken = "The Necro";
            // Plain assignment replaces every flag inherited from the mage with ImmuneToExecutes
            // alone.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.baseMaxHealth = 400f;
            bodyComponent.levelMaxHealth = 25f;
            bodyComponent.baseRegen = 0.3f;
            bodyComponent.levelRegen = 0f;
            bodyComponent.baseDamage = 7f;
            bodyComponent.levelDamage = 1.2f;
            bodyComponent.baseArmor = 20f;
            bodyComponent.baseJumpPower = 15f;
            bodyComponent.baseCrit = 5f;
            bodyComponent.levelCrit = 0.75f;
            bodyComponent.baseMoveSpeed = 10f;
            bodyComponent.baseAttackSpeed = 1f;
            bodyComponent.autoCalculateLevelStats = true;
            // The crosshair and the drop pod are borrowed from the croco body, and the per-level
            // move speed from the loader body, so those values follow whatever those prefabs hold.
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;


            // Added to the prefab so that every spawned instance runs ApplyDef.Start.
            NecroBody.AddComponent<ApplyDef>();

            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            {
                survivorDef.cachedName = "The_Necro";
                // The description is only two line breaks, so the selection screen shows no
                // description text.
                survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
                survivorDef.bodyPrefab = NecroBody;
                survivorDef.displayPrefab = NecroDisplay;
                survivorDef.outroFlavorToken = "REE";
                // Sort position 105 decides where this entry falls among the other survivors'
                // positions in the selection list.
                survivorDef.desiredSortPosition = 105f;
            };
            // The survivor definition and body prefab go into PackLoader's lists rather than being
            // registered here.
            PackLoader.survivorDefs.Add(survivorDef);

            PackLoader.bodyPrefabs.Add(NecroBody);
        }

        internal static void SkillSetup()
        {
            // Removes every GenericSkill inherited from the mage, including those on child
            // objects, so only the four skills added below remain on the body.
            GenericSkill[] genericSkills = NecroBody.GetComponentsInChildren<GenericSkill>();
            for (int i = 0; i < genericSkills.Length; i++)
            {
                // DestroyImmediate removes the components at once, so the old skills are already
                // gone before the setup methods add new GenericSkill components.
                UnityEngine.Object.DestroyImmediate(genericSkills[i]);
            }
            SkillLocator skillLocator = NecroBody.GetComponent<SkillLocator>();

            // Each setup call fills one SkillLocator slot, overwriting the reference to a
            // component destroyed above.
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }

        /// <summary>
        /// Every skill setup follows the same pattern: make a SkillDef, register it, add a
        /// GenericSkill for the slot, make a one-variant SkillFamily, register it, write it into
        /// the skill's private _skillFamily field by reflection, then fill variant 0.
        /// </summary>
        internal static void PrimarySetup()
        {
            SkillLocator skillLocator = NecroBody.GetComponent<SkillLocator>();

            SkillDef skillNecroPrimary = ScriptableObject.CreateInstance<SkillDef>();


            // Runs NecroPrimay on the body's "Weapon" entity state machine.
            skillNecroPrimary.activationState = new SerializableEntityStateType(typeof(NecroPrimay));
            skillNecroPrimary.activationStateMachineName = "Weapon";
            skillNecroPrimary.baseMaxStock = 1;
            // One stock refilled every second; mustKeyPress false below means holding the button
            // recasts each time the stock returns.
            skillNecroPrimary.baseRechargeInterval = 1f;
            skillNecroPrimary.beginSkillCooldownOnSkillEnd = false;
            skillNecroPrimary.canceledFromSprinting = false;
            skillNecroPrimary.fullRestockOnAssign = true;
            // InterruptPriority.Any lets any other skill cut this state short.
            skillNecroPrimary.interruptPriority = InterruptPriority.Any;
            skillNecroPrimary.isCombatSkill = true;
            skillNecroPrimary.mustKeyPress = false;
            skillNecroPrimary.cancelSprintingOnActivation = true;
            skillNecroPrimary.rechargeStock = 1;
            skillNecroPrimary.requiredStock = 1;
            skillNecroPrimary.stockToConsume = 1;
            // Borrows the icon of the second variant (index 1) of the Bandit2 secondary skill
            // family.
            skillNecroPrimary.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponentInChildren<SkillLocator>().secondary.skillFamily.variants[1].skillDef.icon;
            skillNecroPrimary.skillDescriptionToken = "summons two souless wisps to attack for you";
            skillNecroPrimary.skillName = "souless";
            skillNecroPrimary.skillNameToken = "souless";
            LoadoutAPI.AddSkillDef(skillNecroPrimary);
            skillLocator.primary = NecroBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // Length 1, so index 0 is the only variant and thus the default in the loadout.
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            // Sets the private field through R2API's reflection helper, giving the new
            // GenericSkill its family.
            Reflection.SetFieldValue(skillLocator.primary, "_skillFamily", newFamily);
            // Reading the family back returns newFamily itself, so filling its array after
            // registration still changes the registered family.
            SkillFamily skillFamily = skillLocator.primary.skillFamily;
            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skillNecroPrimary,
                viewableNode = new ViewablesCatalog.Node(skillNecroPrimary.skillNameToken, false, null)
            };
        }

        internal static void SecondarySetup()
        {
            SkillLocator skillLocator = NecroBody.GetComponent<SkillLocator>();

            SkillDef skillNecroSecondary = ScriptableObject.CreateInstance<SkillDef>();

            // Same "Weapon" machine as the primary, so the two skills share one state slot and
            // cannot run at the same time.
            skillNecroSecondary.activationState = new SerializableEntityStateType(typeof(NecroStuff.M2));
            skillNecroSecondary.activationStateMachineName = "Weapon";
            skillNecroSecondary.baseMaxStock = 1;
            skillNecroSecondary.baseRechargeInterval = 2.5f;
            skillNecroSecondary.beginSkillCooldownOnSkillEnd = false;
            skillNecroSecondary.canceledFromSprinting = false;
            skillNecroSecondary.fullRestockOnAssign = true;
            // PrioritySkill priority and mustKeyPress true mean each cast needs a fresh press, on
            // a 2.5 second recharge.
            skillNecroSecondary.interruptPriority = InterruptPriority.PrioritySkill;
            skillNecroSecondary.isCombatSkill = true;
            skillNecroSecondary.mustKeyPress = true;
            skillNecroSecondary.cancelSprintingOnActivation = false;
            skillNecroSecondary.rechargeStock = 1;
            skillNecroSecondary.requiredStock = 1;
            skillNecroSecondary.stockToConsume = 1;
            // Takes the fourth GenericSkill (index 3) on the mage body by component order and uses
            // its default skill's icon.
            skillNecroSecondary.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;
            skillNecroSecondary.skillDescriptionToken = "burst a leeching teathers at nearby enemys to heal you";
            skillNecroSecondary.skillName = "Soul Siphon";
            skillNecroSecondary.skillNameToken = "Soul Siphon";
            LoadoutAPI.AddSkillDef(skillNecroSecondary);
            skillLocator.secondary = NecroBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue(skillLocator.secondary, "_skillFamily", newFamily);
            skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skillNecroSecondary,
                viewableNode = new ViewablesCatalog.Node(skillNecroSecondary.skillNameToken, false, null)
            };
        }

        internal static void UtilitySetup()
        {
            SkillLocator skillLocator = NecroBody.GetComponent<SkillLocator>();

            SkillDef skillNecroUtilty = ScriptableObject.CreateInstance<SkillDef>();

            // Uses the commando smokescreen state imported from
            // EntityStates.Commando.CommandoWeapon.
            skillNecroUtilty.activationState = new SerializableEntityStateType(typeof(CastSmokescreenNoDelay));
            skillNecroUtilty.activationStateMachineName = "Weapon";
            skillNecroUtilty.baseMaxStock = 1;
            skillNecroUtilty.baseRechargeInterval = 2f;
            // With cooldown starting on skill end, the 2 second recharge begins only once the
            // smokescreen state has exited.
            skillNecroUtilty.beginSkillCooldownOnSkillEnd = true;
            skillNecroUtilty.canceledFromSprinting = false;
            skillNecroUtilty.fullRestockOnAssign = true;
            skillNecroUtilty.interruptPriority = InterruptPriority.PrioritySkill;
            // Not marked as a combat skill, unlike the other three.
            skillNecroUtilty.isCombatSkill = false;
            skillNecroUtilty.mustKeyPress = true;
            skillNecroUtilty.cancelSprintingOnActivation = true;
            skillNecroUtilty.rechargeStock = 1;
            skillNecroUtilty.requiredStock = 1;
            skillNecroUtilty.stockToConsume = 1;
            // Icon from the default skill of the loader body's first GenericSkill (index 0).
            skillNecroUtilty.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            skillNecroUtilty.skillDescriptionToken = "Turns you into a windy ghost for short duration";
            skillNecroUtilty.skillName = "Ghost Walk";
            skillNecroUtilty.skillNameToken = "Ghost Walk";
            LoadoutAPI.AddSkillDef(skillNecroUtilty);
            skillLocator.utility = NecroBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue(skillLocator.utility, "_skillFamily", newFamily);
            skillLocator.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skillNecroUtilty,
                viewableNode = new ViewablesCatalog.Node(skillNecroUtilty.skillNameToken, false, null)
            };
        }

        internal static void SpecialSetup()
        {
            SkillLocator skillLocator = NecroBody.GetComponent<SkillLocator>();

            SkillDef skillNecroSpecial = ScriptableObject.CreateInstance<SkillDef>();

            // Runs state R; its settings give a 20 second recharge that begins after the state
            // ends.
            skillNecroSpecial.activationState = new SerializableEntityStateType(typeof(R));
            skillNecroSpecial.activationStateMachineName = "Weapon";
            skillNecroSpecial.baseMaxStock = 1;
            skillNecroSpecial.baseRechargeInterval = 20f;
            skillNecroSpecial.beginSkillCooldownOnSkillEnd = true;
            skillNecroSpecial.canceledFromSprinting = false;
            // Unlike the other three skills, this one is not fully restocked when the skill
            // definition is assigned.
            skillNecroSpecial.fullRestockOnAssign = false;
            skillNecroSpecial.interruptPriority = InterruptPriority.PrioritySkill;
            skillNecroSpecial.isCombatSkill = true;
            skillNecroSpecial.mustKeyPress = false;
            skillNecroSpecial.cancelSprintingOnActivation = false;
            skillNecroSpecial.rechargeStock = 1;
            skillNecroSpecial.requiredStock = 1;
            skillNecroSpecial.stockToConsume = 1;
            // This icon is loaded directly as a Sprite from an item icon path instead of being
            // read off another body's skills.
            skillNecroSpecial.icon = Resources.Load<Sprite>("textures/itemicons/textalismanicon");
            skillNecroSpecial.skillDescriptionToken = "summons a Eleder lemurian to shred surranding enemys to dust";
            skillNecroSpecial.skillName = "Rotten God";
            skillNecroSpecial.skillNameToken = "Rotten God";
            LoadoutAPI.AddSkillDef(skillNecroSpecial);
            skillLocator.special = NecroBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue(skillLocator.special, "_skillFamily", newFamily);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skillNecroSpecial,
                viewableNode = new ViewablesCatalog.Node(skillNecroSpecial.skillNameToken, false, null)
            };
        }

        internal static void CreateMaster()
        {
            // The third argument asks PrefabAPI to register the clone as a network prefab as well.
            NecroGanger = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/charactermasters/crocomonstermaster"), "NecroMonsterMaster", true);
            // Pointing the master at NecroBody makes the AI spawn this survivor; NecroBody must
            // already exist here.
            NecroGanger.GetComponent<CharacterMaster>().bodyPrefab = NecroBody;

            PackLoader.masterPrefabs.Add(NecroGanger);
        }

        /// <summary>
        /// Runs once per spawned body. Start caches the model and child locator, then each AddDef
        /// looks up one item's or equipment's display rule group on the model and attaches that
        /// rule's follower prefab, whether or not the body holds that item.
        /// </summary>
        public class ApplyDef : MonoBehaviour
        {
            /// <summary>
            /// Set in Start and checked by each AddDef before the rule set is read.
            /// </summary>
            private CharacterModel model;

            /// <summary>
            /// Used to find each rule's named attach point and handed on to limb matchers in Apply.
            /// </summary>
            private ChildLocator childLocator;

            public void Start()
            {
                this.model = base.GetComponentInChildren<CharacterModel>();
                this.childLocator = base.GetComponentInChildren<ChildLocator>();

                AddDef();
                AddDef2();
                AddDef3();
                AddDef4();
                AddDef5();
                AddDef6();
            }

            /// <summary>
            /// NovaOnHeal is the only group here that uses two rules; it acts only when the group
            /// has more than one rule, so a one-rule group attaches nothing. Example: with two
            /// rules, both index 0 and index 1 are tried, each skipped if its child name is not
            /// found.
            /// </summary>
            public void AddDef()
            {
                if (model)
                {
                    DisplayRuleGroup group = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.NovaOnHeal);
                    if (group.rules.Length > 1)
                    {
                        Transform transform2 = childLocator.FindChild(group.rules[0].childName);
                        if (transform2)
                        {
                            Apply(model, group.rules[0].followerPrefab, transform2, group.rules[0].localPos, Quaternion.Euler(group.rules[0].localAngles), group.rules[0].localScale);
                        }
                        Transform transform3 = childLocator.FindChild(group.rules[1].childName);
                        if (transform3)
                        {
                            Apply(model, group.rules[1].followerPrefab, transform3, group.rules[1].localPos, Quaternion.Euler(group.rules[1].localAngles), group.rules[1].localScale);
                        }
                    }

                }
            }
            /// <summary>
            /// Attaches the first rule of the Talisman group when the group has any rules.
            /// </summary>
            public void AddDef2()
            {
                if (model)
                {
                    DisplayRuleGroup group = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.Talisman);
                    if (group.rules.Length > 0)
                    {
                        Transform transform2 = childLocator.FindChild(group.rules[0].childName);
                        Apply(model, group.rules[0].followerPrefab, transform2, group.rules[0].localPos, Quaternion.Euler(group.rules[0].localAngles), group.rules[0].localScale);
                    }

                }
            }
            /// <summary>
            /// Same single-rule pattern for the BonusGoldPackOnKill item.
            /// </summary>
            public void AddDef3()
            {
                if (model)
                {

                    DisplayRuleGroup group = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.BonusGoldPackOnKill);
                    if (group.rules.Length > 0)
                    {
                        Transform transform2 = childLocator.FindChild(group.rules[0].childName);
                        Apply(model, group.rules[0].followerPrefab, transform2, group.rules[0].localPos, Quaternion.Euler(group.rules[0].localAngles), group.rules[0].localScale);
                    }

                }
            }
            /// <summary>
            /// Same single-rule pattern for the GhostOnKill item.
            /// </summary>
            public void AddDef4()
            {
                if (model)
                {

                    DisplayRuleGroup group = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.GhostOnKill);
                    if (group.rules.Length > 0)
                    {
                        Transform transform2 = childLocator.FindChild(group.rules[0].childName);
                        Apply(model, group.rules[0].followerPrefab, transform2, group.rules[0].localPos, Quaternion.Euler(group.rules[0].localAngles), group.rules[0].localScale);
                    }

                }
            }
            /// <summary>
            /// Same single-rule pattern for the CritGlasses item.
            /// </summary>
            public void AddDef5()
            {
                if (model)
                {
                    DisplayRuleGroup group = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.CritGlasses);
                    if (group.rules.Length > 0)
                    {
                        Transform transform2 = childLocator.FindChild(group.rules[0].childName);
                        Apply(model, group.rules[0].followerPrefab, transform2, group.rules[0].localPos, Quaternion.Euler(group.rules[0].localAngles), group.rules[0].localScale);
                    }

                }
            }
            /// <summary>
            /// Uses an equipment entry, AffixPoison, where the other methods use items; the lookup
            /// and attachment are the same.
            /// </summary>
            public void AddDef6()
            {
                if (model)
                {
                    DisplayRuleGroup group = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixPoison);
                    if (group.rules.Length > 0)
                    {
                        Transform transform2 = childLocator.FindChild(group.rules[0].childName);
                        Apply(model, group.rules[0].followerPrefab, transform2, group.rules[0].localPos, Quaternion.Euler(group.rules[0].localAngles), group.rules[0].localScale);
                    }

                }
            }
            /// <summary>
            /// Instantiates the prefab as a child of the attach point and applies the rule's local
            /// position, rotation and scale.
            /// </summary>
            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab.gameObject, parent);
                gameObject.transform.localPosition = localPosition;
                gameObject.transform.localRotation = localRotation;
                gameObject.transform.localScale = localScale;
                // Followers that carry a LimbMatcher receive the child locator when there is one,
                // so they can follow the body's limbs.
                LimbMatcher limbMatcher = gameObject.GetComponent<LimbMatcher>();
                if (limbMatcher && childLocator)
                {
                    limbMatcher.SetChildLocator(childLocator);
                }
            }
        }




    }
}
