/*
 * Builds a second playable survivor from the stock Bandit2 body: it clones and network-registers
 * the prefab, overwrites flags, color, portrait, stats and skins, then hands a SurvivorDef and the
 * body to PackLoader. HybridSetup runs three steps in order. TheSurvivor assigns HybridBody,
 * SkillSetup strips inherited skills and builds four single-variant slots, and CreateMaster clones
 * a monster master and points it at HybridBody. The later steps read the static HybridBody, so
 * TheSurvivor must come first. ApplyHorns, attached to the body, adds two equipment display pieces
 * to the model on spawn.
 */
using BepInEx;
using On;
using R2API.Networking;
using R2API;
using System;
using System.Linq;
using UnityEngine;
using R2API.Utils;
using EntityStates;
using R2API.Networking.Interfaces;
using RoR2;
using RoR2.Skills;
using Random = UnityEngine.Random;
using HybridPower;
namespace SELDANOR
{
    public static class PackHybrid
    {
        /// <summary>
        /// The cloned body prefab. It is null until TheSurvivor runs, and the skill builders and
        /// CreateMaster all read it.
        /// </summary>
        public static GameObject HybridBody;
        public static GameObject HybridDisplay;
        /// <summary>
        /// Master prefab made by CreateMaster; the master spawns HybridBody.
        /// </summary>
        public static GameObject HybridGanger;


        /// <summary>
        /// The order is required: both SkillSetup and CreateMaster dereference HybridBody, which
        /// only TheSurvivor sets.
        /// </summary>
        internal static void HybridSetup()
        {
            TheSurvivor();
            SkillSetup();
            CreateMaster();
        }
        internal static void TheSurvivor()
        {

            // Clones Bandit2Body into a new prefab named Hybrid_survivor and registers it so the
            // networking layer can spawn it on clients.
            HybridBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body"), "Hybrid_survivor");
            PrefabAPI.RegisterNetworkPrefab(HybridBody);

            HybridBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            HybridBody.tag = "Player";
            // Keeps only the source Bandit2 model's skin at index 1. Index 0 is dropped, so that
            // skin is the only one offered.
            HybridBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[] { Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1] };
            // The stock display prefab is used as is, not cloned, so changes through this field
            // would alter the shared asset.
            HybridDisplay= Resources.Load<GameObject>("Prefabs/Characterdisplays/Bandit2Display");
            CharacterBody bodyComponent = HybridBody.GetComponent<CharacterBody>();
            // Component.name renames the clone's GameObject, replacing the name given to
            // InstantiateClone.
            bodyComponent.name = "The Hybrid";
            bodyComponent.baseNameToken = "The Hybrid";
            // Assignment replaces every flag the Bandit2 clone carried with ImmuneToExecutes
            // alone, rather than adding to them.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.bodyColor = Color.magenta;
            // The portrait is loaded by resource path; if nothing exists at that path,
            // Resources.Load returns null and the portrait is empty.
            bodyComponent.portraitIcon = Resources.Load<Texture>("textures/achievementicons/texcrocokillscavengericon");
            bodyComponent.baseMaxHealth = 600f;
            bodyComponent.levelMaxHealth = 50f;
            bodyComponent.baseRegen = 5f;
            bodyComponent.levelRegen = 0.5f;
            bodyComponent.baseDamage = 7f;
            bodyComponent.levelDamage = 5f;
            bodyComponent.baseArmor = 70f;
            bodyComponent.baseJumpPower = 15f;
            bodyComponent.baseCrit = 10f;
            bodyComponent.levelCrit = 0.5f;
            bodyComponent.baseMoveSpeed = 12f;
            // Half the default attack speed: a state that divides its duration by attack speed
            // takes twice as long, so a 1 s base duration becomes 2 s at level 1.
            bodyComponent.baseAttackSpeed = 0.5f;
            bodyComponent.autoCalculateLevelStats = true;
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            // Crosshair and pod come from CrocoBody, and per-level move speed from LoaderBody,
            // replacing the values the Bandit2 clone started with.
            bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;

