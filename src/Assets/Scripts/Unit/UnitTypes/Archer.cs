/*
 * Plays a ranged attack as a coroutine. The unit slides out along local X and spawns a range
 * effect for each target, then slides back. Damage is applied through TryAttackUnits partway
 * through the effect, after which the effects are cleared and the finished events are raised.
 * isAttacking stays true for the whole sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Archer : BaseUnit {

    public override IEnumerator DoAttackAnim(List<BaseUnit> units) {
        // Enemy archers wait an extra 0.5 s before starting.
        if (team == Team.Enemy) {
            yield return new WaitForSeconds(0.5f);
        }

        isAttacking = true;

        float xOffset = 0;

        // Player units move to local X +75 and any other team to -75, over 0.3 s; the later
        // DOLocalMoveX returns the unit to 0.
        if (team == Team.Player) {
            xOffset = 75;
        }
        else {
            xOffset = -75;
        }
    
        cachedTransform.DOLocalMoveX(xOffset, 0.3f);

        yield return new WaitForSeconds(0.15f);

        SFXController.instance.RangeAttackSound();
        //ATTACK EFFECT
        for (int i = 0; i < units.Count; i++) {
            BattleEffectsController.instance.DoAttackEffect(BattleEffectsController.instance.rangeEffectPrefab, units[i].rangeEffectStartPosition, units[i], units[i].team == Team.Player);
        }
        yield return new WaitForSeconds(0.15f);

        cachedTransform.DOLocalMoveX(0f, 0.3f);

        // Damage lands one third of the way through the remaining effect time, and cleanup follows
        // after the other two thirds. With a rangeEffectDuration of 0.75 these waits are 0.2 s and
        // 0.4 s, so damage hits 0.5 s after the move starts.
        yield return new WaitForSeconds((rangeEffectDuration-0.15f) / 3f);
        TryAttackUnits(units);

        yield return new WaitForSeconds((rangeEffectDuration - 0.15f) * 2f / 3f);
        //DESTROY ACTIVE EFFECTS
        BattleEffectsController.instance.DestroyActiveEffects();

        // The global event is raised before the per-unit one, and isAttacking is cleared only
        // after both.
        RaiseOnGlobalAttackAnimFinished();
        RaiseOnAttackAnimFinished();
        isAttacking = false;


    }
}
