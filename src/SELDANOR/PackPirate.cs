/*
 * Builds a playable survivor and a matching AI master by cloning existing game prefabs and
 * rewiring their parts. PirateSetup is the entry point and its order matters: TheSurvivor creates
 * PirateBody, SkillSetup rebuilds that body's four skill slots, and CreateMaster points a cloned
 * master at it. Each skill slot gets the same treatment: a new SkillDef borrows an existing entity
 * state and icon, goes into a fresh one-variant SkillFamily, and is attached through a new
 * GenericSkill. The finished SurvivorDef, body and master are added to PackLoader's shared lists,
 * and ApplyHorns attaches two equipment display models to each spawned body.
 */
using System;
using EntityStates;
using UnityEngine;
using RoR2;
using RoR2.Skills;
using R2API;
using R2API.Utils;

namespace SELDANOR
{
	public static class PackPirate
	{
		/// <summary>
		/// The cloned survivor body that every later step reads and edits; it stays null until
		/// TheSurvivor runs.
		/// </summary>
		public static GameObject PirateBody;
		/// <summary>
		/// Character-select display, loaded straight from the original asset rather than cloned.
		/// </summary>
		public static GameObject PirateDisplay;
		/// <summary>
		/// Cloned AI master whose body prefab is PirateBody, so the survivor can also be spawned as
		/// a monster.
		/// </summary>
		public static GameObject PirateGanger;
		
		/// <summary>
		/// TheSurvivor must come first because both SkillSetup and CreateMaster dereference
		/// PirateBody.
		/// </summary>
		internal static void PirateSetup()
		{
            TheSurvivor();
            SkillSetup();
            CreateMaster();
        }
		
		internal static void TheSurvivor()
        {
			// Clones the Captain body under a new name so these edits leave the original prefab as
			// it was.
			PirateBody = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody"), "pirate_survivor");
			PrefabAPI.RegisterNetworkPrefab(PirateBody);
			// With hit stun turned off, taking damage no longer interrupts the body through
			// SetStateOnHurt.
			PirateBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
            ModelSkinController skinController = PirateBody.GetComponentInChildren<ModelSkinController>();
            // Replaces the whole skin list with one entry, index 1 of the Captain model's skins,
            // so only that skin can be chosen.
            skinController.skins = new SkinDef[]
			{
				Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1]
			};

          
            PirateBody.tag = "Player";
            PirateDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/CaptainDisplay");
            CharacterBody bodyComponent = PirateBody.GetComponent<CharacterBody>();
			bodyComponent.name = "The Pirate";
			bodyComponent.baseNameToken = "The Pirate";
			bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
			bodyComponent.baseMaxHealth = 450f;
			bodyComponent.levelMaxHealth = 25f;
			bodyComponent.baseRegen = 3;
			bodyComponent.levelRegen = 2.5f;
			bodyComponent.baseDamage = 5f;
			bodyComponent.levelDamage = 1.5f;
			bodyComponent.baseArmor = 15f;
			bodyComponent.baseJumpPower = 15f;
			bodyComponent.baseCrit = 5f;
			bodyComponent.levelCrit = 5f;
			bodyComponent.baseMoveSpeed = 15f;
			// Level move speed is copied from the Loader body instead of being given a literal
			// value.
			bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<CharacterBody>().levelMoveSpeed;
			bodyComponent.baseAttackSpeed = 5f;
			bodyComponent.autoCalculateLevelStats = true;
			// Crosshair comes from the Captain body and the drop pod from the Croco body.
			bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody").GetComponent<CharacterBody>().crosshairPrefab;
			bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
						
			// Added to the prefab, so every spawned copy of the body runs ApplyHorns.Start.
			PirateBody.AddComponent<ApplyHorns>();

			SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
			survivorDef.cachedName = "The_Pirate";
			// Both the description and the outro tokens are just two line breaks.
			survivorDef.descriptionToken = Environment.NewLine + Environment.NewLine;
			survivorDef.bodyPrefab = PirateBody;
			survivorDef.displayPrefab = PirateDisplay;
			survivorDef.outroFlavorToken = Environment.NewLine + Environment.NewLine;
			// Sort position decides where the survivor falls in the character-select order.
			survivorDef.desiredSortPosition = 104f;
			// The body goes into PackLoader's list next to its SurvivorDef, which points at it.
			PackLoader.survivorDefs.Add(survivorDef);
			PackLoader.bodyPrefabs.Add(PirateBody);
		}

