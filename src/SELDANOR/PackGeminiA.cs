/*
 * Builds a second playable character from the Mage body prefab in the same way: clone it, register
 * it for networking, adjust its stats, attach a display component and queue a SurvivorDef and the
 * body in PackLoader's lists. GeminiASetup calls TheSurvivor before SkillSetup because the skill
 * methods read GeminiABody. SkillSetup removes the inherited GenericSkill components, and each of
 * the four slot methods wraps a new SkillDef in a one-variant SkillFamily on a new GenericSkill.
 * The nested ApplyDef component, run when a body instance starts, copies the AffixBlue display
 * pieces onto it.
 */
using EntityStates;
using EntityStates.Bandit2.Weapon;
using GeminiaS;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.Skills;
using System;
using UnityEngine;

namespace SELDANOR
{
	/// <summary>
	/// Holds the prefabs built by the setup methods below, which read them in order.
	/// </summary>
	public static class PackGeminiA
	{

		/// <summary>
		/// Null until TheSurvivor assigns the networked Mage clone; the skill methods dereference
		/// it.
		/// </summary>
		public static GameObject GeminiABody;
		public static GameObject GeminiADisplay;
		public static GameObject GeminiAGanger;

		/// <summary>
		/// The body must be built before SkillSetup, which strips and adds skills on it.
		/// </summary>
		internal static void GeminiASetup()
		{
			TheSurvivor();
			SkillSetup();
		}
		internal static void TheSurvivor()
		{

			// instantiate our bodyPrefab and display
			GeminiABody = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").InstantiateClone("GeminiA_survivor");
			// Registers the clone so it can be spawned over the network.
			PrefabAPI.RegisterNetworkPrefab(GeminiABody);
			// Only hit stun is turned off; freezing is left as the Mage body has it.
			GeminiABody.GetComponent<SetStateOnHurt>().canBeHitStunned = false;
			GeminiABody.tag = "Player";


			// Loaded, not cloned, so this is the game's own Mage display asset.
			GeminiADisplay = Resources.Load<GameObject>("Prefabs/Characterdisplays/MageDisplay");

			CharacterBody bodyComponent = GeminiABody.GetComponent<CharacterBody>();
			// Renames the cloned GameObject through the component; the name token is literal text.
			bodyComponent.name = "The GeminiA";
			bodyComponent.baseNameToken = "The GeminiA";

			bodyComponent.baseMaxHealth = 400;
			bodyComponent.levelMaxHealth = 25;
			bodyComponent.baseRegen = 2;
			bodyComponent.levelRegen = 0.4f;
			bodyComponent.baseDamage = 6f;
			bodyComponent.levelDamage = 0.25f;
			bodyComponent.baseArmor = 20;
			bodyComponent.baseJumpPower = 10;
			bodyComponent.baseCrit = 5;
			bodyComponent.levelCrit = 0.75f;
			bodyComponent.baseMoveSpeed = 8;
			bodyComponent.baseAttackSpeed = 1f;
			bodyComponent.autoCalculateLevelStats = true;
			// Crosshair and pod come from the Croco body and per-level move speed from the Loader
			// body.
			bodyComponent.crosshairPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<RoR2.CharacterBody>().crosshairPrefab;
			bodyComponent.preferredPodPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<RoR2.CharacterBody>().preferredPodPrefab;
			bodyComponent.levelMoveSpeed = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponent<RoR2.CharacterBody>().levelMoveSpeed;


			// On the prefab, so each spawned copy runs ApplyDef.Start.
			GeminiABody.AddComponent<ApplyDef>();

			// add our survivor to the survivor catalog
			var def = ScriptableObject.CreateInstance<SurvivorDef>();
			// Sort position 106 puts this survivor just before the Corrupted survivor at 107; both
			// tokens are two line breaks.
			def.cachedName = "The_GeminiA";
			def.descriptionToken = Environment.NewLine + Environment.NewLine;
			def.bodyPrefab = GeminiABody;
			def.displayPrefab = GeminiADisplay;
			def.outroFlavorToken = Environment.NewLine + Environment.NewLine;
			def.desiredSortPosition = 106f;

			// Queued in PackLoader's lists; nothing is registered directly here.
			PackLoader.survivorDefs.Add(def);
			PackLoader.bodyPrefabs.Add(GeminiABody);
		}

