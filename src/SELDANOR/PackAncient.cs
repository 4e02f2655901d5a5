/*
 * Builds a playable survivor by cloning the Croco body prefab and rewriting its stats, skin,
 * skills and item displays. AncientSetup runs TheSurvivor first, which creates the clone and
 * stores it in AncientBody, and then SkillSetup, which strips the cloned GenericSkill components
 * and calls the four slot setups. Every slot setup reads AncientBody, so that order matters. Each
 * slot builds a SkillDef, wraps it in a one-variant SkillFamily and attaches it to a new
 * GenericSkill. The finished body and its SurvivorDef go into PackLoader's shared lists, and the
 * ApplyDef component adds fixed item-display cosmetics whenever a body instance starts.
 */
using System;
using RoR2;
using BepInEx;
using R2API;
using R2API.Utils;
using UnityEngine.Networking;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using RoR2.Skills;
using UnityEngine;
using EntityStates;

namespace SELDANOR
{
    public static class PackAncient
    {
        /// <summary>
        /// Cloned, network-registered survivor body. It is null until TheSurvivor runs, and every
        /// setup method below dereferences it.
        /// </summary>
        public static GameObject AncientBody;

        /// <summary>
        /// Character-select display. It points at the stock Croco display prefab as loaded, not at
        /// a clone.
        /// </summary>
        public static GameObject AncientDisplay;

        public static GameObject AncientGanger;

        /// <summary>
        /// Entry point. TheSurvivor must run before SkillSetup because SkillSetup reads
        /// AncientBody.
        /// </summary>
        internal static void AncientSetup()
        {
            TheSurvivor();
            SkillSetup();
        }

        internal static void TheSurvivor()
        {
            // InstantiateClone copies the Croco body under a new name, so the edits below change
            // only the copy. Registering the copy as a network prefab lets it be spawned across
            // clients.
            AncientBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody"), "Ancient_survivor");
            PrefabAPI.RegisterNetworkPrefab(AncientBody);
            // With canBeHitStunned false, SetStateOnHurt does not push the body into hit stun when
            // it takes damage.
            AncientBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            AncientBody.tag = "Player";
            // Replaces the skin list with a single entry, the second skin (index 1) of the
            // original Croco model, so that skin is the only one the clone offers.
            AncientBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[] {
            Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1]
            };
            AncientDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/CrocoDisplay");
            CharacterBody bodyComponent = AncientBody.GetComponent<CharacterBody>();
            bodyComponent.name = "The Ancient";
            bodyComponent.baseNameToken = "The Ancient";
            // Plain assignment rather than OR-ing makes ImmuneToExecutes the only body flag,
            // dropping any flags inherited from the Croco body.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.baseMaxHealth = 400f;
            bodyComponent.levelMaxHealth = 25f;
            bodyComponent.baseRegen = 2f;
            bodyComponent.levelRegen = 0.4f;
            bodyComponent.baseDamage = 5f;
            bodyComponent.levelDamage = 0.5f;
            bodyComponent.baseArmor = 20;
            bodyComponent.baseJumpPower = 15;
            bodyComponent.baseCrit = 5f;
            bodyComponent.levelCrit = 0.75f;
            bodyComponent.baseMoveSpeed = 15f;
            bodyComponent.baseAttackSpeed = 1f;
            bodyComponent.autoCalculateLevelStats = true;
            // The crosshair and drop pod come from the Croco body, while per-level move speed is
            // copied from the Loader body.
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;
            // ApplyDef runs on each spawned instance of this body and attaches the item-display
            // cosmetics.
            AncientBody.AddComponent<ApplyDef>();
            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "The_Ancient";
            // The description and outro tokens are each just two line breaks, so no text is shown
            // for them.
            survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivorDef.bodyPrefab = AncientBody;
            survivorDef.displayPrefab = AncientDisplay;
            survivorDef.outroFlavorToken = Environment.NewLine + Environment.NewLine;
            // Sort key for the survivor list, larger than the 103 used by the Dancer survivor.
            survivorDef.desiredSortPosition = 150f;
            // Here the SurvivorDef and body are only queued into PackLoader's lists; nothing in
            // this class registers them further.
            PackLoader.survivorDefs.Add(survivorDef);
            PackLoader.bodyPrefabs.Add(AncientBody);
        }

        internal static void SkillSetup()
        {
            // GetComponentsInChildren includes the root object, so every GenericSkill cloned from
            // Croco is removed. DestroyImmediate is used because Destroy would defer the removal,
            // which would leave the old skills present while the new ones are added below.
            GenericSkill[] genericSkills = AncientBody.GetComponentsInChildren<GenericSkill>();
            for (int i = 0; i < genericSkills.Length; i++)
            {
                UnityEngine.Object.DestroyImmediate(genericSkills[i]);
            }
            AncientBody.GetComponent<SkillLocator>();
            // Each call adds one GenericSkill and assigns it to its SkillLocator slot.
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }

