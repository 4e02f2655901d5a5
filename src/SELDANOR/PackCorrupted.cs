/*
 * Builds a playable character by cloning the Huntress body prefab, changing its stats and hit
 * reactions, and queuing it in PackLoader's survivor and body lists; it also clones a ClayBruiser
 * master whose body is swapped for the new one. CorruptedSetup runs the steps in a fixed order:
 * TheSurvivor must come first because SkillSetup and CreateMaster read the CorruptedBody field it
 * assigns. SkillSetup strips the cloned GenericSkill components, and then each of the four slot
 * methods builds one SkillDef, wraps it in a one-variant SkillFamily and attaches it to a new
 * GenericSkill on the body. The nested ApplyHorns component is added to the body prefab, so each
 * body instance copies item display pieces from its model's display rule set onto itself when it
 * starts.
 */
using RoR2.Skills;
using RoR2;
using UnityEngine;
using System;
using EntityStates;
using R2API;
using R2API.Utils;
using buffs;

namespace SELDANOR
{
	/// <summary>
	/// Static holder for the prefabs built during setup; the fields are filled by the setup methods
	/// and read by the later ones.
	/// </summary>
	public static class PackCorrupted
	{


		/// <summary>
		/// Networked clone of the Huntress body that every other method here reads; it is null
		/// until TheSurvivor runs, so calling SkillSetup or CreateMaster first would throw a
		/// NullReferenceException.
		/// </summary>
		public static GameObject CorruptedBody;
		/// <summary>
		/// Loaded rather than cloned, so this refers to the game's own Huntress display asset and
		/// not to a copy.
		/// </summary>
		public static GameObject CorruptedDisplay;
		/// <summary>
		/// Master prefab built by CreateMaster; its bodyPrefab points at CorruptedBody.
		/// </summary>
		public static GameObject Corruptedganger;

