/*
 * Entity state that, on entry, turns the body to face the current aim direction. After 0.3 s
 * divided by attack speed it returns to the main state; it deals no damage.
 */
using UnityEngine;
using EntityStates;
using RoR2;
using R2API;
using R2API.Utils;

namespace SELDANOR.TheShadow
{
    public class testing : BaseState
    {
        public float baseDuration = 0.3f;
        private Vector3 ShadowBladeVector = Vector3.zero;
        private float duration;

        public override void OnEnter()
        {
            base.OnEnter();
            this.duration = this.baseDuration / this.attackSpeedStat;
            UnityEngine.Ray aimRay = base.GetAimRay();
            base.StartAimMode(aimRay, 2f, false);
           
            // The aim is read once, at entry, so aiming elsewhere during the state does not turn
            // the body again.
            ShadowBladeVector = base.inputBank.aimDirection;
            base.characterDirection.forward = ShadowBladeVector * 20f;
           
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
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }

    }
}
