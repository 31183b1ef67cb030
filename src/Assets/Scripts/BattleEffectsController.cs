/*
 * Spawns visual effects as children of battle units and removes them again. DoAttackEffect
 * instantiates a prefab under the target and records it in activeEffects. DoDeathEffect runs a
 * coroutine that first destroys those recorded effects, then plays a death puff, shows the unit's
 * death visual halfway through the given duration and destroys the puffs at the end. The single
 * instance is reached through the static field set in Awake, which the consumables use to get the
 * healing prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BattleEffectsController : MonoBehaviour {
    public static BattleEffectsController instance;
    public GameObject meleeEffectPrefab;
    public GameObject rangeEffectPrefab;
    public GameObject magicEffectPrefab;
    public GameObject healingEffectPrefab;
    public GameObject deathPuffEffectPrefab;

    public List<GameObject> activeEffects;
    public List<GameObject> activeDeathEffects;

    void Awake()
    {
        instance = this;

        activeEffects = new List<GameObject>();
        activeDeathEffects = new List<GameObject>();
    }

    public void DoAttackEffect (GameObject effectPrefab, Vector3 effectPosition, BaseUnit target, bool rotate) 
    {
        GameObject effect = Instantiate (effectPrefab);
        // Parenting before setting localPosition makes the position relative to the target, so the
        // effect moves with the unit.
        effect.transform.parent = target.transform;
        effect.transform.localPosition = effectPosition;

        if(rotate)
        {
            effect.transform.Rotate (0, 180, 0);
        }

        activeEffects.Add(effect);
    }

    public void DoDeathEffect (Vector3 position, float duration, BaseUnit unit) 
    {
        StartCoroutine(DoDeathEffectAnim(position, duration, unit));
    }

    public IEnumerator DoDeathEffectAnim (Vector3 effectPosition, float duration, BaseUnit target) 
    {
        DestroyActiveEffects();

        GameObject effect = Instantiate (deathPuffEffectPrefab);
        effect.transform.parent = target.transform;
        effect.transform.localPosition = effectPosition;

        activeDeathEffects.Add(effect);

        // The duration is split in two: with duration 2, the death visual appears after 1 second
        // and the puffs are destroyed 1 second later.
        yield return new WaitForSeconds (duration/2);

        target.deathVisual.SetActive(true);

        yield return new WaitForSeconds (duration/2);

        for(int i = 0; i < activeDeathEffects.Count; i++)
        {
            Destroy(activeDeathEffects[i]);
        }

        activeDeathEffects.Clear();
    }

    public void DestroyActiveEffects()
    {
        for(int i = 0; i < activeEffects.Count; i++)
        {
            Destroy(activeEffects[i]);
        }

        activeEffects.Clear();
    }
}
