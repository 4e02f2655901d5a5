/*
 * Builds a second playable survivor by cloning the Merc body, plus an AI master that spawns it.
 * DancerSetup runs TheSurvivor, then SkillSetup, then CreateMaster. The later two read DancerBody,
 * which only TheSurvivor assigns. SkillSetup strips the cloned GenericSkill components, and the
 * four slot setups each attach a new one holding a one-variant SkillFamily. The body, SurvivorDef
 * and master go into PackLoader's lists, and ApplyDef adds one item's display cosmetics to each
 * spawned body.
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
    public static class PackDancer
    {
        /// <summary>
        /// Cloned Merc body. It is null until TheSurvivor runs.
        /// </summary>
        public static GameObject DancerBody;

        /// <summary>
        /// Stock Merc display prefab, used in character select without cloning.
        /// </summary>
        public static GameObject DancerDisplay;

        /// <summary>
        /// AI master clone made by CreateMaster. Its bodyPrefab points at DancerBody.
        /// </summary>
        public static GameObject DancerGanger;

        /// <summary>
        /// The order matters: SkillSetup and CreateMaster both need DancerBody from TheSurvivor.
        /// </summary>
        internal static void DancerSetup()
        {
            TheSurvivor();
            SkillSetup();
            CreateMaster();
        }

        internal static void TheSurvivor()
        {
            // Copying the Merc prefab under a new name leaves the original untouched. Network
            // registration lets the copy spawn on clients.
            DancerBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody"), "Dancer_survivor");
            PrefabAPI.RegisterNetworkPrefab(DancerBody);
            DancerBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            DancerBody.tag = "Player";
            // Only the Merc model's second skin (index 1) is kept, so it becomes the clone's sole
            // skin.
            DancerBody.GetComponentInChildren<ModelSkinController>().skins = new SkinDef[] {
            Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1]

            };
            DancerDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/MercDisplay");
            CharacterBody bodyComponent = DancerBody.GetComponent<CharacterBody>();
            bodyComponent.name = "The BladeDancer";
            bodyComponent.baseNameToken = "The BladeDancer";
            // Assignment replaces all inherited flags with ImmuneToExecutes alone.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            // The portrait is an achievement icon texture loaded by resource path.
            bodyComponent.portraitIcon = Resources.Load<Texture>("textures/achievementicons/texmerccompletetrialwithfullhealthicon");
            bodyComponent.bodyColor = Color.red;
            bodyComponent.baseMaxHealth = 400f;
            bodyComponent.levelMaxHealth = 20f;
            bodyComponent.baseRegen = 6f;
            bodyComponent.levelRegen = 1f;
            bodyComponent.baseDamage = 8f;
            bodyComponent.levelDamage = 1.5f;
            bodyComponent.baseArmor = 100;
            bodyComponent.baseJumpPower = 15;
            bodyComponent.baseCrit = 5f;
            bodyComponent.levelCrit = 0.75f;
            bodyComponent.baseMoveSpeed = 8f;
            bodyComponent.baseAttackSpeed = 10f;
            bodyComponent.autoCalculateLevelStats = true;
            // The crosshair is taken from the Heretic body and the drop pod from the Croco body,
            // instead of the Merc defaults.
            bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/HereticBody").GetComponent<CharacterBody>().crosshairPrefab;
            bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            DancerBody.AddComponent<ApplyDef>();
            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "The_BladeDancer";
            survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
            survivorDef.bodyPrefab = DancerBody;
            survivorDef.displayPrefab = DancerDisplay;
            survivorDef.outroFlavorToken = Environment.NewLine + Environment.NewLine;
            // Sort key, lower than the 150 used by the Ancient survivor.
            survivorDef.desiredSortPosition = 103f;
            PackLoader.survivorDefs.Add(survivorDef);
            PackLoader.bodyPrefabs.Add(DancerBody);
        }

        internal static void SkillSetup()
        {
            // Removes every cloned GenericSkill, the root's included. DestroyImmediate makes sure
            // they are gone before the new ones are added.
            GenericSkill[] genericSkills = DancerBody.GetComponentsInChildren<GenericSkill>();
            for (int i = 0; i < genericSkills.Length; i++)
            {
                UnityEngine.Object.DestroyImmediate(genericSkills[i]);
            }
            DancerBody.GetComponent<SkillLocator>();
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }

        internal static void PrimarySetup()
        {
            SkillLocator skillLocator = DancerBody.GetComponent<SkillLocator>();
            SkillDef sword = ScriptableObject.CreateInstance<SkillDef>();
            sword.activationState = new SerializableEntityStateType(typeof(BladeDancerSkill.FireSlash));
            sword.activationStateMachineName = "Weapon";
            sword.baseMaxStock = 1;
            // The 1.5 s recharge is counted from activation, since beginSkillCooldownOnSkillEnd is
            // false. A slash pressed at t=0 allows the next one at t=1.5 s at the earliest, and
            // each use needs a fresh press.
            sword.baseRechargeInterval = 1.5f;
            sword.beginSkillCooldownOnSkillEnd = false;
            sword.canceledFromSprinting = false;
            sword.fullRestockOnAssign = true;
            sword.interruptPriority = InterruptPriority.Any;
            sword.isCombatSkill = true;
            sword.mustKeyPress = true;
            sword.cancelSprintingOnActivation = false;
            sword.rechargeStock = 1;
            sword.requiredStock = 1;
            sword.stockToConsume = 1;
            // Icons in this class are loaded as sprites directly from resource paths instead of
            // being borrowed from another body's skills.
            sword.icon = Resources.Load<Sprite>("textures/itemicons/texdaggericon");
            sword.skillDescriptionToken = "Slams a sword into the ground first hit blast enemys in range secand hit blast with chance to petrify them" ;
            sword.skillName = "Sword Slash";
            sword.skillNameToken = "Sword Slash";
            LoadoutAPI.AddSkillDef(sword);
            skillLocator.primary = DancerBody.AddComponent<GenericSkill>();
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(skillFamily);
            // Writes the private _skillFamily field by reflection. skillFamily2 is that same
            // family read back.
            skillLocator.primary.SetFieldValue("_skillFamily", skillFamily);
            SkillFamily skillFamily2 = skillLocator.primary.skillFamily;
            skillFamily2.variants[0] = new SkillFamily.Variant
            {
                skillDef = sword,
                viewableNode = new ViewablesCatalog.Node(sword.skillNameToken, false, null)
            };
        }
        internal static void SecondarySetup()
        {
            SkillLocator skillLocator = DancerBody.GetComponent<SkillLocator>();
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.activationState = new SerializableEntityStateType(typeof(BladeDancerSkill.SwordSlam));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 1;
            // The 2 s cooldown counts from activation. cancelSprintingOnActivation stops sprinting
            // when the skill fires.
            skillDef.baseRechargeInterval = 2f;
            skillDef.beginSkillCooldownOnSkillEnd = false;
            skillDef.canceledFromSprinting = false;
            skillDef.fullRestockOnAssign = true;
            skillDef.interruptPriority = InterruptPriority.PrioritySkill;
            skillDef.isCombatSkill = true;
            skillDef.mustKeyPress = true;
            skillDef.cancelSprintingOnActivation = true; 
            skillDef.rechargeStock = 1;
            skillDef.requiredStock = 1;
            skillDef.stockToConsume = 1;
            skillDef.icon = Resources.Load<Sprite>("textures/achievementicons/texcaptainsupplydropfinaleicon");
            skillDef.skillDescriptionToken = "Creates a massive flame gate dealing huge damage to every enemy around the blade dancer";
            skillDef.skillName = "Nether Gate";
            skillDef.skillNameToken = "Nether Gate";
            LoadoutAPI.AddSkillDef(skillDef);
            skillLocator.secondary = DancerBody.AddComponent<GenericSkill>();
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
            SkillLocator skillLocator = DancerBody.GetComponent<SkillLocator>();
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            // Reuses the Huntress blink state on the Weapon state machine instead of a custom
            // state.
            skillDef.activationState = new SerializableEntityStateType(typeof(EntityStates.Huntress.BlinkState));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 1;
            // The 0.5 s cooldown starts after the blink ends, so back-to-back blinks are spaced by
            // the blink's duration plus 0.5 s.
            skillDef.baseRechargeInterval = 0.50f;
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
            skillDef.icon = Resources.Load<Sprite>("textures/achievementicons/texrepeatfirstteleportericon");
            skillDef.skillDescriptionToken = "hells gateway the fastest but shortest way to travel onward";
            skillDef.skillName = "Getaway";
            skillDef.skillNameToken = "Getaway";
            LoadoutAPI.AddSkillDef(skillDef);
            skillLocator.utility = DancerBody.AddComponent<GenericSkill>();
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
            SkillLocator skillLocator = DancerBody.GetComponent<SkillLocator>();
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.activationState = new SerializableEntityStateType(typeof(BladeDancerSkill.FlashWound));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 1;
            // The 1.5 s cooldown counts from the end of the state. With mustKeyPress false,
            // holding the key recasts as soon as the skill is ready. The stock is not filled on
            // assign.
            skillDef.baseRechargeInterval = 1.5f;
            skillDef.beginSkillCooldownOnSkillEnd = true;
            skillDef.canceledFromSprinting = false;
            skillDef.fullRestockOnAssign = false;
            skillDef.interruptPriority = InterruptPriority.PrioritySkill;
            skillDef.isCombatSkill = true;
            skillDef.mustKeyPress = false;
            skillDef.cancelSprintingOnActivation = true;
            skillDef.rechargeStock = 1;
            skillDef.requiredStock = 1;
            skillDef.stockToConsume = 1;
            skillDef.icon = Resources.Load<Sprite>("textures/achievementicons/texfinduniquenewtstatuesicon");
            skillDef.skillDescriptionToken = "The Blade dancer screams in agony granting him healing and bleeding enemys";
            skillDef.skillName = "Screams of Agony";
            skillDef.skillNameToken = "Screams of Agony";
            LoadoutAPI.AddSkillDef(skillDef);
            skillLocator.special = DancerBody.AddComponent<GenericSkill>();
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
        /// Clones the ClayBruiser master so that its AI drives the Dancer body. It reads
        /// DancerBody, so TheSurvivor must run first.
        /// </summary>
        internal static void CreateMaster()
        {
            DancerGanger = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/charactermasters/ClayBruiserMaster"), "BladeMonsterMaster");
            DancerGanger.GetComponent<CharacterMaster>().bodyPrefab = DancerBody;
            PackLoader.masterPrefabs.Add(DancerGanger);
        }

        /// <summary>
        /// Runs on each spawned body and instantiates the display followers for the
        /// BarrierOnOverHeal item from the model's rule set.
        /// </summary>
        public class ApplyDef : MonoBehaviour
        {
            private CharacterModel model;

            private ChildLocator childLocator;

            public void Start()
            {
                this.model = this.GetComponentInChildren<CharacterModel>();
                this.childLocator = this.GetComponentInChildren<ChildLocator>();
                this.AddDef();
            }
            public void AddDef()
            {
                DisplayRuleGroup dr = this.model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.BarrierOnOverHeal);
                // Unlike the Ancient version, this applies the first rule whenever one exists and
                // the second only when a second exists, so groups with one or two rules both work.
                if (dr.rules.Length > 0)
                {
                    // A rule whose named child is absent from the child locator is skipped.
                    Transform transform = this.childLocator.FindChild(dr.rules[0].childName);
                    if (transform)
                    {
                        this.Apply(this.model, dr.rules[0].followerPrefab, transform, dr.rules[0].localPos, Quaternion.Euler(dr.rules[0].localAngles), dr.rules[0].localScale);
                    }
                    if (dr.rules.Length > 1)
                    {
                        Transform wings = this.childLocator.FindChild(dr.rules[1].childName);
                        if (wings)
                        {
                            this.Apply(this.model, dr.rules[1].followerPrefab, wings, dr.rules[1].localPos, Quaternion.Euler(dr.rules[1].localAngles), dr.rules[1].localScale);
                        }
                    }
                }

            }
            /// <summary>
            /// Instantiates the follower under the target child and overwrites its local transform
            /// with the rule's values. A LimbMatcher on the follower receives this body's child
            /// locator.
            /// </summary>
            public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate(prefab.gameObject, parent);
                gameObject.transform.localPosition = localPosition;
                gameObject.transform.localRotation = localRotation;
                gameObject.transform.localScale = localScale;
                LimbMatcher component = gameObject.GetComponent<LimbMatcher>();
                if (component && this.childLocator)
                {
                    component.SetChildLocator(this.childLocator);
                }
            }
        }
    }
}
