/*
 * Builds a playable survivor by cloning the Bandit2 body prefab, retuning its stats and replacing
 * its skills with four single-choice skills that reuse existing game entity states. It then queues
 * the body and its SurvivorDef in PackLoader's lists. TheSetup fixes the order: TheSurvivor must
 * run first, because SkillSetup and SetupTracker both read the shared static TheBody and the
 * HuntressTracker added to it. Each slot setup creates a SkillDef, a one-variant SkillFamily and a
 * new GenericSkill on the body, then links them through the SkillLocator. ApplyHorns is attached
 * to the prefab, so each spawned copy attaches followers taken from the AffixRed equipment's
 * display rules.
 */
using System;
using EntityStates;
using EntityStates.Bandit2.Weapon;
using EntityStates.Croco;
using EntityStates.Huntress;
using EntityStates.Huntress.HuntressWeapon;
using EntityStates.Merc;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using static R2API.LoadoutAPI;

namespace SELDANOR
{
    public static class PackThe
    {
        /// <summary>
        /// Shared by every method here; it stays null until TheSurvivor assigns the cloned prefab,
        /// so any other setup method called first would throw.
        /// </summary>
        public static GameObject TheBody;

        /// <summary>
        /// Points at the stock Bandit2 display prefab loaded in TheSurvivor, not at a clone, so the
        /// character-select display is the unchanged Bandit2 one.
        /// </summary>
        public static GameObject TheDisplay;
        public static GameObject TheGanger;

        /// <summary>
        /// Order matters: SkillSetup and SetupTracker both call TheBody.GetComponent, which needs
        /// the clone that TheSurvivor creates.
        /// </summary>
        internal static void TheSetup()
        {
            TheSurvivor();
            SkillSetup();
            SetupTracker();
        }

        internal static void TheSurvivor()
        {
            // Clones the game's Bandit2 body under a new name and registers it as a network
            // prefab, so copies can be spawned across clients.
            TheBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body"), "The_survivor");
            PrefabAPI.RegisterNetworkPrefab(TheBody);
            // Added here but left at default settings until SetupTracker configures it.
            TheBody.AddComponent<HuntressTracker>();
            TheBody.GetComponent<IdleTracking>();
            TheBody.GetComponent<SlashBlade>();
            // Turns off hit stun for this body, so taking damage does not interrupt its current
            // state.
            TheBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            TheBody.tag = "Player";

            // Replaces the clone's skin list with a single entry: skin index 1 from the original
            // Bandit2 prefab's model. Only one skin is then offered.
            TheBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[]
              {
            Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>()
            .GetComponent<ModelSkinController>().skins[1]
              };

            TheDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/Bandit2Display");

            // CharacterBody holds the stats; the fields below overwrite the values inherited from
            // Bandit2.
            var TheBody2 = TheBody.GetComponent<CharacterBody>();
            TheBody2.name = "The The";
            TheBody2.baseNameToken = "The The";
            // Plain assignment, not an OR, so HasBackstabPassive becomes the only body flag and
            // any flags the clone carried are dropped.
            TheBody2.bodyFlags = CharacterBody.BodyFlags.HasBackstabPassive;
            TheBody2.baseMaxHealth = 400;
            TheBody2.levelMaxHealth = 20;
            TheBody2.baseRegen = 1;
            TheBody2.levelRegen = 0.5f;
            TheBody2.baseDamage = 15f;
            TheBody2.levelDamage = 2.5f;
            TheBody2.baseArmor = 100;
            TheBody2.baseJumpPower = 15;
            TheBody2.baseCrit = 5;
            TheBody2.levelCrit = 0.5f;
            TheBody2.baseMoveSpeed = 15;
            TheBody2.autoCalculateLevelStats = true;
            // The crosshair and drop pod come from the Croco body; the level move speed and sprint
            // multiplier below come from the Loader body. Each is read from those prefabs at setup
            // time.
            TheBody2.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().crosshairPrefab;
            TheBody2.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            TheBody2.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;
            TheBody2.sprintingSpeedMultiplier = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().sprintingSpeedMultiplier;
            // The component is added to the prefab, so its Start runs once on every instance
            // spawned from it.
            TheBody.AddComponent<ApplyHorns>();

            // The SurvivorDef links the body and display prefabs; desiredSortPosition 101 sets
            // where it is placed in the survivor list.
            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "The";
            survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivorDef.bodyPrefab = TheBody;
            survivorDef.displayPrefab = TheDisplay;
            survivorDef.outroFlavorToken = Environment.NewLine + Environment.NewLine;
            survivorDef.desiredSortPosition = 101f;
            // Only queued in PackLoader's lists here; nothing in this method registers the
            // definition.
            PackLoader.survivorDefs.Add(survivorDef);
            PackLoader.bodyPrefabs.Add(TheBody);
        }
        public static void SetupTracker()
        {
            // This configures the HuntressTracker added in TheSurvivor, the one that lookups find,
            // with the 15 distance, 15 angle and 15 update frequency settings.
            var Gun = TheBody.GetComponent<HuntressTracker>();
            Gun.maxTrackingDistance = 15f;
            Gun.maxTrackingAngle = 15f;
            Gun.trackerUpdateFrequency = 15f;
            // The tracker is enabled explicitly so it starts updating targets once the body
            // spawns.
            Gun.enabled = true;
        }

