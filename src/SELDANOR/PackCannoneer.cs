/*
 * Builds a playable survivor and a matching AI master by cloning a clay bruiser body, rescaling
 * it, setting fresh stats and replacing all its skills with four single-variant skill families.
 * GunnerSetup fixes the order: TheSurvivor creates the body and display prefabs held in the static
 * fields, SkillSetup rewires that body's skills, and CreateMaster points a cloned master at it.
 * The survivor definition, body and master are handed to PackLoader's shared lists. A nested
 * component, added to the body, attaches two borrowed item-display models at spawn time.
 */
using System;
using UnityEngine;
using RoR2;
using R2API;
using EntityStates;
using UnityEngine.Networking;
using Cannon;
using RoR2.Skills;
using R2API.Utils;
namespace SELDANOR
{
    public static class PackCannoneer
    {
        /// <summary>
        /// Body prefab created in TheSurvivor; every later setup step reads it, so it is null until
        /// TheSurvivor has run.
        /// </summary>
        public static GameObject CannonBody;
        /// <summary>
        /// Clone of the body's model base, used as the survivor's display prefab.
        /// </summary>
        public static GameObject CannonDisplay;
        /// <summary>
        /// Cloned master whose bodyPrefab is CannonBody.
        /// </summary>
        public static GameObject CannonUmbra;
        /// <summary>
        /// The order matters: SkillSetup and CreateMaster both dereference CannonBody, which only
        /// TheSurvivor assigns.
        /// </summary>
        internal static void GunnerSetup()
        {
            TheSurvivor();
            SkillSetup();
            CreateMaster();
        }
        internal static void TheSurvivor()
        {
            // The clone keeps every component of the source body, so the steps below only adjust
            // what differs.
            CannonBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/characterbodies/claybruiserbody"), "Cannoneer_survivor");
            CannonBody.GetComponent<ModelLocator>().modelBaseTransform.gameObject.transform.localScale = Vector3.one * 1.5f;
            // Shifts the model base by the body's forward vector. Translate defaults to
            // Space.Self, so the vector is read in the model base's own axes.
            CannonBody.GetComponent<ModelLocator>().modelBaseTransform.gameObject.transform.Translate(new Vector3(0, 0, 0) + CannonBody.transform.forward);
            // Moves the aim origin 0.15 up and 0.8 forward in its own axes.
            CannonBody.GetComponent<CharacterBody>().aimOriginTransform.Translate(new Vector3( 0, 0.15f, 0.8f));
            PrefabAPI.RegisterNetworkPrefab(CannonBody);
            CannonBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            CannonBody.tag = "Player";
            // The display is cloned after the 1.5 scale was set on the model base. Its localScale
            // is then overwritten with an absolute 0.6, not multiplied.
            CannonDisplay = PrefabAPI.InstantiateClone(CannonBody.GetComponent<ModelLocator>().modelBaseTransform.gameObject, "CannonDisplay", true);
            CannonDisplay.transform.localScale = Vector3.one * 0.6f;
            CannonDisplay.AddComponent<NetworkIdentity>();
            CharacterBody bodyComponent = CannonBody.GetComponent<CharacterBody>();
            bodyComponent.name = "The Cannoneer";
            bodyComponent.baseNameToken = "The Cannoneer";
            // Assignment replaces all body flags copied from the source, leaving ImmuneToExecutes
            // as the only one.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.portraitIcon = Resources.Load<Texture>("textures/itemicons/texbehemothicon");
            // With level stats auto-calculated, each level past the first adds the level value.
            // For example, max health at level 3 is 550 + 2 × 20 = 590.
            bodyComponent.baseMaxHealth = 550;
            bodyComponent.levelMaxHealth = 20;
            bodyComponent.baseRegen = 0;
            bodyComponent.levelRegen = 0.1f;
            bodyComponent.baseDamage = 8;
            bodyComponent.levelDamage = 2.5f;
            bodyComponent.baseArmor = 70;
            bodyComponent.baseJumpPower = 15;
            bodyComponent.baseCrit = 5;
            bodyComponent.levelCrit = 0.75f;
            bodyComponent.baseMoveSpeed = 10;
            bodyComponent.sprintingSpeedMultiplier = 2;
            bodyComponent.baseAttackSpeed = 1;
            bodyComponent.autoCalculateLevelStats = true;
            // The crosshair and drop pod are borrowed from the CrocoBody prefab; the move-speed
            // growth below comes from LoaderBody.
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;
            // ApplyHorns is added to the prefab, so every spawned instance runs its Start.
            CannonBody.AddComponent<ApplyHorns>();
            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "The_Canooneer";
            // The description and outro tokens are just two line breaks.
            survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivorDef.bodyPrefab = CannonBody;
            survivorDef.displayPrefab = CannonDisplay;
            survivorDef.outroFlavorToken = Environment.NewLine + Environment.NewLine;
            survivorDef.desiredSortPosition = 101;
            PackLoader.survivorDefs.Add(survivorDef);
            PackLoader.bodyPrefabs.Add(CannonBody);
        }
        /// <summary>
        /// Removes every GenericSkill on the body and its children, then builds the four slots
        /// anew. Each slot method looks up the SkillLocator itself.
        /// </summary>
        internal static void SkillSetup()
        {

                foreach (GenericSkill obj in CannonBody.GetComponentsInChildren<GenericSkill>())
                {

                    // DestroyImmediate removes the components at once instead of at frame end.
                    // This leaves the GenericSkills added next as the only ones on the prefab.
                    UnityEngine.Object.DestroyImmediate(obj);
                }
            SkillLocator skillLocator = CannonBody.GetComponent<SkillLocator>();

            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();

        }
        /// <summary>
        /// The four slot methods share one pattern. Each builds a SkillDef, registers it, adds a
        /// GenericSkill to the body and assigns it to the locator slot. It then creates a one-slot
        /// SkillFamily, registers it, writes it into the GenericSkill's private _skillFamily field
        /// by reflection and fills the single variant.
        /// </summary>
        internal static void PrimarySetup()
        {
            SkillLocator skillLocator = CannonBody.GetComponent<SkillLocator>();
            SkillDef primarySkillDef = ScriptableObject.CreateInstance<SkillDef>();
            // Pressing primary puts the "Weapon" state machine into minigunner.
            primarySkillDef.activationState = new SerializableEntityStateType(typeof(minigunner));
            primarySkillDef.activationStateMachineName = "Weapon";
            primarySkillDef.baseMaxStock = 1;
            primarySkillDef.baseRechargeInterval = 0.5f;
            // With one stock and a 0.5 s interval, the cooldown starts only after the state ends.
            // The next shot therefore comes at least 0.5 s after the previous one finishes.
            primarySkillDef.beginSkillCooldownOnSkillEnd = true;
            primarySkillDef.canceledFromSprinting = false;
            primarySkillDef.fullRestockOnAssign = true;
            primarySkillDef.interruptPriority = InterruptPriority.PrioritySkill;
            primarySkillDef.isCombatSkill = true;
            // mustKeyPress false lets holding the button re-fire whenever stock is available.
            primarySkillDef.mustKeyPress = false;
            primarySkillDef.cancelSprintingOnActivation = false;
            primarySkillDef.rechargeStock = 1;
            primarySkillDef.requiredStock = 1;
            primarySkillDef.stockToConsume = 1;
            primarySkillDef.icon = Resources.Load<Sprite>("textures/achievementicons/textotalmoneycollectedicon");
            primarySkillDef.skillDescriptionToken = "shot a a cannon in enemys direction";
            primarySkillDef.skillName = "mini cannon";
            primarySkillDef.skillNameToken = "mini cannon";


            LoadoutAPI.AddSkillDef(primarySkillDef);
            skillLocator.primary = CannonBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // One slot means this variant is the only choice for the slot.
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            // The family is written through reflection, then read back through skillFamily. That
            // is the same object, so filling variants[0] afterwards lands in the registered
            // family.
            skillLocator.primary.SetFieldValue("_skillFamily", newFamily);
            skillLocator.primary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primarySkillDef,
                viewableNode = new ViewablesCatalog.Node(primarySkillDef.skillNameToken, false, null)
            };
        }

