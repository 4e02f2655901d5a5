/*
 * Entity state that fires one hitscan bullet along the aim on entry, then returns to the main
 * state after 0.5 s divided by attack speed. Only the authoritative instance fires the bullet. It
 * deals twice the damage stat and poisons what it hits.
 */
using System;
using UnityEngine;
using EntityStates;
using RoR2;
using RoR2.Projectile;
using R2API;
using R2API.Utils;

namespace SELDANOR.TheShadow
{
    public class Hug : BaseState
    {
        public float baseDuration = 0.5f;

        public float animationduration = 5f;

      
        /// <summary>
        /// RegisterFireballProjectile clones and registers a fireball projectile when called;
        /// nothing in this state calls it.
        /// </summary>
        public static void RegisterFireballProjectile()
        {
            GameObject gameObject = PrefabAPI.InstantiateClone(Resources.Load<GameObject>("prefabs/projectiles/fireball"), "bitchfire");
            ProjectileController projectileController = gameObject.GetComponent<ProjectileController>();
            projectileController.procCoefficient = 1;
            PrefabAPI.RegisterNetworkPrefab(gameObject);
        }

        /// <summary>
        /// Field initializers run each time a state object is constructed, so these loads repeat
        /// per instance. The tracer and hit effect both use the fireball projectile prefab.
        /// </summary>
        public GameObject effectPrefab = Resources.Load<GameObject>("prefabs/effects/FirePillarEffect");

        public GameObject hitEffectPrefab = Resources.Load<GameObject>("prefabs/projectiles/fireball");

        public GameObject tracerEffectPrefab = Resources.Load<GameObject>("prefabs/projectiles/fireball");
        private float duration;
        public override void OnEnter()
        {
            base.OnEnter();
            // For example, attack speed 2 gives 0.5 / 2 = 0.25 s.
            this.duration = this.baseDuration / this.attackSpeedStat;
            UnityEngine.Ray aimRay = base.GetAimRay();
            base.StartAimMode(aimRay, 2f, false);
            
            if (base.isAuthority)
            {

                // Spread ranges from 0 up to the body's current bloom angle. The bullet travels at
                // most 150 units, and its stopper mask holds only world geometry. Crit is rolled
                // once, when the attack is built.
                BulletAttack bulletAttack = new BulletAttack
                {

                    owner = base.gameObject,
                    weapon = base.gameObject,
                    origin = aimRay.origin,
                    aimVector = aimRay.direction,
                    minSpread = 0f,
                    maxSpread = base.characterBody.spreadBloomAngle,
                    bulletCount = 1U,

                    procCoefficient = 1f,
                    damageType = DamageType.PoisonOnHit,
                    damageColorIndex = DamageColorIndex.Void,
                    damage = 2 * this.damageStat,
                    force = 0f,
                    radius = 0.3f,
                    falloffModel = BulletAttack.FalloffModel.DefaultBullet,
                    tracerEffectPrefab = this.tracerEffectPrefab,
                    hitEffectPrefab = this.hitEffectPrefab,
                    isCrit = base.RollCrit(),
                    HitEffectNormal = false,
                    
                    stopperMask =  LayerIndex.world.mask,
                    smartCollision = true,                    
                    maxDistance = 150f
                };
                bulletAttack.Fire();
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
