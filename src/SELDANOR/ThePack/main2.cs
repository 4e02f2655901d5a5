/*
 * Entity state for a short close-range burst. On entry it plays a sound and gives the body a 0.1 s
 * LoaderPylonPowered buff. On the authoritative instance only, it also fires a 12-unit blast
 * around the body that bypasses armor, and any hit adds a small upward lift. FixedUpdate returns
 * the machine to its main state after 0.3 s divided by attack speed.
 */
using System;
using UnityEngine;
using EntityStates;
using RoR2;
using R2API;
using R2API.Utils;

namespace SELDANOR.ThePack
{
    public class main2 : BaseState
    {
        public float baseDuration = 0.3f;
        private float duration;
        public override void OnEnter()
        {
            base.OnEnter();
            // For example, attack speed 1.5 gives 0.3 / 1.5 = 0.2 s before FixedUpdate hands back
            // to the main state.
            this.duration = this.baseDuration / this.attackSpeedStat;
            UnityEngine.Ray aimRay = base.GetAimRay();
            base.StartAimMode(aimRay, 2f, false);

            Util.PlayAttackSpeedSound(EntityStates.Engi.EngiWeapon.FireGrenades.attackSoundString, base.gameObject, this.attackSpeedStat);
            base.characterBody.AddTimedBuff(RoR2.RoR2Content.Buffs.LoaderPylonPowered, 0.1f);

            if (base.isAuthority)
            {
                // Damage is twice the damage stat with no falloff, so every target within radius
                // 12 takes the full amount. The position adds aimRay.direction * 0, so the blast
                // is centred on the body's core.
                BlastAttack blastAttack = new BlastAttack
                {
                    attacker = base.gameObject,
                    baseDamage = this.damageStat * 2f,
                    baseForce = 0f,
                    bonusForce = aimRay.direction * 150f,
                    crit = Util.CheckRoll(critStat, 0f, null),
                    damageType = DamageType.BypassArmor,
                    falloffModel = BlastAttack.FalloffModel.None,
                    position = base.characterBody.corePosition + aimRay.direction * 0f,
                    damageColorIndex = DamageColorIndex.Default,
                    procCoefficient = 1f,
                    radius = 12f,
                    teamIndex = base.GetTeam()
                };
                // These two effects sit 11 and 12 units along the aim, near the blast's edge, and
                // are visual only.
                EffectManager.SimpleEffect(Resources.Load<GameObject>("prefabs/effects/impacteffects/TarballExplosion"), base.characterBody.corePosition + aimRay.direction * 11f, UnityEngine.Random.rotationUniform, false);
                EffectManager.SimpleEffect(Resources.Load<GameObject>("prefabs/effects/impacteffects/TarballExplosion"), base.characterBody.corePosition + aimRay.direction * 12f, UnityEngine.Random.rotationUniform, false);

                // Only when the blast hit something is vertical speed raised to at least 2; a
                // faster upward motion is left as it is.
                if (blastAttack.Fire().hitCount > 0)
                {
                    // upwards boost
                    if (base.characterMotor.velocity.y < 2f)
                    {
                        base.characterMotor.velocity.y = 2f;
                    }
                }
            }

        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
            }
        }
        /// <summary>
        /// Another state needs priority Skill or higher to interrupt this one.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