		internal static void SkillSetup()
        {
			// DestroyImmediate takes out the cloned Captain skills, including any on child
			// objects, at once, so only the four added below remain; a deferred Destroy would
			// leave them present while the new ones are added.
			foreach (GenericSkill obj in PirateBody.GetComponentsInChildren<GenericSkill>())UnityEngine.Object.DestroyImmediate(obj);
			
			SkillLocator skillLocator = PirateBody.GetComponent<SkillLocator>();
			PrimarySetup();
			SecondarySetup();
			UtilitySetup();
			SpecialSetup();
		}

		/// <summary>
		/// The same pattern recurs in the next three methods: build a SkillDef, register it, add a
		/// GenericSkill to the body, give it a new family and fill variant 0.
		/// </summary>
		internal static void PrimarySetup()
		{
			SkillLocator skillLocator = PirateBody.GetComponent<SkillLocator>();

			SkillDef LuminousShotDef = ScriptableObject.CreateInstance<SkillDef>();
			// The primary reuses the Captain shotgun state on the "Weapon" state machine.
			LuminousShotDef.activationState = new SerializableEntityStateType(typeof(EntityStates.Captain.Weapon.FireCaptainShotgun));
			LuminousShotDef.activationStateMachineName = "Weapon";
			LuminousShotDef.baseMaxStock = 1;
			// Recharges one stock every 0.2 s, and because beginSkillCooldownOnSkillEnd is true
			// that timer only starts when the shotgun state ends.
			LuminousShotDef.baseRechargeInterval = 0.2f;
			LuminousShotDef.beginSkillCooldownOnSkillEnd = true;
			LuminousShotDef.canceledFromSprinting = false;
			LuminousShotDef.fullRestockOnAssign = true;
			LuminousShotDef.interruptPriority = InterruptPriority.Any;
			LuminousShotDef.isCombatSkill = true;
			LuminousShotDef.mustKeyPress = false;
			LuminousShotDef.cancelSprintingOnActivation = true;
			LuminousShotDef.rechargeStock = 1;
			LuminousShotDef.requiredStock = 1;
			LuminousShotDef.stockToConsume = 1;
			// Takes the icon of the default skill in the family of the first GenericSkill on the
			// Captain body, so it depends on that component order.
			LuminousShotDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
			LuminousShotDef.skillDescriptionToken = "an auto Shotgun";
			LuminousShotDef.skillName = "AutoShotgun";
			LuminousShotDef.skillNameToken = "AutoShotgun";
			LoadoutAPI.AddSkillDef(LuminousShotDef);

			skillLocator.primary = PirateBody.AddComponent<GenericSkill>();
			SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
			// The family starts with one empty slot; variant 0 is filled only after the family is
			// attached.
			newFamily.variants = new SkillFamily.Variant[1];
			LoadoutAPI.AddSkillFamily(newFamily);

			// Attaches the family by writing the named field "_skillFamily" through reflection
			// rather than through an assignment on the skill.
			Reflection.SetFieldValue<SkillFamily>(skillLocator.primary, "_skillFamily", newFamily);
			// Reads the same family object back, so filling variants[0] here fills newFamily
			// itself.
			SkillFamily SkillFamily = skillLocator.primary.skillFamily;
			SkillFamily.variants[0] = new SkillFamily.Variant
			{
				skillDef = LuminousShotDef,
				viewableNode = new ViewablesCatalog.Node(LuminousShotDef.skillNameToken, false, null)
			};
		}

		internal static void SecondarySetup()
		{
			SkillLocator skillLocator = PirateBody.GetComponent<SkillLocator>();
			
			SkillDef LuminousShotDef = ScriptableObject.CreateInstance<SkillDef>();
			// The secondary reuses the Mage nova bomb throw state and the icon of the Mage's
			// second GenericSkill.
			LuminousShotDef.activationState = new SerializableEntityStateType(typeof(EntityStates.Mage.Weapon.ThrowNovabomb));
			LuminousShotDef.activationStateMachineName = "Weapon";
			LuminousShotDef.baseMaxStock = 1;
			LuminousShotDef.baseRechargeInterval = 1.5f;
			LuminousShotDef.beginSkillCooldownOnSkillEnd = true;
			LuminousShotDef.canceledFromSprinting = false;
			LuminousShotDef.fullRestockOnAssign = true;
			// PrioritySkill lets this skill interrupt states that allow it, unlike the primary,
			// which uses Any.
			LuminousShotDef.interruptPriority = InterruptPriority.PrioritySkill;
			LuminousShotDef.isCombatSkill = true;
			LuminousShotDef.mustKeyPress = false;
			LuminousShotDef.cancelSprintingOnActivation = false;
			LuminousShotDef.rechargeStock = 1;
			LuminousShotDef.requiredStock = 1;
			LuminousShotDef.stockToConsume = 1;
			LuminousShotDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
			LuminousShotDef.skillDescriptionToken = "Yeets a orb of lightning";
			LuminousShotDef.skillName = "Shock Bomb";
			LuminousShotDef.skillNameToken = "Shock Bomb";
			LoadoutAPI.AddSkillDef(LuminousShotDef);

			skillLocator.secondary = PirateBody.AddComponent<GenericSkill>();
			SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
			newFamily.variants = new SkillFamily.Variant[1];
			LoadoutAPI.AddSkillFamily(newFamily);

			Reflection.SetFieldValue<SkillFamily>(skillLocator.secondary, "_skillFamily", newFamily);
			skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
			{
				skillDef = LuminousShotDef,
				viewableNode = new ViewablesCatalog.Node(LuminousShotDef.skillNameToken, false, null)
			};
		}