        internal static void SkillSetup()
        {
            // GetComponentsInChildren gathers every GenericSkill the Bandit2 clone carries.
            // DestroyImmediate removes them at once, whereas Destroy waits until the end of the
            // frame, so only the four skills added below remain on the body.
            var skills = TheBody.GetComponentsInChildren<GenericSkill>();
            foreach (var obj in skills)
            {
                GameObject.DestroyImmediate(obj);
            }
            var skillLocator = TheBody.GetComponent<SkillLocator>();
            // Each slot setup fetches the SkillLocator itself and assigns its own slot, so the
            // four calls do not depend on one another's results.
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }

        internal static void PrimarySetup()
        {
            var skillLocator = TheBody.GetComponent<SkillLocator>();

            SkillDef primarySkillDef2 = ScriptableObject.CreateInstance<SkillDef>();
            // Activates the SlashBlade state on the "Weapon" entity state machine; the other three
            // skills use the same machine, so they interrupt one another according to their
            // interrupt priorities.
            primarySkillDef2.activationState = new SerializableEntityStateType(typeof(SlashBlade));
            primarySkillDef2.activationStateMachineName = "Weapon";
            primarySkillDef2.baseMaxStock = 0;
            primarySkillDef2.baseRechargeInterval = 0.5f;
            primarySkillDef2.beginSkillCooldownOnSkillEnd = true;
            primarySkillDef2.canceledFromSprinting = false;
            primarySkillDef2.fullRestockOnAssign = true;
            primarySkillDef2.interruptPriority = InterruptPriority.Any;
            primarySkillDef2.isCombatSkill = true;
            primarySkillDef2.mustKeyPress = false;
            primarySkillDef2.cancelSprintingOnActivation = false;
            primarySkillDef2.rechargeStock = 1;
            // With requiredStock and stockToConsume both 0, activation neither needs nor spends a
            // charge.
            primarySkillDef2.requiredStock = 0;
            primarySkillDef2.stockToConsume = 0;
            // Borrows the icon of the first variant in Bandit2's secondary skill family.
            primarySkillDef2.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponentInChildren<SkillLocator>().secondary.skillFamily.variants[0].skillDef.icon;
            primarySkillDef2.skillDescriptionToken = "The Slasher Is The The way of making The The attack slash and move around";
            primarySkillDef2.skillName = "The Slasher";
            primarySkillDef2.skillNameToken = "The Slasher";

            LoadoutAPI.AddSkillDef(primarySkillDef2);

            // A new GenericSkill on the body root replaces the slot emptied in SkillSetup.
            skillLocator.primary = TheBody.AddComponent<GenericSkill>();
            var newFamily2 = ScriptableObject.CreateInstance<SkillFamily>();

            // A one-element variant array makes this the only choice in the loadout for the slot;
            // the element is filled after the family is registered.
            newFamily2.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily2);

            // Sets the private "_skillFamily" field by name through R2API reflection, so the
            // string must match the field name in GenericSkill exactly.
            Reflection.SetFieldValue(skillLocator.primary, "_skillFamily", newFamily2);
            SkillFamily primaryFamily2 = skillLocator.primary.skillFamily;
            // Fills variant 0 through the skill's family, which the reflection step has just set
            // to newFamily2. The ViewablesCatalog node is keyed by the skill's name token.
            primaryFamily2.variants[0] = new SkillFamily.Variant
            {
                skillDef = primarySkillDef2,
                viewableNode = new ViewablesCatalog.Node(primarySkillDef2.skillNameToken, false, null)
            };
        }