		internal static void SkillSetup()
		{
			// The array is a snapshot, so destroying inside the loop is fine; DestroyImmediate
			// clears the old skills before the new ones are added.
			foreach (GenericSkill obj in GeminiABody.GetComponentsInChildren<GenericSkill>())
			{
				UnityEngine.Object.DestroyImmediate(obj);
			}
			SkillLocator skillLocator = GeminiABody.GetComponent<SkillLocator>();
			PrimarySetup();
			SecondarySetup();
			UtilitySetup();
			SpecialSetup();
		}

		/// <summary>
		/// Copies the two AffixBlue display pieces from the model's own rule set onto the body,
		/// without any equipment being held.
		/// </summary>
		public class ApplyDef : MonoBehaviour
		{
			/// <summary>
			/// The model and locator are found among children at start; with no model, AddDef does
			/// nothing.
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
					DisplayRuleGroup val = model.itemDisplayRuleSet.FindDisplayRuleGroup(RoR2Content.Equipment.AffixBlue);
					// Needs at least two rules; a single-rule group adds nothing, and each parent
					// is checked before use.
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
							// The second piece is parented to its own rule's child.
							Apply(model, val.rules[1].followerPrefab, transform2, val.rules[1].localPos, Quaternion.Euler(val.rules[1].localAngles), val.rules[1].localScale);
						}
					}
				}
			}
			/// <summary>
			/// The piece is parented to the bone first, so the position, rotation and scale set
			/// next are local to it.
			/// </summary>
			public void Apply(CharacterModel characterModel, GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
			{
				GameObject val = UnityEngine.Object.Instantiate(prefab.gameObject, parent);
				val.transform.localPosition = localPosition;
				val.transform.localRotation = localRotation;
				val.transform.localScale = localScale;
				LimbMatcher component = val.GetComponent<LimbMatcher>();
				// Passes the body's ChildLocator to any LimbMatcher on the piece, only when both
				// exist.
				if ((bool)component && (bool)childLocator)
				{
					component.SetChildLocator(childLocator);
				}
			}
			private CharacterModel model;
			private ChildLocator childLocator;
		}

		internal static void PrimarySetup()
		{
			SkillLocator skillLocator = GeminiABody.GetComponent<SkillLocator>();
			SkillDef skillDef = SkillDef.CreateInstance<SkillDef>();
			// The state type comes from the imported namespaces; 0 recharge with one stock lets it
			// refire as soon as the Weapon machine allows.
			skillDef.activationState = new SerializableEntityStateType(typeof(SnowBreath));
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
			// Icon from the third GenericSkill on the Merc root object, so it depends on that
			// component order.
			skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponents<GenericSkill>()[2].skillFamily.defaultSkillDef.icon;
			skillDef.skillDescriptionToken = "Rips the soul of the enemy making them unable to heal";
			skillDef.skillName = "Soul Ripper";
			skillDef.skillNameToken = "Soul Ripper";
			LoadoutAPI.AddSkillDef(skillDef);
			skillLocator.primary = GeminiABody.AddComponent<GenericSkill>();
			SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
			skillFamily.variants = new SkillFamily.Variant[1];
			LoadoutAPI.AddSkillFamily(skillFamily);
			// skillFamily has no setter, so reflection fills the private field; the getter then
			// returns this family for filling variant 0.
			skillLocator.primary.SetFieldValue("_skillFamily", skillFamily);
			SkillFamily skillFamily2 = skillLocator.primary.skillFamily;
			skillFamily2.variants[0] = new SkillFamily.Variant
			{
				skillDef = skillDef,
				viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
			};
		}

		internal static void SecondarySetup()
		{
			SkillLocator skillLocator = GeminiABody.GetComponent<SkillLocator>();
			SkillDef skillDef = SkillDef.CreateInstance<SkillDef>();
			skillDef.activationState = new SerializableEntityStateType(typeof(geminiA1));
			skillDef.activationStateMachineName = "Weapon";
			skillDef.baseMaxStock = 1;
			skillDef.baseRechargeInterval = 5f;
			// The 5-second cooldown starts when the state ends, and mustKeyPress requires a new
			// press each time.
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
			skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/MageBody").GetComponents<GenericSkill>()[3].skillFamily.defaultSkillDef.icon;
			skillDef.skillDescriptionToken = "Summon a mushroom";
			skillDef.skillName = "Shormy";
			// skillName and skillNameToken hold different strings here; the viewable node below is
			// named from skillNameToken.
			skillDef.skillNameToken = "Shroomy";
			LoadoutAPI.AddSkillDef(skillDef);
			skillLocator.secondary = GeminiABody.AddComponent<GenericSkill>();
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
			SkillLocator skillLocator = GeminiABody.GetComponent<SkillLocator>();
			SkillDef skillDef = SkillDef.CreateInstance<SkillDef>();
			skillDef.activationState = new SerializableEntityStateType(typeof(SnowGlobe));
			skillDef.activationStateMachineName = "Weapon";
			skillDef.baseMaxStock = 1;
			skillDef.baseRechargeInterval = 0.5f;
			// The cooldown starts at activation, not at the end, so it can recharge every 0.5
			// seconds even while the state runs.
			skillDef.beginSkillCooldownOnSkillEnd = false;
			skillDef.canceledFromSprinting = false;
			skillDef.fullRestockOnAssign = false;
			skillDef.interruptPriority = InterruptPriority.PrioritySkill;
			skillDef.isCombatSkill = false;
			skillDef.mustKeyPress = false;
			skillDef.cancelSprintingOnActivation = false;
			skillDef.rechargeStock = 1;
			skillDef.requiredStock = 1;
			skillDef.stockToConsume = 1;
			// Icon from the first GenericSkill on the Loader root object.
			skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/LoaderBody").GetComponents<GenericSkill>()[0].skillFamily.defaultSkillDef.icon;
			skillDef.skillDescriptionToken = "Summon a Elder lemurian";
			skillDef.skillName = "BigMouth";
			skillDef.skillNameToken = "BigMouth";
			LoadoutAPI.AddSkillDef(skillDef);
			skillLocator.utility = GeminiABody.AddComponent<GenericSkill>();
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
			SkillLocator skillLocator = GeminiABody.GetComponent<SkillLocator>();
			SkillDef skillDef = SkillDef.CreateInstance<SkillDef>();
			skillDef.activationState = new SerializableEntityStateType(typeof(FireShotgun2));
			skillDef.activationStateMachineName = "Weapon";
			skillDef.baseMaxStock = 1;
			skillDef.baseRechargeInterval = 5f;
			// 5-second recharge, counted from when the state ends.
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
			// Icon from the second GenericSkill on the Captain root object.
			skillDef.icon = Resources.Load<GameObject>("Prefabs/CharacterBodies/CaptainBody").GetComponents<GenericSkill>()[1].skillFamily.defaultSkillDef.icon;
			skillDef.skillDescriptionToken = "Summon a Clay brushier";
			skillDef.skillName = "GUNNEM";
			skillDef.skillNameToken = "GUNNEM";
			LoadoutAPI.AddSkillDef(skillDef);
			skillLocator.special = GeminiABody.AddComponent<GenericSkill>();
			SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
			skillFamily.variants = new SkillFamily.Variant[1];
			LoadoutAPI.AddSkillFamily(skillFamily);
			skillLocator.special.SetFieldValue("_skillFamily", skillFamily);
			// Same wiring as the other slots: the def becomes variant 0 of a one-entry family.
			skillLocator.special.skillFamily.variants[0] = new SkillFamily.Variant
			{
				skillDef = skillDef,
				viewableNode = new ViewablesCatalog.Node(skillDef.skillNameToken, false, null)
			};
		}
	}
}