		internal static void UtilitySetup()
        {
            SkillLocator skillLocator = PirateBody.GetComponent<SkillLocator>();

            SkillDef ArcaneEvastionDef = ScriptableObject.CreateInstance<SkillDef>();
            // The utility reuses the slide state from the BrotherMonster states and requires a
            // fresh key press each time.
            ArcaneEvastionDef.activationState = new SerializableEntityStateType(typeof(EntityStates.BrotherMonster.SlideForwardState));
            ArcaneEvastionDef.activationStateMachineName = "Weapon";
            ArcaneEvastionDef.baseMaxStock = 1;
            ArcaneEvastionDef.baseRechargeInterval = 1f;
            ArcaneEvastionDef.beginSkillCooldownOnSkillEnd = true;
            ArcaneEvastionDef.canceledFromSprinting = false;
            ArcaneEvastionDef.fullRestockOnAssign = true;
            ArcaneEvastionDef.interruptPriority = InterruptPriority.PrioritySkill;
            // Not marked as a combat skill, unlike the other three slots.
            ArcaneEvastionDef.isCombatSkill = false;
            ArcaneEvastionDef.mustKeyPress = true;
            ArcaneEvastionDef.cancelSprintingOnActivation = true;
            ArcaneEvastionDef.rechargeStock = 1;
            ArcaneEvastionDef.requiredStock = 1;
            ArcaneEvastionDef.stockToConsume = 1;
            // Index 3 assumes the Captain body has at least four GenericSkill components.
            ArcaneEvastionDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;
            ArcaneEvastionDef.skillDescriptionToken = "Daselane a crossplatform teleportation";
            ArcaneEvastionDef.skillName = "Dashlane";
            ArcaneEvastionDef.skillNameToken = "Dashlane";
            LoadoutAPI.AddSkillDef(ArcaneEvastionDef);

            skillLocator.utility = PirateBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);
            Reflection.SetFieldValue<SkillFamily>(skillLocator.utility, "_skillFamily", newFamily);
            skillLocator.utility.skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = ArcaneEvastionDef,
                viewableNode = new ViewablesCatalog.Node(ArcaneEvastionDef.skillNameToken, false, null)
            };
		}

		internal static void SpecialSetup()
        {
            SkillLocator skillLocator = PirateBody.GetComponent<SkillLocator>();
			
			SkillDef ArcaneSurgeDef = ScriptableObject.CreateInstance<SkillDef>();
            ArcaneSurgeDef.activationState = new SerializableEntityStateType(typeof(EntityStates.Captain.Weapon.CallAirstrikeEnter));
            ArcaneSurgeDef.activationStateMachineName = "Weapon";
            // Holds up to five charges and regains one every 15 s, so refilling from zero to five
            // takes 5 × 15 = 75 s.
            ArcaneSurgeDef.baseMaxStock = 5;
            ArcaneSurgeDef.baseRechargeInterval = 15f;
            ArcaneSurgeDef.beginSkillCooldownOnSkillEnd = true;
            ArcaneSurgeDef.canceledFromSprinting = false;
            // With fullRestockOnAssign false, assigning the skill does not top it up to all five
            // charges.
            ArcaneSurgeDef.fullRestockOnAssign = false;
            ArcaneSurgeDef.interruptPriority = InterruptPriority.PrioritySkill;
            ArcaneSurgeDef.isCombatSkill = true;
            ArcaneSurgeDef.mustKeyPress = true;
            ArcaneSurgeDef.cancelSprintingOnActivation = false;
            ArcaneSurgeDef.rechargeStock = 1;
            ArcaneSurgeDef.requiredStock = 1;
            ArcaneSurgeDef.stockToConsume = 1;
            // The special borrows its icon from the Merc's second GenericSkill while its state is
            // the Captain airstrike entry.
            ArcaneSurgeDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
            ArcaneSurgeDef.skillDescriptionToken = "is it a bird? is it a plane? NOPE its a damn bomb dropping on the enemy head";
            ArcaneSurgeDef.skillName = "WHATS IN THE SKY?!";
            ArcaneSurgeDef.skillNameToken = "WHATS IN THE SKY?!";
            LoadoutAPI.AddSkillDef(ArcaneSurgeDef);

            skillLocator.special = PirateBody.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            LoadoutAPI.AddSkillFamily(newFamily);

            Reflection.SetFieldValue<SkillFamily>(skillLocator.special, "_skillFamily", newFamily);
            skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
			{
				skillDef = ArcaneSurgeDef,
				viewableNode = new ViewablesCatalog.Node(ArcaneSurgeDef.skillNameToken, false, null)
			};
		}

		internal static void CreateMaster()
        {
            // The true argument asks PrefabAPI to register the clone as a network prefab; the clay
            // bruiser master supplies the AI behaviour.
            PirateGanger = PrefabAPI.InstantiateClone(
              Resources.Load<GameObject>("prefabs/charactermasters/ClayBruiserMaster"),
              "PirateMonsterMaster",
              true);
			// Must run after TheSurvivor, since a null PirateBody here would leave the master with
			// no body to spawn.
			PirateGanger.GetComponent<CharacterMaster>().bodyPrefab = PirateBody;
            PackLoader.masterPrefabs.Add(PirateGanger);
        }

		/// <summary>
		/// Runs on each spawned body and copies the first two display rules for the AffixRed
		/// equipment onto the model, as if that equipment were shown.
		/// </summary>
		public class ApplyHorns : MonoBehaviour
        {
			private CharacterModel model;
			private ChildLocator childLocator;
			/// <summary>
			/// Start runs once per spawned instance, after the model hierarchy exists, which is why
			/// the lookups happen here and not on the prefab.
			/// </summary>
			public void Start()
            {
				this.model = base.GetComponentInChildren<CharacterModel>();
				this.childLocator = base.GetComponentInChildren<ChildLocator>();
				AddHorns();
			}

			public void AddHorns()
			{
				// Unity's bool conversion is false both for null and for a destroyed model, so a
				// body without a CharacterModel child gets nothing.
				if ((bool)model)
				{
					// FindDisplayRuleGroup reads the model's item display rule set, so that set
					// must be assigned.
					DisplayRuleGroup equipmentDisplayRuleGroup = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2.RoR2Content.Equipment.AffixRed);
					// At least two rules are required; with exactly one rule nothing is attached,
					// and with three or more only rules[0] and rules[1] are used.
					if (equipmentDisplayRuleGroup.rules.Length > 1)
					{
						// Each rule is placed on the bone its childName points to; if that bone is
						// missing, only that rule is skipped and the second is still tried.
						Transform childTransform = childLocator.FindChild(equipmentDisplayRuleGroup.rules[0].childName);
						if ((bool)childTransform)
						{
							DisplayRule displayRule = equipmentDisplayRuleGroup.rules[0];
							// The rule's angles are Euler degrees and become a Quaternion here.
							Apply(model, displayRule.followerPrefab, childTransform, displayRule.localPos, Quaternion.Euler(displayRule.localAngles), displayRule.localScale);
						}
						Transform secondChildTransform = childLocator.FindChild(equipmentDisplayRuleGroup.rules[1].childName);
						if ((bool)secondChildTransform)
						{
							DisplayRule displayRule = equipmentDisplayRuleGroup.rules[1];
							Apply(model, displayRule.followerPrefab, secondChildTransform, displayRule.localPos, Quaternion.Euler(displayRule.localAngles), displayRule.localScale);
						}
					}
				}
			}
			/// <summary>
			/// Spawns one display copy under a bone and places it with the rule's local transform
			/// values.
			/// </summary>
			public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
			{
				// Instantiating with a parent makes the values below relative to the bone, so the
				// copy follows it as it moves.
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab.gameObject, parent);
				gameObject.transform.localPosition = localPosition;
				gameObject.transform.localRotation = localRotation;
				gameObject.transform.localScale = localScale;
				// A LimbMatcher is only bound when both it and the body's ChildLocator exist;
				// otherwise the copy stays a plain child object.
				LimbMatcher limbMatcher = gameObject.GetComponent<LimbMatcher>();
				if (limbMatcher && childLocator)
				{
					limbMatcher.SetChildLocator(childLocator);
				}
			}
		}		
	}
}