        internal static void SecondarySetup()
        {
            var skillLocator = TheBody.GetComponent<SkillLocator>();

            SkillDef secondarySkillDef2 = ScriptableObject.CreateInstance<SkillDef>();
            // Runs the IdleTracking state; mustKeyPress true means a fresh press is needed rather
            // than holding the key.
            secondarySkillDef2.activationState = new SerializableEntityStateType(typeof(IdleTracking));
            secondarySkillDef2.activationStateMachineName = "Weapon";
            secondarySkillDef2.baseMaxStock = 1;
            secondarySkillDef2.baseRechargeInterval = 0.5f;
            secondarySkillDef2.beginSkillCooldownOnSkillEnd = false;
            secondarySkillDef2.canceledFromSprinting = false;
            secondarySkillDef2.fullRestockOnAssign = true;
            secondarySkillDef2.interruptPriority = InterruptPriority.PrioritySkill;
            secondarySkillDef2.isCombatSkill = true;
            secondarySkillDef2.mustKeyPress = true;
            secondarySkillDef2.cancelSprintingOnActivation = true;
            secondarySkillDef2.rechargeStock = 1;
            // One stock, needed and spent per use, with a 0.5 second recharge, allows at most one
            // use per half second.
            secondarySkillDef2.requiredStock = 1;
            secondarySkillDef2.stockToConsume = 1;
            // Takes the default skill icon from the GenericSkill at index 2 on the Huntress body;
            // the index depends on the order of components on that prefab.
            secondarySkillDef2.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/HuntressBody").GetComponents<GenericSkill>()[2].skillFamily.defaultSkillDef.icon;

            secondarySkillDef2.skillDescriptionToken = "The Soul Dagger (The The can Only use The Dagger if The The uses his The Slasher First";
            secondarySkillDef2.skillName = "The Soul Dagger";
            secondarySkillDef2.skillNameToken = "The Soul Dagger";

            LoadoutAPI.AddSkillDef(secondarySkillDef2);

            skillLocator.secondary = TheBody.AddComponent<GenericSkill>();
            var newFamily2 = ScriptableObject.CreateInstance<SkillFamily>();

            newFamily2.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily2);