		/// <summary>
		/// Order matters: the body must exist before skills are attached to it and before a master
		/// can reference it.
		/// </summary>
		internal static void CorruptedSetup()
		{
			TheSurvivor();
			SkillSetup();
			CreateMaster();
		}
		internal static void TheSurvivor()
		{

			// instantiate our bodyPrefab and display
			CorruptedBody = Resources.Load<GameObject>("Prefabs/CharacterBodies/HuntressBody").InstantiateClone("Corrupted_survivor");
			// Registers the clone as a network prefab so it can be spawned on clients as well as
			// the host.
			PrefabAPI.RegisterNetworkPrefab(CorruptedBody);
			// Turns off the SetStateOnHurt reactions, so hits do not stun the body and freezing
			// effects do not lock it.
			CorruptedBody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
			CorruptedBody.GetComponent<SetStateOnHurt>().canBeFrozen = false;
			CorruptedBody.tag = "Player";
			// Replaces the skin list with a one-element array holding the original Huntress body's
			// skin at index 1, so that skin becomes the clone's only skin, at index 0. The
			// original prefab is read because the clone's array is being overwritten.
			CorruptedBody.GetComponentInChildren<ModelSkinController>().skins = new[] {
			 Resources.Load<GameObject>("Prefabs/CharacterBodies/HuntressBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().GetComponent<ModelSkinController>().skins[1],
			};

			CorruptedDisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/HuntressDisplay");
			

			CharacterBody bodyComponent = CorruptedBody.GetComponent<CharacterBody>();
			// Setting a component's name renames the cloned GameObject; baseNameToken gets the
			// same literal text instead of a language key.
			bodyComponent.name = "The Corrupted";
			bodyComponent.baseNameToken = "The Corrupted";

			// Plain assignment replaces every flag inherited from the Huntress body with this
			// single flag.
			bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;

			bodyComponent.baseMaxHealth = 400;
			bodyComponent.levelMaxHealth = 20;
			bodyComponent.baseRegen = 5;
			bodyComponent.levelRegen = 0.4f;
			bodyComponent.baseDamage = 5f;
			bodyComponent.levelDamage = 0.5f;
			bodyComponent.baseArmor = 70;
			bodyComponent.baseJumpPower = 15;
			bodyComponent.baseCrit = 5;
			bodyComponent.levelCrit = 0.75f;
			bodyComponent.baseMoveSpeed = 8;
			bodyComponent.baseAttackSpeed = 5f;
			bodyComponent.autoCalculateLevelStats = true;
			// Crosshair and drop pod are borrowed from the Croco body, and the per-level move
			// speed from the Loader body, by reading those loaded prefabs.
			bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<RoR2.CharacterBody>().crosshairPrefab;
			bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<RoR2.CharacterBody>().preferredPodPrefab;
			bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<RoR2.CharacterBody>().levelMoveSpeed;

			// Added to the prefab, so each spawned copy runs ApplyHorns.Start on its own model.
			CorruptedBody.AddComponent<ApplyHorns>();
			
			// Both text tokens are just two line breaks. A sort position of 107 places this
			// survivor right after the GeminiA survivor at 106 in the selection order.
			var def = ScriptableObject.CreateInstance<SurvivorDef>();
			def.cachedName = "The_Corrupted";
			def.descriptionToken = Environment.NewLine + Environment.NewLine;
			def.bodyPrefab = CorruptedBody;
			def.displayPrefab = CorruptedDisplay;
			def.outroFlavorToken = Environment.NewLine + Environment.NewLine;
			def.desiredSortPosition = 107f;

			// Only queued here; PackLoader's lists carry the def and body on from this point.
			PackLoader.survivorDefs.Add(def);
			PackLoader.bodyPrefabs.Add(CorruptedBody);
		}
		internal static void SkillSetup()
		{
			// GetComponentsInChildren returns an array snapshot, so destroying entries while
			// looping over it is fine. DestroyImmediate removes them at once instead of at the end
			// of the frame, so the body holds only the four skills added next.
			foreach (GenericSkill obj in CorruptedBody.GetComponentsInChildren<GenericSkill>())
			{
				UnityEngine.Object.DestroyImmediate(obj);
			}
			SkillLocator
			skillLocator = CorruptedBody.GetComponent<SkillLocator>();
			// Each slot method fetches the SkillLocator again and assigns its own field, so none
			// depends on another having run.
			PrimarySetup();
			SecondarySetup();
			UtilitySetup();
			SpecialSetup();
		}
		internal static void PrimarySetup()
		{
			SkillLocator skillLocator = CorruptedBody.GetComponent<SkillLocator>();
			SkillDef skillDef = SkillDef.CreateInstance<SkillDef>();
			// Reuses the Huntress seeking-arrow flurry state. With a 0-second recharge and
			// mustKeyPress off, holding the button keeps firing whenever the Weapon state machine
			// accepts it.
			skillDef.activationState = new SerializableEntityStateType(typeof(EntityStates.Huntress.HuntressWeapon.FireFlurrySeekingArrow));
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
			// Takes the icon from variant index 1 of the Bandit2 secondary family, so this needs
			// that family to have at least two variants.
			skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponentInChildren<SkillLocator>().secondary.skillFamily.variants[1].skillDef.icon;
			skillDef.skillDescriptionToken = "The Corrupted shot her soul infused arrows";
			skillDef.skillName = "Soul Arrows";
			skillDef.skillNameToken = "Soul Arrows";
			// Registers the def with R2API's loadout system so it is part of the skill catalog.
			LoadoutAPI.AddSkillDef(skillDef);
			skillLocator.primary = CorruptedBody.AddComponent<GenericSkill>();
			// A new family with one empty variant slot; it is filled after being attached below.
			SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
			skillFamily.variants = new SkillFamily.Variant[1];
			LoadoutAPI.AddSkillFamily(skillFamily);
			// skillFamily is read-only on GenericSkill, so reflection writes the private backing
			// field directly. The getter on the next line then returns this same family object.
			skillLocator.primary.SetFieldValue("_skillFamily", skillFamily);
			SkillFamily skillFamily2 = skillLocator.primary.skillFamily;
			// The viewable node is named by the skill name token, is not a folder and has no
			// parent.
			skillFamily2.variants[0] = new SkillFamily.Variant
			{
				skillDef = skillDef,
				viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
			};
		}
		internal static void SecondarySetup()
		{
			SkillLocator skillLocator = CorruptedBody.GetComponent<SkillLocator>();
			SkillDef skillDef = SkillDef.CreateInstance<SkillDef>();
			// Reuses the Merc Evis state. The 1-second cooldown starts only after the state ends,
			// and each use needs a fresh key press.
			skillDef.activationState = new SerializableEntityStateType(typeof(EntityStates.Merc.Evis));
			skillDef.activationStateMachineName = "Weapon";
			skillDef.baseMaxStock = 1;
			skillDef.baseRechargeInterval = 1f;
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
			// Icon from the default variant (index 0) of the Bandit2 utility family.
			skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/Bandit2Body").GetComponentInChildren<SkillLocator>().utility.skillFamily.variants[0].skillDef.icon;
			skillDef.skillDescriptionToken = "The Corrupted enters a frenzy attacking all enemys in the area around her";
			skillDef.skillName = "Shadow Walk";
			skillDef.skillNameToken = "Shadow Walk";
			LoadoutAPI.AddSkillDef(skillDef);
			skillLocator.secondary = CorruptedBody.AddComponent<GenericSkill>();
			SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
			skillFamily.variants = new SkillFamily.Variant[1];
			LoadoutAPI.AddSkillFamily(skillFamily);
			skillLocator.secondary.SetFieldValue("_skillFamily", skillFamily);
			// Same wiring as the primary slot, reading the family back through the skill's getter.
			skillLocator.secondary.skillFamily.variants[0] = new SkillFamily.Variant
			{
				skillDef = skillDef,
				viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
			};
		}
		internal static void UtilitySetup()
		{
			SkillLocator skillLocator = CorruptedBody.GetComponent<SkillLocator>();
			SkillDef skillDef = SkillDef.CreateInstance<SkillDef>();
			// Reuses the Huntress blink state; isCombatSkill is false, so this skill is not
			// flagged as combat.
			skillDef.activationState = new SerializableEntityStateType(typeof(EntityStates.Huntress.BlinkState));
			skillDef.activationStateMachineName = "Weapon";
			skillDef.baseMaxStock = 1;
			skillDef.baseRechargeInterval = 1f;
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
			// GetComponents reads only the root object of the Huntress prefab, so index 2 depends
			// on the order of GenericSkill components there.
			skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/HuntressBody").GetComponents<GenericSkill>()[2].skillFamily.defaultSkillDef.icon;
			skillDef.skillDescriptionToken = "The corrupted shifts onward";
			skillDef.skillName = "Shadow Step";
			skillDef.skillNameToken = "Shadow Step";
			LoadoutAPI.AddSkillDef(skillDef);
			skillLocator.utility = CorruptedBody.AddComponent<GenericSkill>();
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
			SkillLocator skillLocator = CorruptedBody.GetComponent<SkillLocator>();
			SkillDef skillDef = SkillDef.CreateInstance<SkillDef>();
			// The state type comes from the buffs namespace. The 15-second recharge begins after
			// the skill ends.
			skillDef.activationState = new SerializableEntityStateType(typeof(buffs.Cloaking));
			skillDef.activationStateMachineName = "Weapon";
			skillDef.baseMaxStock = 1;
			skillDef.baseRechargeInterval = 15f;
			skillDef.beginSkillCooldownOnSkillEnd = true;
			skillDef.canceledFromSprinting = false;
			skillDef.fullRestockOnAssign = false;
			skillDef.interruptPriority = InterruptPriority.PrioritySkill;
			skillDef.isCombatSkill = true;
			skillDef.mustKeyPress = false;
			skillDef.cancelSprintingOnActivation = false;
			skillDef.rechargeStock = 1;
			skillDef.requiredStock = 1;
			skillDef.stockToConsume = 1;
			// Uses the fifth GenericSkill (index 4) on the Croco root object, which assumes it has
			// at least five.
			skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponents<GenericSkill>()[4].skillFamily.defaultSkillDef.icon;
			skillDef.skillDescriptionToken = "The Corrupted breaks from her dormant increasing her damage and attack speed";
			skillDef.skillName = "Dormant Breakdown";
			skillDef.skillNameToken = "Dormant Breakdown";
			LoadoutAPI.AddSkillDef(skillDef);
			skillLocator.special = CorruptedBody.AddComponent<GenericSkill>();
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



		internal static void CreateMaster()
		{
			// Clones the ClayBruiser master as a networked prefab, then points it at the new body
			// so the master controls a Corrupted body instead of a ClayBruiser.
			Corruptedganger = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/charactermasters/ClayBruiserMaster"), "CorruptedMonsterMaster", true);
			Corruptedganger.GetComponent<CharacterMaster>().bodyPrefab = CorruptedBody;
			PackLoader.masterPrefabs.Add(Corruptedganger);
		}

		/// <summary>
		/// Attaches display pieces for four items or equipment from the body's own
		/// itemDisplayRuleSet as fixed children of the model, independent of any inventory.
		/// </summary>
		public class ApplyHorns : MonoBehaviour
		{
			/// <summary>
			/// Caches the model and locator first because the Add methods and Apply use both.
			/// Without a CharacterModel, each Add method does nothing.
			/// </summary>
			public void Start()
			{
				model = GetComponentInChildren<CharacterModel>();
				childLocator = GetComponentInChildren<ChildLocator>();

				AddHorns();
				AddHorns2();
				AddHorns3();
				AddHorns4();
			}

			/// <summary>
			/// Only the first rule of the CritGlasses group is used; an empty group adds nothing.
			/// </summary>
			public void AddHorns()
			{
				if (model)
				{
					DisplayRuleGroup val = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.CritGlasses);
					if (val.rules.Length > 0)
					{
						Transform val2 = childLocator.FindChild(val.rules[0].childName);
						Apply(model, val.rules[0].followerPrefab, val2, val.rules[0].localPos, Quaternion.Euler(val.rules[0].localAngles), val.rules[0].localScale);
					}
				}
			}
			/// <summary>
			/// Needs at least two rules: for AffixRed, a group with exactly one rule adds nothing.
			/// Each rule's parent is checked before use.
			/// </summary>
			public void AddHorns2()
			{
				if (model)
				{
					DisplayRuleGroup val = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixRed);
					if (val.rules.Length > 1)
					{
						Transform transform = childLocator.FindChild(val.rules[0].childName);
						if (transform)
						{
							Apply(model, val.rules[0].followerPrefab, transform, val.rules[0].localPos, Quaternion.Euler(val.rules[0].localAngles), val.rules[0].localScale);
						}

						Transform transform2 = childLocator.FindChild(val.rules[1].childName);
						if (transform2)
						{
							// Rule 1 is parented to its own child, not to rule 0's transform.
							Apply(model, val.rules[1].followerPrefab, transform2, val.rules[1].localPos, Quaternion.Euler(val.rules[1].localAngles), val.rules[1].localScale);
						}
					}
				}
			}
			/// <summary>
			/// Same single-rule copy for the GhostOnKill display group.
			/// </summary>
			public void AddHorns3()
			{
				if (model)
				{
					DisplayRuleGroup val = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.GhostOnKill);
					if (val.rules.Length > 0)
					{
						Transform val2 = childLocator.FindChild(val.rules[0].childName);
						Apply(model, val.rules[0].followerPrefab, val2, val.rules[0].localPos, Quaternion.Euler(val.rules[0].localAngles), val.rules[0].localScale);
					}
				}
			}
			/// <summary>
			/// Same single-rule copy for the Dagger display group.
			/// </summary>
			public void AddHorns4()
			{
				if (model)
				{
					DisplayRuleGroup val = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Items.Dagger);
					if (val.rules.Length > 0)
					{
						Transform val2 = childLocator.FindChild(val.rules[0].childName);
						Apply(model, val.rules[0].followerPrefab, val2, val.rules[0].localPos, Quaternion.Euler(val.rules[0].localAngles), val.rules[0].localScale);
					}
				}
			}
			/// <summary>
			/// Instantiates the prefab as a child of the given bone, then sets local position,
			/// rotation and scale, so all values are relative to that bone.
			/// </summary>
			public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
			{
				GameObject val = UnityEngine.Object.Instantiate(prefab.gameObject, parent);
				val.transform.localPosition = localPosition;
				val.transform.localRotation = localRotation;
				val.transform.localScale = localScale;
				LimbMatcher component = val.GetComponent<LimbMatcher>();
				// A LimbMatcher on the piece is pointed at this body's ChildLocator, and only when
				// both exist.
				if ((bool)component && (bool)childLocator)
				{
					component.SetChildLocator(childLocator);
				}
			}
			/// <summary>
			/// Both are null until Start runs.
			/// </summary>
			private CharacterModel model;
			private ChildLocator childLocator;
		}
	}
}