        internal static void PrimarySetup()
        {
            // The recharge interval is zero and there is one stock, and mustKeyPress is false.
            // Holding the button therefore re-enters the Primary state as soon as it ends.
            // InterruptPriority.Any lets other skills cut it off.
            SkillLocator skillLocator = AncientBody.GetComponent<SkillLocator>();
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.activationState = new SerializableEntityStateType(typeof(AncientState.Primary));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 1;
            skillDef.baseRechargeInterval = 0f;
            skillDef.beginSkillCooldownOnSkillEnd = false;
            skillDef.canceledFromSprinting = false;
            skillDef.fullRestockOnAssign = true;
            skillDef.interruptPriority = InterruptPriority.Any;
            skillDef.isCombatSkill = true;
            skillDef.mustKeyPress = false;
            skillDef.cancelSprintingOnActivation = true;
            skillDef.rechargeStock = 1;
            skillDef.requiredStock = 1;
            skillDef.stockToConsume = 1;
            // Borrows the default skill icon of the third GenericSkill component (index 2) on the
            // Merc body. Which skill that is depends on the component order of that prefab.
            skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponents<GenericSkill>()[2].skillFamily.defaultSkillDef.icon;
            skillDef.skillDescriptionToken = "Summon the Gods of Fire";
            skillDef.skillName = "Gods of Fire";
            skillDef.skillNameToken = "Gods of Fire";
            // Registers the SkillDef with R2API's loadout system so the skill catalog includes it.
            LoadoutAPI.AddSkillDef(skillDef);
            skillLocator.primary = AncientBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            // GenericSkill exposes skillFamily read-only, so the R2API reflection helper writes
            // the private _skillFamily field. The next statement then reads that same family back
            // through the property.
            skillLocator.primary.SetFieldValue("_skillFamily", skillFamily);
            // Fills the one slot allocated above. The viewable node is named after the skill's
            // name token, is not a folder and has no parent.
            skillLocator.primary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skillDef,
                viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
            };
        }

        internal static void SecondarySetup()
        {
            SkillLocator skillLocator = AncientBody.GetComponent<SkillLocator>();
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.activationState = new SerializableEntityStateType(typeof(AncientState.Secondary));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 1;
            // The 4 s cooldown starts only once the Secondary state ends. A 1 s cast, for example,
            // is usable again about 5 s after the press. mustKeyPress true requires a fresh press
            // for each use.
            skillDef.baseRechargeInterval = 4f;
            skillDef.beginSkillCooldownOnSkillEnd = true;
            skillDef.canceledFromSprinting = false;
            skillDef.fullRestockOnAssign = true;
            skillDef.interruptPriority = InterruptPriority.PrioritySkill;
            skillDef.isCombatSkill = true;
            skillDef.mustKeyPress = true;
            skillDef.cancelSprintingOnActivation = false;
            skillDef.rechargeStock = 1;
            skillDef.requiredStock = 1;
            skillDef.stockToConsume = 1;
            // The icon comes from index 3 of the Mage body's GenericSkill components.
            skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;
            skillDef.skillDescriptionToken = "Summon the Gods of Poison";
            skillDef.skillName = "Gods of Poison";
            skillDef.skillNameToken = "Gods of Poison";
            LoadoutAPI.AddSkillDef(skillDef);
            skillLocator.secondary = AncientBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            skillLocator.secondary.SetFieldValue("_skillFamily", skillFamily);
            skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skillDef,
                viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
            };
        }

        internal static void UtilitySetup()
        {
            SkillLocator skillLocator = AncientBody.GetComponent<SkillLocator>();
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.activationState = new SerializableEntityStateType(typeof(AncientState.Utility));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 1;
            // The 40 s cooldown is counted from when the Utility state ends. With isCombatSkill
            // false, using it does not count as a combat action.
            skillDef.baseRechargeInterval = 40f;
            skillDef.beginSkillCooldownOnSkillEnd = true;
            skillDef.canceledFromSprinting = false;
            skillDef.fullRestockOnAssign = true;
            skillDef.interruptPriority = InterruptPriority.PrioritySkill;
            skillDef.isCombatSkill = false;
            skillDef.mustKeyPress = true;
            skillDef.cancelSprintingOnActivation = true;
            skillDef.rechargeStock = 1;
            skillDef.requiredStock = 1;
            skillDef.stockToConsume = 1;
            skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            skillDef.skillDescriptionToken = "Summon the God of Ice";
            skillDef.skillName = "God of Ice";
            skillDef.skillNameToken = "God of Ice";
            LoadoutAPI.AddSkillDef(skillDef);
            skillLocator.utility = AncientBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            skillLocator.utility.SetFieldValue("_skillFamily", skillFamily);
            skillLocator.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skillDef,
                viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
            };
        }

        internal static void SpecialSetup()
        {
            SkillLocator skillLocator = AncientBody.GetComponent<SkillLocator>();
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.activationState = new SerializableEntityStateType(typeof(AncientState.special));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 1;
            skillDef.baseRechargeInterval = 20f;
            skillDef.beginSkillCooldownOnSkillEnd = true;
            skillDef.canceledFromSprinting = false;
            // Unlike the other three slots, fullRestockOnAssign is false, so the stock is not
            // filled when the skill is assigned.
            skillDef.fullRestockOnAssign = false;
            skillDef.interruptPriority = InterruptPriority.PrioritySkill;
            skillDef.isCombatSkill = true;
            skillDef.mustKeyPress = false;
            skillDef.cancelSprintingOnActivation = false;
            skillDef.rechargeStock = 1;
            skillDef.requiredStock = 1;
            skillDef.stockToConsume = 1;
            // The icon comes from index 1 of the Captain body's GenericSkill components.
            skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
            skillDef.skillDescriptionToken = "Summon the Gods of Lightning";
            skillDef.skillName = "Gods of Lightning";
            skillDef.skillNameToken = "Gods of Lightning";
            LoadoutAPI.AddSkillDef(skillDef);
            skillLocator.special = AncientBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            skillLocator.special.SetFieldValue("_skillFamily", skillFamily);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = skillDef,
                viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
            };
        }

        /// <summary>
        /// Added to the body prefab so that Start runs on each spawned instance. It instantiates
        /// the follower prefabs from two display-rule groups in the model's item display rule set,
        /// whether or not the body holds those items.
        /// </summary>
        public class ApplyDef : MonoBehaviour
        {
            private CharacterModel model;

            private ChildLocator childLocator;

            public void Start()
            {
                // Both components are looked up among the children because the model hierarchy
                // sits under the body object.
                this.model = this.GetComponentInChildren<CharacterModel>();
                this.childLocator = this.GetComponentInChildren<ChildLocator>();
                this.AddDef();
                this.AddDef2();
            }
            public void AddDef()
            {
                if (this.model)
                {
                    // Looks up the rule group for the AffixBlue equipment. Its first two rules are
                    // applied only when the group has at least two rules; a group with a single
                    // rule adds nothing.
                    DisplayRuleGroup dr = this.model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixBlue);
                    if (dr.rules.Length > 1)
                    {
                        // Each rule names a child transform. If the child locator has no such
                        // child, that rule is skipped.
                        Transform transform = this.childLocator.FindChild(dr.rules[0].childName);
                        if (transform)
                        {
                            this.Apply(this.model, dr.rules[0].followerPrefab, transform, dr.rules[0].localPos, Quaternion.Euler(dr.rules[0].localAngles), dr.rules[0].localScale);
                        }
                        Transform wings = this.childLocator.FindChild(dr.rules[1].childName);
                        if (wings)
                        {
                            this.Apply(this.model, dr.rules[1].followerPrefab, wings, dr.rules[1].localPos, Quaternion.Euler(dr.rules[1].localAngles), dr.rules[1].localScale);
                        }
                    }
                }

            }

            public void AddDef2()
            {
                // Same pattern for the NovaOnHeal item: both rules are applied or neither is.
                DisplayRuleGroup dr = this.model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.NovaOnHeal);
                if (dr.rules.Length > 1)
                {
                    Transform exclamation = this.childLocator.FindChild(dr.rules[0].childName);
                    if (exclamation)
                    {
                        this.Apply(this.model, dr.rules[0].followerPrefab, exclamation, dr.rules[0].localPos, Quaternion.Euler(dr.rules[0].localAngles), dr.rules[0].localScale);
                    }
                    Transform rocket = this.childLocator.FindChild(dr.rules[1].childName);
                    if (rocket)
                    {
                        this.Apply(this.model, dr.rules[1].followerPrefab, rocket, dr.rules[1].localPos, Quaternion.Euler(dr.rules[1].localAngles), dr.rules[1].localScale);
                    }
                }
            }
            /// <summary>
            /// Parents the new instance under the given child so it follows that transform. It then
            /// overwrites the instance's local position, rotation and scale with the rule's values.
            /// </summary>
            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(prefab.gameObject, parent);
                gameObject.transform.localPosition = localPosition;
                gameObject.transform.localRotation = localRotation;
                gameObject.transform.localScale = localScale;
                // If the follower has a LimbMatcher, it is handed this body's child locator so it
                // can find the limbs it matches.
                LimbMatcher component = gameObject.GetComponent<LimbMatcher>();
                if (component && this.childLocator)
                {
                    component.SetChildLocator(this.childLocator);
                }
            }
        }
    }
}
