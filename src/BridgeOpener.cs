/*
 * A mechanism that cannot be hurt but reacts to hits. Each hit shakes the camera and then, after a
 * delay, triggers each related object in turn while the camera moves to it and the UI stays
 * locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BridgeOpener : Mechanism
{
    public BridgeOpener() : base()
    {
    }

    public override void Init(CharacterInfo infos = null)
    {
        _orientationLock = true;
        GridLayer[] layers = gameObject.GetComponentsInChildren<GridLayer>();
        for (int i = 0; i < layers.Length; i++) {
            // Child grid layers are anchored to the mechanism's own tile.
            layers[i].BasePosition = Position;
        }

        // MidTurns -1 never counts down, so these immunities never expire; Unique makes each one
        // replace any earlier effect with the same ID.
        Effect effectImmunity = new Effect() { AppliedBy = this, Target = ETarget.Any, MidTurns = -1, Unique = true, Type = EEffectType.EffectImmunity };
        Effect damageImmunity = new Effect() { AppliedBy = this, Target = ETarget.Any, MidTurns = -1, Unique = true, Type = EEffectType.DamageImmunity };

        base.Init(infos);

        EffectApplyer.ApplyTo(effectImmunity, this);
        EffectApplyer.ApplyTo(damageImmunity, this);
    }

    public override void TakeDamage(int iDamages, UnitBe attacker, EAttackModifiers modifiers, int spellID)
    {
        Camera.main.GetComponent<ShakeEffect>().Shake(2);
        universalAnimator.SetTrigger("Hit");
        // No damage is taken here; only the hit feedback and the trigger sequence run.
        StartCoroutine(PlayBridgeOpenerBehaviour(1f, 0.5f));
    }

    IEnumerator PlayBridgeOpenerBehaviour(float delay, float spacing)
    {
        UIManager.Instance.Lock(delay);
        yield return new WaitForSeconds(delay);

        if (RelatedObjects.Count > 0) {
            CameraController.Instance.ZoomIn();
            foreach (var objPair in RelatedObjects) {
                objPair.Value.Trigger();
                // Each object gets 1 + spacing seconds of locked UI and camera time; with spacing
                // 0.5 that is 1.5 seconds per object.
                UIManager.Instance.Lock(1f + spacing);
                CameraController.Instance.Move(objPair.Key, 1f, 0f, true);
                yield return new WaitForSeconds(1f + spacing);
            }
            UIManager.Instance.Lock(spacing);
            CameraController.Instance.ZoomOut();
        }
    }
}