            // ApplyHorns acts on each spawned instance, since it needs the live model and
            // ChildLocator.
            HybridBody.AddComponent<ApplyHorns>();


            var survivor1 = ScriptableObject.CreateInstance<SurvivorDef>();
            survivor1.cachedName = "The_Hybrid";
            survivor1.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivor1.bodyPrefab = HybridBody;
            survivor1.displayPrefab = HybridDisplay;
            survivor1.outroFlavorToken = Environment.NewLine + Environment.NewLine;
            // The lower sort value places this survivor ahead of PackGeminiB's 106.
            survivor1.desiredSortPosition = 102f;

            PackLoader.survivorDefs.Add(survivor1);
            PackLoader.bodyPrefabs.Add(HybridBody);
        }
        internal static void SkillSetup()
        {
            var components1 = HybridBody.GetComponentsInChildren<GenericSkill>();
            foreach (GenericSkill primary1 in components1)
            {
                // DestroyImmediate clears the inherited skills before the new GenericSkill
                // components are added, so the SkillLocator slots refer only to the new ones.
                UnityEngine.Object.DestroyImmediate(primary1);
            }
            HybridBody.GetComponent<SkillLocator>();
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }
        internal static void PrimarySetup()
        {
            SkillLocator skillLocator = HybridBody.GetComponent<SkillLocator>();
            var primary1 = ScriptableObject.CreateInstance<SkillDef>();
            primary1.activationState = new SerializableEntityStateType(typeof(laser));
            primary1.activationStateMachineName = "Weapon";
            primary1.baseMaxStock = 1;
            // One stock comes back every 0.1 s, which allows at most about ten uses per second
            // from recharge alone. With beginSkillCooldownOnSkillEnd false, the timer starts on
            // activation, not when the laser state ends.
            primary1.baseRechargeInterval = 0.1f;
            primary1.beginSkillCooldownOnSkillEnd = false;
            primary1.canceledFromSprinting = false;
            primary1.fullRestockOnAssign = true;
            primary1.interruptPriority = EntityStates.InterruptPriority.Any;
            primary1.isCombatSkill = true;
            primary1.mustKeyPress = false;
            primary1.cancelSprintingOnActivation = true;
            primary1.rechargeStock = 1;
            primary1.requiredStock = 1;
            primary1.stockToConsume = 1;
            // Reuses the icon from Bandit2Body's GenericSkill at index 0, which depends on that
            // prefab's component order.
            primary1.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            primary1.skillDescriptionToken = "no more needed to say";
            primary1.skillName = "Thompsonn submachine";
            primary1.skillNameToken = "Thompson submachine";
            LoadoutAPI.AddSkillDef(primary1);
            skillLocator.primary = HybridBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            skillLocator.primary.SetFieldValue<SkillFamily>("_skillFamily", skillFamily);
            skillLocator.primary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primary1,
                viewableNode = new ViewablesCatalog.Node(primary1.skillNameToken, false, null)
            };
        }
        internal static void SecondarySetup()
        {
            SkillLocator skillLocator = HybridBody.GetComponent<SkillLocator>();
            var secondary1 = ScriptableObject.CreateInstance<SkillDef>();
            // The 1.5 s cooldown is counted from the end of BigIron, and mustKeyPress needs a
            // fresh press for each cast.
            secondary1.activationState = new SerializableEntityStateType(typeof(BigIron));
            secondary1.activationStateMachineName = "Weapon";
            secondary1.baseMaxStock = 1;
            secondary1.baseRechargeInterval = 1.5f;
            secondary1.beginSkillCooldownOnSkillEnd = true;
            secondary1.canceledFromSprinting = false;
            secondary1.fullRestockOnAssign = true;
            secondary1.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            secondary1.isCombatSkill = true;
            secondary1.mustKeyPress = true;
            secondary1.cancelSprintingOnActivation = false;
            secondary1.rechargeStock = 1;
            secondary1.requiredStock = 1;
            secondary1.stockToConsume = 1;
            // The icon comes from TreebotBody's GenericSkill at index 2; if that prefab's
            // components are reordered, the icon changes.
            secondary1.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/TreebotBody").GetComponents<GenericSkill>()[2].skillFamily.defaultSkillDef.icon;
            secondary1.skillDescriptionToken = "Hybrid uses his body power to unleash a magnetic force that launch enemys away from him";
            secondary1.skillName = "Force of Nature";
            secondary1.skillNameToken = "Force of Nature";
            LoadoutAPI.AddSkillDef(secondary1);
            skillLocator.secondary = HybridBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            skillLocator.secondary.SetFieldValue<SkillFamily>("_skillFamily", skillFamily);
            skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = secondary1,
                viewableNode = new ViewablesCatalog.Node(secondary1.skillNameToken, false, null)
            };
        }
        internal static void UtilitySetup()
        {
            SkillLocator skillLocator = HybridBody.GetComponent<SkillLocator>();
            var utility1 = ScriptableObject.CreateInstance<SkillDef>();
            // Borrows Huntress BlinkState but runs it on the Weapon machine like the other slots,
            // so it cannot overlap a weapon skill. mustKeyPress stops a held key from chaining
            // blinks.
            utility1.activationState = new SerializableEntityStateType(typeof(EntityStates.Huntress.BlinkState));
            utility1.activationStateMachineName = "Weapon";
            utility1.baseMaxStock = 1;
            utility1.baseRechargeInterval = 0.5f;
            utility1.beginSkillCooldownOnSkillEnd = true;
            utility1.canceledFromSprinting = false;
            utility1.fullRestockOnAssign = true;
            utility1.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            utility1.isCombatSkill = false;
            utility1.mustKeyPress = true;
            utility1.cancelSprintingOnActivation = true;
            utility1.rechargeStock = 1;
            utility1.requiredStock = 1;
            utility1.stockToConsume = 1;
            // The icon comes from CommandoBody's GenericSkill at index 1.
            utility1.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
            utility1.skillDescriptionToken = "Hybrid uses his phase shift drive to teleport in the direction you desire";
            utility1.skillName = "Phase Shift";
            utility1.skillNameToken = "Phase Shift";
            LoadoutAPI.AddSkillDef(utility1);
            skillLocator.utility = HybridBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            skillLocator.utility.SetFieldValue<SkillFamily>("_skillFamily", skillFamily);
            skillLocator.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = utility1,
                viewableNode = new ViewablesCatalog.Node(utility1.skillNameToken, false, null)
            };
        }
        internal static void SpecialSetup()
        {
            SkillLocator skillLocator = HybridBody.GetComponent<SkillLocator>();
            var special1 = ScriptableObject.CreateInstance<SkillDef>();
            // Uses the Past state with a 3 s cooldown counted from the state's end. With
            // fullRestockOnAssign false, stock is not refilled when the skill is assigned.
            special1.activationState = new SerializableEntityStateType(typeof(Past));
            special1.activationStateMachineName = "Weapon";
            special1.baseMaxStock = 1;
            special1.baseRechargeInterval = 3f;
            special1.beginSkillCooldownOnSkillEnd = true;
            special1.canceledFromSprinting = false;
            special1.fullRestockOnAssign = false;
            special1.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            special1.isCombatSkill = true;
            special1.mustKeyPress = false;
            special1.cancelSprintingOnActivation = false;
            special1.rechargeStock = 1;
            special1.requiredStock = 1;
            special1.stockToConsume = 1;
            // The icon comes from MercBody's GenericSkill at index 1, which is a different slot
            // from the index-2 icon PackGeminiB takes from the same body.
            special1.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
            special1.skillDescriptionToken = "Hybrid OVERLOAD his cooler core to blast icecicles causing overheat";
            special1.skillName = "BlastFromThePast";
            special1.skillNameToken = "BlastFromThePast";
            LoadoutAPI.AddSkillDef(special1);
            // The new GenericSkill is stored in the locator's special slot first, so the lines
            // below can reach it through skillLocator.special.
            skillLocator.special = HybridBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // A single variant makes this the only special available; the entry is written after
            // LoadoutAPI registration, through the same array.
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            // Sets the private _skillFamily field by reflection, so the string has to match
            // GenericSkill's member name exactly.
            skillLocator.special.SetFieldValue<SkillFamily>("_skillFamily", skillFamily);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = special1,
                viewableNode = new ViewablesCatalog.Node(special1.skillNameToken, false, null)
            };
        }
        internal static void CreateMaster()
        {
            // The third argument registers the cloned master for networking as part of
            // InstantiateClone.
            HybridGanger = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/charactermasters/ClayBruiserMaster"), "HybridMonsterMaster", true);
            // Only the spawned body changes; the rest of the cloned ClayBruiserMaster stays as it
            // was. HybridBody must already exist here, which HybridSetup's order guarantees.
            HybridGanger.GetComponent<CharacterMaster>().bodyPrefab = HybridBody;
            // The master is only queued in PackLoader's list, like the survivor def and the body.
            PackLoader.masterPrefabs.Add(HybridGanger);
        }
        /// <summary>
        /// Puts the first two AffixRed display rules onto this body's model at spawn, so the pieces
        /// appear without the equipment.
        /// </summary>
        public class ApplyHorns : MonoBehaviour
        {
            private CharacterModel model;

            private ChildLocator childLocator;

            public void Start()
            {
                // Both lookups search children, because the model and its locator sit below the
                // body object.
                model = GetComponentInChildren<CharacterModel>();
                childLocator = GetComponentInChildren<ChildLocator>();
                AddHorns1();
            }
            public void AddHorns1()
            {
                if (model)
                {
                    // The rules come from the model's own itemDisplayRuleSet, so placement follows
                    // the set the Bandit2 clone carries.
                    DisplayRuleGroup ruleGroup1 = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixRed);
                    // Requires at least two rules, so indexes 0 and 1 exist. A single rule adds
                    // nothing, and rules past the second are not used.
                    if (ruleGroup1.rules.Length > 1)
                    {
                        Transform transform1 = childLocator.FindChild(ruleGroup1.rules[0].childName);
                        // If the named child is not in the locator, this rule is skipped and the
                        // second is still tried.
                        if (transform1)
                        {
                            Apply(model, ruleGroup1.rules[0].followerPrefab, transform1, ruleGroup1.rules[0].localPos, Quaternion.Euler(ruleGroup1.rules[0].localAngles), ruleGroup1.rules[0].localScale);
                        }
                        Transform transform2 = childLocator.FindChild(ruleGroup1.rules[1].childName);
                        if (transform2)
                        {
                            Apply(model, ruleGroup1.rules[1].followerPrefab, transform2, ruleGroup1.rules[1].localPos, Quaternion.Euler(ruleGroup1.rules[1].localAngles), ruleGroup1.rules[1].localScale);
                        }
                    }
                }
            }

            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {
                // The copy is parented under the target transform, and the rule's position,
                // rotation and scale are then set relative to it.
                GameObject gameObject = Instantiate(prefab.gameObject, parent);
                gameObject.transform.localPosition = localPosition;
                gameObject.transform.localRotation = localRotation;
                gameObject.transform.localScale = localScale;
                // A LimbMatcher on the copy is pointed at this body's ChildLocator when both
                // exist; otherwise the piece just keeps the offsets set above.
                LimbMatcher component = gameObject.GetComponent<LimbMatcher>();
                if (component && childLocator)
                {
                    component.SetChildLocator(childLocator);
                }
            }
                      
        }
    }
} 