            Reflection.SetFieldValue(skillLocator.secondary, "_skillFamily", newFamily2);
            skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = secondarySkillDef2,
                viewableNode = new ViewablesCatalog.Node(secondarySkillDef2.skillNameToken, false, null)
            };
        }

        internal static void UtilitySetup()
        {
            var skillLocator = TheBody.GetComponent<SkillLocator>();

            SkillDef utilitySkillDef2 = ScriptableObject.CreateInstance<SkillDef>();
            // BlinkState with isCombatSkill false, so using this skill does not count as a combat
            // action.
            utilitySkillDef2.activationState = new SerializableEntityStateType(typeof(BlinkState));
            utilitySkillDef2.activationStateMachineName = "Weapon";
            utilitySkillDef2.baseMaxStock = 1;
            utilitySkillDef2.baseRechargeInterval = 1.5f;
            utilitySkillDef2.beginSkillCooldownOnSkillEnd = true;
            utilitySkillDef2.canceledFromSprinting = false;
            utilitySkillDef2.fullRestockOnAssign = true;
            utilitySkillDef2.interruptPriority = InterruptPriority.PrioritySkill;
            utilitySkillDef2.isCombatSkill = false;
            utilitySkillDef2.mustKeyPress = true;
            utilitySkillDef2.cancelSprintingOnActivation = true;
            utilitySkillDef2.rechargeStock = 1;
            utilitySkillDef2.requiredStock = 1;
            utilitySkillDef2.stockToConsume = 1;
            // The icon comes from the Loader body's GenericSkill at index 3, the default skill of
            // that family.
            utilitySkillDef2.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;

            utilitySkillDef2.skillDescriptionToken = "The The shifts around allowing The The to teleport";
            utilitySkillDef2.skillName = "The Shift";
            utilitySkillDef2.skillNameToken = "THe Shift";

            LoadoutAPI.AddSkillDef(utilitySkillDef2);

            LoadoutAPI.AddSkillDef(utilitySkillDef2);

            // Each AddSkillDef above receives the same SkillDef object.
            skillLocator.utility = TheBody.AddComponent<GenericSkill>();
            var newFamily2 = ScriptableObject.CreateInstance<SkillFamily>();

            newFamily2.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily2);

            Reflection.SetFieldValue(skillLocator.utility, "_skillFamily", newFamily2);
            skillLocator.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = utilitySkillDef2,
                viewableNode = new ViewablesCatalog.Node(utilitySkillDef2.skillNameToken, false, null)
            };
        }

        internal static void SpecialSetup()
        {
            var skillLocator = TheBody.GetComponent<SkillLocator>();

            SkillDef specialSkillDef = ScriptableObject.CreateInstance<SkillDef>();
            // Fires the Croco disease projectile state, with a five second recharge that starts
            // when the skill ends.
            specialSkillDef.activationState = new SerializableEntityStateType(typeof(FireDiseaseProjectile));
            specialSkillDef.activationStateMachineName = "Weapon";
            specialSkillDef.baseMaxStock = 1;
            specialSkillDef.baseRechargeInterval = 5;
            specialSkillDef.beginSkillCooldownOnSkillEnd = true;
            specialSkillDef.canceledFromSprinting = false;
            // fullRestockOnAssign is false here, unlike the other three skills, so the charge is
            // not refilled when the skill is assigned.
            specialSkillDef.fullRestockOnAssign = false;
            specialSkillDef.interruptPriority = InterruptPriority.PrioritySkill;
            specialSkillDef.isCombatSkill = true;
            specialSkillDef.mustKeyPress = false;
            specialSkillDef.cancelSprintingOnActivation = false;
            specialSkillDef.rechargeStock = 1;
            specialSkillDef.requiredStock = 1;
            specialSkillDef.stockToConsume = 1;
            // Icon from the Croco body's GenericSkill at index 1.
            specialSkillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;

            specialSkillDef.skillDescriptionToken = "The The had a sneeze whops infecting his enemys";
            specialSkillDef.skillName = "The Sneeze";
            specialSkillDef.skillNameToken = "The Sneeze";

            LoadoutAPI.AddSkillDef(specialSkillDef);

            skillLocator.special = TheBody.AddComponent<GenericSkill>();
            var newFamily2 = ScriptableObject.CreateInstance<SkillFamily>();

            newFamily2.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily2);

            Reflection.SetFieldValue(skillLocator.special, "_skillFamily", newFamily2);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = specialSkillDef,
                viewableNode = new ViewablesCatalog.Node(specialSkillDef.skillNameToken, false, null)
            };
        }

        /// <summary>
        /// Runs on every spawned copy of the body. It copies the first two AffixRed display rules
        /// onto the model as permanent children, whether or not that equipment is held.
        /// </summary>
        public class ApplyHorns : MonoBehaviour
        {
            private CharacterModel model;
            private ChildLocator childLocator;

            public void Start()
            {
                // Both lookups search the children, because the model and its ChildLocator sit on
                // the model object below the body root.
                model = GetComponentInChildren<CharacterModel>();
                childLocator = GetComponentInChildren<ChildLocator>();
                AddHorns();
            }
            /// <summary>
            /// The Unity bool check on model makes this a no-op when no CharacterModel was found.
            /// </summary>
            public void AddHorns()
            {
                if (model)
                {
                    DisplayRuleGroup drg = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixRed);

                    // Needs at least two rules, because both index 0 and index 1 are read. A group
                    // with zero or one rule attaches nothing.
                    if (drg.rules.Length > 1)
                    {
                        // FindChild resolves the rule's child name on this model; if the name is
                        // not found, that rule is skipped and the other one is still applied.
                        var parent0 = childLocator.FindChild(drg.rules[0].childName);
                        if (parent0) Apply(model, drg.rules[0].followerPrefab, parent0, drg.rules[0].localPos, Quaternion.Euler(drg.rules[0].localAngles), drg.rules[0].localScale);
                        var parent1 = childLocator.FindChild(drg.rules[1].childName);
                        if (parent1) Apply(model, drg.rules[1].followerPrefab, parent1, drg.rules[1].localPos, Quaternion.Euler(drg.rules[1].localAngles), drg.rules[1].localScale);
                    }
                }
            }
            /// <summary>
            /// Instantiates the prefab under the given parent, then sets its local position,
            /// rotation and scale, so the values are relative to that bone.
            /// </summary>
            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {
                // Passing the parent to Instantiate attaches the copy at creation, so it follows
                // the bone as it moves.
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab.gameObject, parent);
                gameObject.transform.localPosition = localPosition;
                gameObject.transform.localRotation = localRotation;
                gameObject.transform.localScale = localScale;

                // A LimbMatcher on the follower needs this model's ChildLocator to find its limbs;
                // it is passed in only when both are present.
                LimbMatcher component = gameObject.GetComponent<LimbMatcher>();
                if (component && childLocator)
                {
                    component.SetChildLocator(childLocator);
                }
            }
        }
    }
}