        internal static void SecondarySetup()
        {
            SkillLocator skillLocator = CannonBody.GetComponent<SkillLocator>();
            SkillDef secondarySkillDef = ScriptableObject.CreateInstance<SkillDef>();
            // Secondary runs ShockBomb on the same "Weapon" machine, with a 2.5 s recharge.
            secondarySkillDef.activationState = new SerializableEntityStateType(typeof(ShockBomb));
            secondarySkillDef.activationStateMachineName = "Weapon";
            secondarySkillDef.baseMaxStock = 1;
            secondarySkillDef.baseRechargeInterval = 2.5f;
            secondarySkillDef.beginSkillCooldownOnSkillEnd = true;
            secondarySkillDef.canceledFromSprinting = false;
            secondarySkillDef.fullRestockOnAssign = true;
            secondarySkillDef.interruptPriority = InterruptPriority.PrioritySkill;
            secondarySkillDef.isCombatSkill = true;
            secondarySkillDef.mustKeyPress = false;
            secondarySkillDef.cancelSprintingOnActivation = false;
            secondarySkillDef.rechargeStock = 1;
            secondarySkillDef.requiredStock = 1;
            secondarySkillDef.stockToConsume = 1;
            // The icon comes from the default skill of CrocoBody's first GenericSkill. This relies
            // on that prefab having at least one GenericSkill with a populated family.
            secondarySkillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            secondarySkillDef.skillDescriptionToken = "shots a loving cannon ball that deal extra damage to enemys on low health";
            secondarySkillDef.skillName = "blow your load and hit the road";
            secondarySkillDef.skillNameToken = "blow your load and hit the road";
            LoadoutAPI.AddSkillDef(secondarySkillDef);
            skillLocator.secondary = CannonBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            skillLocator.secondary.SetFieldValue("_skillFamily", newFamily);
            skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = secondarySkillDef,
                viewableNode = new ViewablesCatalog.Node(secondarySkillDef.skillNameToken, false, null)
            };
        }
        internal static void UtilitySetup()
        {
            SkillLocator skillLocator = CannonBody.GetComponent<SkillLocator>();
            SkillDef utilitySkillDef = ScriptableObject.CreateInstance<SkillDef>();
            // Utility reuses the Huntress blink state on the "Weapon" machine.
            utilitySkillDef.activationState = new SerializableEntityStateType(typeof(EntityStates.Huntress.BlinkState));
            utilitySkillDef.activationStateMachineName = "Weapon";
            utilitySkillDef.baseMaxStock = 1;
            // With a zero recharge interval and one stock, availability is bounded by the blink
            // state's own duration.
            utilitySkillDef.baseRechargeInterval = 0;
            utilitySkillDef.beginSkillCooldownOnSkillEnd = true;
            utilitySkillDef.canceledFromSprinting = false;
            utilitySkillDef.fullRestockOnAssign = true;
            utilitySkillDef.interruptPriority = InterruptPriority.PrioritySkill;
            utilitySkillDef.isCombatSkill = false;
            // Unlike the other slots, the utility needs a fresh press each time. It also stops
            // sprinting and is marked non-combat.
            utilitySkillDef.mustKeyPress = true;
            utilitySkillDef.cancelSprintingOnActivation = true;
            utilitySkillDef.rechargeStock = 1;
            utilitySkillDef.requiredStock = 1;
            utilitySkillDef.stockToConsume = 1;
            // Index 3 picks LoaderBody's fourth GenericSkill by component order. A prefab with
            // fewer than four would throw here.
            utilitySkillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;
            utilitySkillDef.skillDescriptionToken = "The Gunner Overclocks her cells allowing her to boost her (causing her to overcharge with eletrcity and boost her armor)";
            utilitySkillDef.skillName = "Wild overclock";
            utilitySkillDef.skillNameToken = "Wild overclock";
            LoadoutAPI.AddSkillDef(utilitySkillDef);
            skillLocator.utility = CannonBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            skillLocator.utility.SetFieldValue("_skillFamily", newFamily);
            skillLocator.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = utilitySkillDef,
                viewableNode = new ViewablesCatalog.Node(utilitySkillDef.skillNameToken, false, null)
            };
        }
        internal static void SpecialSetup()
        {
            SkillLocator skillLocator = CannonBody.GetComponent<SkillLocator>();
            SkillDef specialSkillDef = ScriptableObject.CreateInstance<SkillDef>();
            // Special runs NecroStuff.M2 with a 5 s recharge.
            specialSkillDef.activationState = new SerializableEntityStateType(typeof(NecroStuff.M2));
            specialSkillDef.activationStateMachineName = "Weapon";
            specialSkillDef.baseMaxStock = 1;
            specialSkillDef.baseRechargeInterval = 5;
            specialSkillDef.beginSkillCooldownOnSkillEnd = true;
            specialSkillDef.canceledFromSprinting = false;
            // This is the only slot that does not refill its stock when assigned, so the special
            // may start on cooldown.
            specialSkillDef.fullRestockOnAssign = false;
            specialSkillDef.interruptPriority = InterruptPriority.PrioritySkill;
            specialSkillDef.isCombatSkill = true;
            specialSkillDef.mustKeyPress = false;
            specialSkillDef.cancelSprintingOnActivation = false;
            specialSkillDef.rechargeStock = 1;
            specialSkillDef.requiredStock = 1;
            specialSkillDef.stockToConsume = 1;
            specialSkillDef.icon = Resources.Load<Sprite>("textures/itemicons/texsiphononlowhealthicon");
            specialSkillDef.skillDescriptionToken = "The Gunner uses her cells to become fully overloaded causing insane amount of AoE (giving her short immunity fire boost and full crit)";
            specialSkillDef.skillName = "Wild OVERLOAD";
            specialSkillDef.skillNameToken = "Wild OVERLOAD";
            LoadoutAPI.AddSkillDef(specialSkillDef);
            skillLocator.special = CannonBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            skillLocator.special.SetFieldValue("_skillFamily", newFamily);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = specialSkillDef,
                viewableNode = new ViewablesCatalog.Node(specialSkillDef.skillNameToken, false, null)
            };
        }
        internal static void CreateMaster()
        {
            // The AI master is a clone of the clay bruiser master. Replacing its bodyPrefab makes
            // it spawn CannonBody while keeping the clone's AI components.
            CannonUmbra = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/charactermasters/ClayBruiserMaster"), "GunnerMonsterMaster", true);
            CannonUmbra.GetComponent<CharacterMaster>().bodyPrefab = CannonBody;
            PackLoader.masterPrefabs.Add(CannonUmbra);
        }

        /// <summary>
        /// Adds two display groups taken from the model's own item display rule set at spawn. The
        /// models appear whether or not the body holds the equipment or item.
        /// </summary>
        public class ApplyHorns : MonoBehaviour
        {
            CharacterModel model;
            ChildLocator childLocator;
            public void Start()
            {
                // Both lookups search children, since the CharacterModel and ChildLocator live on
                // the model under the body.
                model = GetComponentInChildren<CharacterModel>();
                childLocator = GetComponentInChildren<ChildLocator>();
                AddHorns();
                AddHorns2();
            }

            public void AddHorns()
            {
                if (model)
                {
                    // Uses the rule group registered for the AffixRed equipment. Only its first
                    // two rules are used.
                    var rule = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixRed);
                    // The guard requires at least two rules because indexes 0 and 1 are read. A
                    // group with a single rule places nothing.
                    if (rule.rules.Length > 1)
                    {
                        // Each rule names a child transform. When the locator lacks that child,
                        // that rule is skipped and the other is still tried.
                        var childLocation = childLocator.FindChild(rule.rules[0].childName);
                        if (childLocation)
                        {
                            Apply(model, rule.rules[0].followerPrefab, childLocation, rule.rules[0].localPos,
                                Quaternion.Euler(rule.rules[0].localAngles), rule.rules[0].localScale);
                        }
                        var secondChildLocation = childLocator.FindChild(rule.rules[1].childName);
                        if (secondChildLocation)
                        {
                            Apply(model, rule.rules[1].followerPrefab, secondChildLocation, rule.rules[1].localPos,
                                Quaternion.Euler(rule.rules[1].localAngles), rule.rules[1].localScale);
                        }
                    }
                }
            }
            /// <summary>
            /// Same steps as AddHorns for the IncreaseHealing item's rule group.
            /// </summary>
            public void AddHorns2()
            {
                var rule = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.IncreaseHealing);
                if(rule.rules.Length > 1)
                {
                    var childLocation = childLocator.FindChild(rule.rules[0].childName);
                    if (childLocation)
                    {
                        Apply(model, rule.rules[0].followerPrefab, childLocation, rule.rules[0].localPos,
                            Quaternion.Euler(rule.rules[0].localAngles), rule.rules[0].localScale);
                    }
                    var secondChildLocation = childLocator.FindChild(rule.rules[1].childName);
                    if (secondChildLocation)
                    {
                        Apply(model, rule.rules[1].followerPrefab, secondChildLocation, rule.rules[1].localPos,
                            Quaternion.Euler(rule.rules[1].localAngles), rule.rules[1].localScale);
                    }
                }
            }
            /// <summary>
            /// Instantiates the prefab under the given parent, then sets the local transform. The
            /// values are therefore relative to the bone the rule names, not to world space.
            /// </summary>
            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {
                var p = Instantiate(prefab.gameObject, parent);
                p.transform.localPosition = localPosition;
                p.transform.localRotation = localRotation;
                p.transform.localScale = localScale;
                // A LimbMatcher on the copy is given this body's ChildLocator, so it can find the
                // limbs it matches against. That only happens when both exist.
                var l = p.GetComponent<LimbMatcher>();
                if (l && childLocator)
                    l.SetChildLocator(childLocator);
            }

        }
    }
}
