/*
 * Builds a playable survivor by cloning the stock mage body prefab, registering the clone for
 * networking, overwriting its stats, skin list and crosshair, and handing a new SurvivorDef plus
 * the body to PackLoader's lists. GeminiBSetup is the entry point, and TheSurvivor must run first
 * because every later step reads the static GeminiBBody it assigns. SkillSetup then strips the
 * inherited GenericSkill components and calls the four slot builders. Each slot builder makes a
 * SkillDef, a one-variant SkillFamily and a fresh GenericSkill wired into the body's SkillLocator.
 * ApplyDef, attached to the body, copies two equipment display pieces onto the model when an
 * instance spawns.
 */
using System;
using UnityEngine;
using R2API;
using R2API.Utils;
using EntityStates;
using R2API.Networking.Interfaces;
using RoR2;
using RoR2.Skills;
using Random = UnityEngine.Random;
using GeminiBS;
namespace SELDANOR
{
    public static class PackGeminiB
    {
        /// <summary>
        /// Holds the cloned body prefab; it is null until TheSurvivor runs, and every setup method
        /// below reads it.
        /// </summary>
        public static GameObject GeminiBBody;
        /// <summary>
        /// Points at the stock display prefab itself, not a clone, so edits made through this field
        /// would change the shared asset.
        /// </summary>
        public static GameObject GeminiBDisplay;
        public static GameObject GeminiBGanger;
        /// <summary>
        /// Order matters: SkillSetup dereferences GeminiBBody, which only TheSurvivor assigns.
        /// </summary>
        internal static void GeminiBSetup()
        {
            TheSurvivor();
            SkillSetup();
        }
        internal static void TheSurvivor()
        {
           
            // The clone is a new prefab named GeminiB_survivor, and registering it lets the
            // networking layer spawn it on clients.
            GeminiBBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody"), "GeminiB_survivor");
            PrefabAPI.RegisterNetworkPrefab(GeminiBBody);
         
            // Turns off hit-stun from SetStateOnHurt, so damage does not knock the body out of its
            // current state through that component.
            GeminiBBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            GeminiBBody.GetComponent<CharacterDirection>().forward = Vector3.forward * 1f;
            GeminiBBody.tag = "Player";
            // Replaces the skin list with a single entry: the source mage model's skin at index 1,
            // reached through its ModelLocator. The skin at index 0 is not carried over, so that
            // index-1 skin is the only one offered.
            GeminiBBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[] { Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1] };
            GeminiBDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/MageDisplay");
            CharacterBody bodyComponent = GeminiBBody.GetComponent<CharacterBody>();
            // Component.name renames the clone's GameObject, overriding the name given to
            // InstantiateClone; baseNameToken is a separate string.
            bodyComponent.name = "The GeminiB";
            bodyComponent.baseNameToken = "The GeminiB";
            bodyComponent.baseMaxHealth = 400f;
            bodyComponent.levelMaxHealth = 25f;
            bodyComponent.baseRegen = 2f;
            bodyComponent.levelRegen = 0.4f;
            bodyComponent.baseDamage = 10f;
            bodyComponent.levelDamage = 1f;
            bodyComponent.baseArmor = 20f;
            bodyComponent.baseJumpPower = 10f;
            bodyComponent.baseCrit = 5f;
            bodyComponent.levelCrit = 0.75f;
            bodyComponent.baseMoveSpeed = 8f;
            bodyComponent.baseAttackSpeed = 1f;
            bodyComponent.autoCalculateLevelStats = true;
            // Crosshair and pod prefab are borrowed from CrocoBody, and per-level move speed from
            // LoaderBody, in place of the values the mage clone started with.
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;
        
            // ApplyDef does its work on each spawned instance rather than here, because it needs
            // the instantiated model and its ChildLocator.
            GeminiBBody.AddComponent<ApplyDef>();
      
            var survivor1 = ScriptableObject.CreateInstance<SurvivorDef>();
            survivor1.cachedName = "The_GeminiB";
            // The description and outro tokens are only two line breaks each.
            survivor1.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivor1.bodyPrefab = GeminiBBody;
            survivor1.displayPrefab = GeminiBDisplay;
            survivor1.outroFlavorToken = Environment.NewLine + Environment.NewLine;
            // Survivors are ordered by this value, so 106 places this one after PackHybrid's 102.
            survivor1.desiredSortPosition = 106f;

