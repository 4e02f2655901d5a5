/*
 * Builds a playable survivor and an AI master by cloning the game's Bandit2 body and the
 * ClayBruiserMaster prefab, then reshaping both. WildSetup runs three steps in a fixed order:
 * TheSurvivor clones and registers the body into WildBody, SkillSetup strips that clone's skills
 * and gives it four new single-variant skill families, and CreateMaster points a cloned master at
 * the same body. The body, survivor definition and master are appended to lists held by
 * PackLoader. The nested ApplyHorns component rides on the body and attaches two item display
 * models to each spawned instance when it starts.
 */
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.Skills;
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace SELDANOR
{
    public static class PackWild
    {
        /// <summary>
        /// Cloned body prefab; it stays null until TheSurvivor runs, and every later setup step
        /// reads it.
        /// </summary>
        public static GameObject WildBody;
        /// <summary>
        /// Holds the game's own Bandit2 display asset, not a copy, so any change made through this
        /// field also changes the stock survivor's display.
        /// </summary>
        public static GameObject WildDisplay;
        /// <summary>
        /// Cloned master whose bodyPrefab is WildBody; CreateMaster sets it.
        /// </summary>
        public static GameObject WildGanger;

        /// <summary>
        /// The order matters: SkillSetup and CreateMaster dereference WildBody, so running either
        /// before TheSurvivor fails on a null body.
        /// </summary>
        internal static void WildSetup()
        {
            TheSurvivor();
            SkillSetup();
            CreateMaster();
        }
        internal static void TheSurvivor()
        {
            // InstantiateClone copies the Bandit2 body under a new name, so the edits below leave
            // the original prefab untouched. Registering the copy as a network prefab lets clients
            // spawn the same object.
            WildBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body"), "Wild_survivor");
            PrefabAPI.RegisterNetworkPrefab(WildBody);

            // Turns off hit stun, so incoming damage does not force the body into the stunned
            // state.
            WildBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            

            WildBody.GetComponent<EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase>();

            WildBody.tag = "Player";

            // Replaces the skin list with a one-element array holding the original Bandit2 model's
            // second skin (index 1), so that skin is the only one offered.
            WildBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[] { Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1] };
            // display
            WildDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/Bandit2Display");

            CharacterBody bodyComponent = WildBody.GetComponent<CharacterBody>();
            bodyComponent.name = "The Wild";
            bodyComponent.baseNameToken = "The Wild";
            // Plain assignment, not OR, so every flag the Bandit2 body carried is dropped and only
            // ImmuneToExecutes remains.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.baseMaxHealth = 400f;
            bodyComponent.levelMaxHealth = bodyComponent.baseMaxHealth * 0.05f; // 20f
            bodyComponent.baseRegen = 6f;
            bodyComponent.levelRegen = 0.4f;
            bodyComponent.baseDamage = 7f;
            bodyComponent.levelDamage = 1.5f;
            bodyComponent.baseArmor = 70f;
            bodyComponent.baseJumpPower = 15f;
            bodyComponent.baseCrit = 5f;
            bodyComponent.levelCrit = 0.75f;
            bodyComponent.baseMoveSpeed = 8f; // 8 def
            bodyComponent.baseAttackSpeed = 1f;

            bodyComponent.autoCalculateLevelStats = true;

            // The crosshair and drop pod are CrocoBody's own assets, shared by reference.
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;

            // Copies LoaderBody's per-level move speed once, at setup. Later changes to that body
            // are not picked up.
            bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;
            // Added to the prefab, so every spawned copy gets its own ApplyHorns and runs its
            // Start.
            WildBody.AddComponent<ApplyHorns>();


            // The survivor definition ties the body and the display prefab together. Its
            // description and outro tokens are just two line breaks each.
            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();

            survivorDef.cachedName = "The_Wild";

            survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivorDef.bodyPrefab = WildBody;
            survivorDef.displayPrefab = WildDisplay;

            survivorDef.outroFlavorToken = Environment.NewLine + Environment.NewLine;

            survivorDef.desiredSortPosition = 101f;

            PackLoader.survivorDefs.Add(survivorDef);
            
            PackLoader.bodyPrefabs.Add(WildBody);
        }
        internal static void SkillSetup()
        {
            // Removes every inherited Bandit2 skill slot first. DestroyImmediate takes effect at
            // once rather than at frame end, so afterwards only the slots added by the four setup
            // methods remain.
            foreach (GenericSkill obj in WildBody.GetComponentsInChildren<GenericSkill>())
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
            SkillLocator skillLocator = WildBody.GetComponent<SkillLocator>();
            // Each setup call adds one GenericSkill to the body and assigns it to its SkillLocator
            // slot.
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }
        /// <summary>
        /// Builds the primary: a shotgun state run on the Weapon state machine, with one stock
        /// refilled every 0.5 s. The family gets one empty variant slot and is registered. It is
        /// then written by reflection into the new GenericSkill's private _skillFamily field,
        /// because a freshly added slot has no family. Slot 0 is filled last, and this still
        /// reaches the registered family because it is the same object.
        /// </summary>
        internal static void PrimarySetup()
        {
            SkillLocator skillLocator = WildBody.GetComponent<SkillLocator>();
            SkillDef SkillDef4 = ScriptableObject.CreateInstance<SkillDef>();
            SkillDef4.activationState = new EntityStates.SerializableEntityStateType(typeof(EntityStates.Bandit2.Weapon.FireShotgun2));
            SkillDef4.activationStateMachineName = "Weapon";
            SkillDef4.baseMaxStock = 1;
            SkillDef4.baseRechargeInterval = 0.5f;
            // With false, the 0.5 s recharge starts as soon as the shot fires, not when the state
            // ends.
            SkillDef4.beginSkillCooldownOnSkillEnd = false;
            SkillDef4.canceledFromSprinting = false;
            SkillDef4.fullRestockOnAssign = true;
            // This is the priority the skill uses when it tries to start. Any only replaces a
            // running state that accepts Any.
            SkillDef4.interruptPriority = EntityStates.InterruptPriority.Any;
            SkillDef4.isCombatSkill = true;
            SkillDef4.mustKeyPress = false;
            // Firing stops sprinting, but starting to sprint does not cancel the shot.
            SkillDef4.cancelSprintingOnActivation = true;
            SkillDef4.rechargeStock = 1;
            SkillDef4.requiredStock = 1;
            SkillDef4.stockToConsume = 1;
            // The icon is borrowed from the first GenericSkill component on TreebotBody; the index
            // depends on that prefab's component order.
            SkillDef4.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/TreebotBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            SkillDef4.skillDescriptionToken = ("no more needed to say");
            SkillDef4.skillName = ("SHOTgun");
            SkillDef4.skillNameToken = ("SHOTgun");
            LoadoutAPI.AddSkillDef(SkillDef4);
            
            
            skillLocator.primary = WildBody.AddComponent<GenericSkill>();
            SkillFamily SkillFamily2 = ScriptableObject.CreateInstance<SkillFamily>();
            SkillFamily2.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(SkillFamily2);
            skillLocator.primary.SetFieldValue("_skillFamily", SkillFamily2);
            SkillFamily skillFamily = skillLocator.primary.skillFamily;
            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = SkillDef4,
                viewableNode = new ViewablesCatalog.Node(SkillDef4.skillNameToken, false, null)
            };
        }
        /// <summary>
        /// Same pattern as PrimarySetup, this time for the secondary slot with a Croco projectile
        /// state.
        /// </summary>
        internal static void SecondarySetup()
        {
            SkillLocator skillLocator = WildBody.GetComponent<SkillLocator>();
            SkillDef SkillDef4 = ScriptableObject.CreateInstance<SkillDef>();
            SkillDef4.activationState = new EntityStates.SerializableEntityStateType(typeof(EntityStates.Croco.FireDiseaseProjectile));
            SkillDef4.activationStateMachineName = "Weapon";
            SkillDef4.baseMaxStock = 1;
            SkillDef4.baseRechargeInterval = 5f;
            // The cooldown begins when the state exits, so the 5 s counts from the end of the
            // attack. For example, a state lasting 1 s gives at least 6 s from one shot to the
            // next.
            SkillDef4.beginSkillCooldownOnSkillEnd = true;
            SkillDef4.canceledFromSprinting = false;
            SkillDef4.fullRestockOnAssign = true;
            // PrioritySkill lets this skill replace a running state whose minimum priority is
            // PrioritySkill or lower. That includes the Skill returned by the states in this
            // document.
            SkillDef4.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            SkillDef4.isCombatSkill = true;
            SkillDef4.mustKeyPress = false;
            SkillDef4.cancelSprintingOnActivation = false;
            SkillDef4.rechargeStock = 1;
            SkillDef4.requiredStock = 1;
            SkillDef4.stockToConsume = 1;
            // The icon comes from CrocoBody's first GenericSkill.
            SkillDef4.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
            SkillDef4.skillDescriptionToken = ("An AoE Wild Acid spreads around enemys");
            SkillDef4.skillName = ("Wild Acid");
            SkillDef4.skillNameToken = ("Wild Acid");
            LoadoutAPI.AddSkillDef(SkillDef4);
            
            
            
            skillLocator.secondary = WildBody.AddComponent<GenericSkill>();
            SkillFamily SkillFamily2 = ScriptableObject.CreateInstance<SkillFamily>();
            SkillFamily2.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(SkillFamily2);
            skillLocator.secondary.SetFieldValue("_skillFamily", SkillFamily2);
            skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = SkillDef4,
                viewableNode = new ViewablesCatalog.Node(SkillDef4.skillNameToken, false, null)
            };
        }
        /// <summary>
        /// Utility slot, running buffs.Discharge with a 1.5 s cooldown that starts when the state
        /// ends.
        /// </summary>
        internal static void UtilitySetup()
        {
            SkillLocator skillLocator = WildBody.GetComponent<SkillLocator>();
            SkillDef SkillDef4 = ScriptableObject.CreateInstance<SkillDef>();
            SkillDef4.activationState = new EntityStates.SerializableEntityStateType(typeof(buffs.Discharge));
            SkillDef4.activationStateMachineName = "Weapon";
            SkillDef4.baseMaxStock = 1;
            SkillDef4.baseRechargeInterval = 1.5f;
            SkillDef4.beginSkillCooldownOnSkillEnd = true;
            SkillDef4.canceledFromSprinting = false;
            SkillDef4.fullRestockOnAssign = true;
            SkillDef4.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            SkillDef4.isCombatSkill = false;
            // Holding the key does not trigger the skill again after the cooldown; a fresh press
            // is needed.
            SkillDef4.mustKeyPress = true;
            SkillDef4.cancelSprintingOnActivation = true;
            SkillDef4.rechargeStock = 1;
            SkillDef4.requiredStock = 1;
            SkillDef4.stockToConsume = 1;
            // Takes the fourth GenericSkill (index 3) on LoaderBody, so that prefab must have at
            // least four.
            SkillDef4.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;
            SkillDef4.skillDescriptionToken = ("The Wild Overclocks her cells allowing her to boost her (causing her to overcharge with eletrcity and boost her armor)");
            SkillDef4.skillName = ("Wild overclock");
            SkillDef4.skillNameToken = ("Wild overclock");
            LoadoutAPI.AddSkillDef(SkillDef4);
            skillLocator.utility = WildBody.AddComponent<GenericSkill>();
            SkillFamily SkillFamily2 = ScriptableObject.CreateInstance<SkillFamily>();
            SkillFamily2.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(SkillFamily2);
            skillLocator.utility.SetFieldValue("_skillFamily", SkillFamily2);
            skillLocator.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = SkillDef4,
                viewableNode = new ViewablesCatalog.Node(SkillDef4.skillNameToken, false, null)
            };
        }
        /// <summary>
        /// Special slot, running Wild.Overload with a 14 s cooldown that starts when the state
        /// ends.
        /// </summary>
        internal static void SpecialSetup()
        {
            SkillLocator skillLocator = WildBody.GetComponent<SkillLocator>();
            SkillDef SkillDef4 = ScriptableObject.CreateInstance<SkillDef>();
            SkillDef4.activationState = new EntityStates.SerializableEntityStateType(typeof(Wild.Overload));
            SkillDef4.activationStateMachineName = "Weapon";
            SkillDef4.baseMaxStock = 1;
            SkillDef4.baseRechargeInterval = 14f;
            SkillDef4.beginSkillCooldownOnSkillEnd = true;
            SkillDef4.canceledFromSprinting = false;
            // Unlike the other three skills, this slot is not filled to full stock when the skill
            // is assigned.
            SkillDef4.fullRestockOnAssign = false;
            SkillDef4.interruptPriority = EntityStates.InterruptPriority.PrioritySkill;
            SkillDef4.isCombatSkill = false;
            SkillDef4.mustKeyPress = false;
            SkillDef4.cancelSprintingOnActivation = false;
            SkillDef4.rechargeStock = 1;
            SkillDef4.requiredStock = 1;
            SkillDef4.stockToConsume = 1;
            // The icon comes from MercBody's second GenericSkill (index 1).
            SkillDef4.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
            SkillDef4.skillDescriptionToken = ("The WIld uses her cells to become fully overloaded causing insane amount of AoE (giving her short immunity fire boost and full crit)");
            SkillDef4.skillName = ("Wild OVERLOAD");
            SkillDef4.skillNameToken = ("Wild OVERLOAD");
            LoadoutAPI.AddSkillDef(SkillDef4);
            skillLocator.special = WildBody.AddComponent<GenericSkill>();
            SkillFamily SkillFamily2 = ScriptableObject.CreateInstance<SkillFamily>();
            SkillFamily2.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(SkillFamily2);
            skillLocator.special.SetFieldValue("_skillFamily", SkillFamily2);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = SkillDef4,
                viewableNode = new ViewablesCatalog.Node(SkillDef4.skillNameToken, false, null)
            };
        }

        /// <summary>
        /// Clones ClayBruiserMaster and swaps its body to WildBody. The third argument registers
        /// the clone for networking. Every other component of that master is kept as cloned.
        /// </summary>
        internal static void CreateMaster()
        {
            GameObject WildMasterObject = Resources.Load<GameObject>("prefabs/charactermasters/ClayBruiserMaster");
            WildGanger = PrefabAPI.InstantiateClone(WildMasterObject, "WildMonsterMaster", true);
            WildGanger.GetComponent<CharacterMaster>().bodyPrefab = WildBody;
            PackLoader.masterPrefabs.Add(WildGanger);

        }
        /// <summary>
        /// Per-instance component that, on Start, places the models defined by this body's
        /// NovaOnHeal display rules, whether or not the item is held.
        /// </summary>
        public class ApplyHorns : MonoBehaviour
        {
            private CharacterModel model;
            private ChildLocator childLocator;

            public void Start()
            {
                // Both lookups search the spawned body's children, and AddHorns uses both results.
                model = GetComponentInChildren<CharacterModel>();
                childLocator = GetComponentInChildren<ChildLocator>();
                AddHorns();
            }

            public void AddHorns()
            {
                // Reads the model's own display rules for NovaOnHeal. With zero rules nothing is
                // attached; otherwise the first two rules each place one model on the child
                // transform they name.
                DisplayRuleGroup DrapTable = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.NovaOnHeal);
                if(DrapTable.rules.Length != 0)
                {
                    var HornTransform = childLocator.FindChild(DrapTable.rules[0].childName);
                    // A rule whose child name the locator cannot find is skipped.
                    if (HornTransform)
                    {
                        Apply(model, DrapTable.rules[0].followerPrefab, HornTransform, DrapTable.rules[0].localPos, Quaternion.Euler(DrapTable.rules[0].localAngles), DrapTable.rules[0].localScale);
                    }
                    var Havoc = childLocator.FindChild(DrapTable.rules[1].childName);
                    if (Havoc)
                    {
                        Apply(model, DrapTable.rules[1].followerPrefab, Havoc, DrapTable.rules[1].localPos, Quaternion.Euler(DrapTable.rules[1].localAngles), DrapTable.rules[1].localScale);
                    }
                }
            }

            /// <summary>
            /// Spawns the prefab as a child of parent and sets its local offset, rotation and
            /// scale, so it moves with that transform. If the copy has a LimbMatcher, it is pointed
            /// at this body's child locator.
            /// </summary>
            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {
                GameObject gameObject = GameObject.Instantiate(prefab.gameObject, parent);
                gameObject.transform.localPosition = localPosition;
                gameObject.transform.localRotation = localRotation;
                gameObject.transform.localScale = localScale;

                LimbMatcher limbMatcher = gameObject.GetComponent<LimbMatcher>();
                if (limbMatcher && childLocator)
                {
                    limbMatcher.SetChildLocator(childLocator);
                }
            }
        }
    }
}