            // Both the def and the body are only added to PackLoader's shared lists; nothing in
            // this method registers them with the game directly.
            PackLoader.survivorDefs.Add(survivor1);
            PackLoader.bodyPrefabs.Add(GeminiBBody);
        }
        internal static void SkillSetup()
        {
            var components1 = GeminiBBody.GetComponentsInChildren<GenericSkill>();
            foreach (GenericSkill primary1 in components1)
            {
                // DestroyImmediate removes the inherited skills at once rather than at frame end.
                // They are gone before the new GenericSkill components are added, so the
                // SkillLocator slots end up pointing only at those.
                UnityEngine.Object.DestroyImmediate(primary1);
            }
            GeminiBBody.GetComponent<SkillLocator>();
            // Each slot builder fetches the SkillLocator again and overwrites one slot, so their
            // relative order does not matter, but all must follow the removal above.
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }
        internal static void PrimarySetup()
        {
            SkillLocator skillLocator = GeminiBBody.GetComponent<SkillLocator>();
            var primary1 = ScriptableObject.CreateInstance<SkillDef>();
            // Enters FireGround on the Weapon state machine. Every slot in this file uses that
            // machine, so two skills cannot run side by side, and interruptPriority decides which
            // one may cut in.
            primary1.activationState = new SerializableEntityStateType(typeof(FireGround));
            primary1.activationStateMachineName = "Weapon";
            primary1.baseMaxStock = 1;
            // A zero recharge with one stock gives the used stock back right away, so the primary
            // can fire again as soon as its state allows. Priority Any lets any other skill
            // interrupt it.
            primary1.baseRechargeInterval = 0f;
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
            // Takes the icon of the default skill in MercBody's GenericSkill at index 2; the index
            // follows that prefab's component order, so a change there changes the icon.
            primary1.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponents<GenericSkill>()[2].skillFamily.defaultSkillDef.icon;
            primary1.skillDescriptionToken = "Rips the soul of the enemy making them unable to heal";
            primary1.skillName = "Soul Ripper";
            primary1.skillNameToken = "Soul Ripper";
            // Registering with LoadoutAPI is what puts this SkillDef into the skill catalog; an
            // unregistered def would not be found there.
            LoadoutAPI.AddSkillDef(primary1);
            skillLocator.primary = GeminiBBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // Exactly one variant leaves only this skill selectable for the slot. The slot is
            // filled after registration, through the same array object.
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            // Writes the family into GenericSkill's private _skillFamily field by reflection, so
            // the string must match that member name exactly.
            skillLocator.primary.SetFieldValue<SkillFamily>("_skillFamily", skillFamily);
            // The viewable node is a leaf with no parent, named by the skill's name token.
            skillLocator.primary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primary1,
                viewableNode = new ViewablesCatalog.Node(primary1.skillNameToken, false, null)
            };
        }
        internal static void SecondarySetup()
        {
            SkillLocator skillLocator = GeminiBBody.GetComponent<SkillLocator>();
            var secondary1 = ScriptableObject.CreateInstance<SkillDef>();
            // With beginSkillCooldownOnSkillEnd, the 5 s cooldown starts only when the GeminiB2
            // state ends. mustKeyPress needs a fresh press, so holding the key does not recast.
            secondary1.activationState = new SerializableEntityStateType(typeof(GeminiB2));
            secondary1.activationStateMachineName = "Weapon";
            secondary1.baseMaxStock = 1;
            secondary1.baseRechargeInterval = 5f;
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
            secondary1.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;
            secondary1.skillDescriptionToken = "Summon a mushroom";
            secondary1.skillName = "Shormy";
            secondary1.skillNameToken = "Shroomy";
            LoadoutAPI.AddSkillDef(secondary1);
            skillLocator.secondary = GeminiBBody.AddComponent<GenericSkill>();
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
            SkillLocator skillLocator = GeminiBBody.GetComponent<SkillLocator>();
            var utility1 = ScriptableObject.CreateInstance<SkillDef>();
            utility1.activationState = new SerializableEntityStateType(typeof(FireWall));
            utility1.activationStateMachineName = "Weapon";
            utility1.baseMaxStock = 1;
            // The half-second recharge counts from the end of FireWall. Because isCombatSkill is
            // false, using it does not count as a combat action.
            utility1.baseRechargeInterval = 0.5f;
            utility1.beginSkillCooldownOnSkillEnd = true;
            utility1.canceledFromSprinting = false;
            utility1.fullRestockOnAssign = true;
            utility1.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            utility1.isCombatSkill = false;
            utility1.mustKeyPress = false;
            utility1.cancelSprintingOnActivation = true;
            utility1.rechargeStock = 1;
            utility1.requiredStock = 1;
            utility1.stockToConsume = 1;
            utility1.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            utility1.skillDescriptionToken = "Summon a Elder lemurian";
            utility1.skillName = "BigMouth";
            utility1.skillNameToken = "BigMouth";
            LoadoutAPI.AddSkillDef(utility1);
            skillLocator.utility = GeminiBBody.AddComponent<GenericSkill>();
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
            SkillLocator skillLocator = GeminiBBody.GetComponent<SkillLocator>();
            var special1 = ScriptableObject.CreateInstance<SkillDef>();
            // Reuses the stock Bandit2 FireShotgun2 state. With fullRestockOnAssign false, the
            // stock is not refilled when the skill is assigned to the slot.
            special1.activationState = new SerializableEntityStateType(typeof(EntityStates.Bandit2.Weapon.FireShotgun2));
            special1.activationStateMachineName = "Weapon";
            special1.baseMaxStock = 1;
            special1.baseRechargeInterval = 5f;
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
            // The icon comes from CaptainBody's GenericSkill at index 1, so it depends on that
            // prefab's component order.
            special1.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
            special1.skillDescriptionToken = "Summon a Clay brushier";
            special1.skillName = "GUNNEM";
            special1.skillNameToken = "GUNNEM";
            LoadoutAPI.AddSkillDef(special1);
            skillLocator.special = GeminiBBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            skillLocator.special.SetFieldValue<SkillFamily>("_skillFamily", skillFamily);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = special1,
                viewableNode = new ViewablesCatalog.Node(special1.skillNameToken, false, null)
            };
        }
        /// <summary>
        /// Copies the first two display rules of the AffixRed equipment onto this body's own model,
        /// so those pieces show without the equipment being held.
        /// </summary>
        public class ApplyDef : MonoBehaviour
        {
            /// <summary>
            /// Found once in Start; AddDef does nothing while it is missing.
            /// </summary>
            private CharacterModel model;

            private ChildLocator childLocator;

            /// <summary>
            /// Start runs once, after the spawned instance and its model children exist, so the
            /// child lookups can find them.
            /// </summary>
            public void Start()
            {
                model = GetComponentInChildren<CharacterModel>();
                childLocator = GetComponentInChildren<ChildLocator>();
                AddDef();
            }
            public void AddDef()
            {
                if (model)
                {
                    // Reads the rule group from the model's own itemDisplayRuleSet, so placement
                    // follows whatever set the cloned body carries.
                    DisplayRuleGroup ruleGroup1 = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixRed);
                    // The guard makes indexes 0 and 1 safe to read. A group with zero or one rule
                    // adds nothing, and any rules past index 1 are ignored.
                    if (ruleGroup1.rules.Length > 1)
                    {
                        Transform transform1 = childLocator.FindChild(ruleGroup1.rules[0].childName);
                        // FindChild yields nothing for an unknown child name, and that rule is
                        // then skipped without affecting the second one.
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
                // Parenting under the target transform makes the piece follow it, and the rule's
                // local offsets below are applied relative to that parent.
                GameObject gameObject = Instantiate(prefab.gameObject, parent);
                gameObject.transform.localPosition = localPosition;
                gameObject.transform.localRotation = localRotation;
                gameObject.transform.localScale = localScale;
                // A LimbMatcher on the copied piece is given this body's ChildLocator, so it
                // matches against these limbs; pieces without one are left as placed.
                LimbMatcher component = gameObject.GetComponent<LimbMatcher>();
                if (component && childLocator)
                {
                    component.SetChildLocator(childLocator);
                }
            }
        }
    }
} 
