/*
 * Runs battle units as MonoBehaviours whose stats are a default plus an item bonus, kept in range
 * by clamping setters, with HP driving death, the HP label and the damage shake. An attack starts
 * in StartAttackAction, which raises the begin events and starts the DoAttackAnim coroutine. The
 * coroutine lunges the unit, applies TryAttackUnits partway through, moves it back, raises the
 * finish events and clears isAttacking. Melee narrows targets by front and back row, and
 * Spellcaster hits every attackable unit on the target's team with heal or magic effects.
 * Equipping adds item bonuses through the Bonus properties and unequipping removes them. HP,
 * IsDead and UpdateHPLabel read MapMovement.Instance, so it must exist before Awake sets HP.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// Count follows the real members, so it equals their number (3); AttackType and AttackReach below
/// end the same way.
/// </summary>
public enum UnitType
{
    Melee,
    Range,
    Spellcaster,
    Count
}

public enum AttackType
{
    Single,
    Multiple,
    All,
    Count
}

public enum AttackReach
{
    Adjacent,
    Any,
    Count
}

[System.Serializable()]
public class BaseUnit : MonoBehaviour
{
    /// <summary>
    /// Static events fire for every unit's animations, so one listener can follow all units; the
    /// instance events below fire only for the unit they belong to. Each is raised with the unit
    /// itself as the argument.
    /// </summary>
    public static event System.Action<BaseUnit> OnGlobalAttackAnimBegan;
    public static event System.Action<BaseUnit> OnGlobalAttackAnimFinished;
    public static event System.Action<BaseUnit> OnGlobalDestroyAnimBegan;
    public static event System.Action<BaseUnit> OnGlobalDestroyAnimFinished;
    public static event System.Action<BaseUnit> OnGlobalTakeDamageAnimBegan;
    public static event System.Action<BaseUnit> OnGlobalTakeDamageAnimFinished;
    public static event System.Action<BaseUnit> OnGlobalHealAnimBegan;
    public static event System.Action<BaseUnit> OnGlobalHealAnimFinished;

    public event System.Action<BaseUnit> OnAttackAnimBegan;
    public event System.Action<BaseUnit> OnAttackAnimFinished;
    public event System.Action<BaseUnit> OnDestroyAnimBegan;
    public event System.Action<BaseUnit> OnDestroyAnimFinished;
    public event System.Action<BaseUnit> OnTakeDamageAnimBegan;
    public event System.Action<BaseUnit> OnTakeDamageAnimFinished;
    public event System.Action<BaseUnit> OnHealAnimBegan;
    public event System.Action<BaseUnit> OnHealAnimFinished;

    public string attackName = " ";
    public string unitDescription = " ";

    public SkillName skillName = SkillName.Count;

    /// <summary>
    /// Caps for the Damage, Attack, Defense, Speed and Skill setters, which clamp into 0..100; HP
    /// is capped instead at defaultHP + BonusHP.
    /// </summary>
    protected const int maxDamage = 100;
    protected const int maxHP = 100;
    protected const int maxAttack = 100;
    protected const int maxDefense = 100;
    protected const int maxSpeed = 100;
    protected const int maxSkill = 100;

    /// <summary>
    /// Base stats set on the prefab; Awake adds the matching bonus to each and stores the sum
    /// through the clamping properties.
    /// </summary>
    public int defaultHP;
    public int defaultDamage;
    public int defaultAttack;
    public int defaultDefense;
    public int defaultSpeed;
    public int defaultSkill;

    /// <summary>
    /// Live values, read and written through the properties of the same names, whose setters keep
    /// them in range.
    /// </summary>
    protected int currentHP;
    protected int currentDamage;
    protected int currentAttack;
    protected int currentDefense;
    protected int currentSpeed;
    protected int currentSkill;

    /// <summary>
    /// Summed item bonuses; changing one through its property takes the old bonus out of the live
    /// stat before adding the new one.
    /// </summary>
    protected int bonusHP;
    protected int bonusDamage;
    protected int bonusAttack;
    protected int bonusDefense;
    protected int bonusSpeed;
    protected int bonusSkill;

    /// <summary>
    /// These flags, not the slot fields, decide whether the Unequip methods act, so each must be
    /// true exactly while its slot holds an item.
    /// </summary>
    public bool hasWeapon;
    public bool hasArmor;
    public bool hasConsumable;

    public Weapon weaponSlot;
    public Armor armorSlot;
    public Consumable consumableSlot;

    protected bool isDead;
    /// <summary>
    /// True while an attack coroutine runs; DoActiveAnimation stops pulsing once it is set.
    /// </summary>
    public bool isAttacking;
    public bool isDefending;
    public bool attackedThisTurn;

    public UnitType unitType;
    public AttackType attackType;
    public AttackReach attackReach;

    /// <summary>
    /// Formation slot read by IsInFront, IsInBack, IsOnTop and IsOnBottom, which Melee uses to
    /// limit targets.
    /// </summary>
    public UnitPosition unitPosition;
    public int unitIndex;

    public Team team;
    public TeamLogicController teamController;

    public string unitName;

    /// <summary>
    /// Filled in Awake: the unit's own transform, which attack tweens move and shake, and its child
    /// named Model, which is hidden on death and turned for enemies.
    /// </summary>
    public Transform cachedTransform;
    public Transform cachedModelTransform;
    /// <summary>
    /// The label must have a parent object, because that parent is what gets shown or hidden.
    /// </summary>
    public TextMesh hpLabel;
    public Sprite unitPortrait;
    public Sprite unitDeadPortrait;

    /// <summary>
    /// Switched off when the unit is revived through IsDead.
    /// </summary>
    public GameObject deathVisual;

    public bool isInParty;
    public bool isHealer;

    // Effects attributes
    public Vector3 meleeEffectStartPosition = new Vector3(25, 120, -50);
    public Vector3 rangeEffectStartPosition = new Vector3(25, 120, -50);
    public Vector3 magicEffectStartPosition = new Vector3(0, 0, -50);
    public Vector3 healEffectStartPosition = new Vector3(0, 0, -50);
    public Vector3 deathPuffEffectStartPosition = new Vector3(0, 50, -50);
    /// <summary>
    /// meleeEffectDuration, magicEffectDuration and healEffectDuration set the waits in the Melee
    /// and Spellcaster attack coroutines, each split around the moment damage lands after taking
    /// off 0.15 s.
    /// </summary>
    public float meleeEffectDuration = 1.15f;
    protected float rangeEffectDuration = 1.15f;
    protected float magicEffectDuration = 0.65f;
    protected float healEffectDuration = 1.0f;
    protected float deathPuffEffectDuration = 0.4f;

    public bool HasConsumable
    {
        get
        {
            // An empty slot reports no consumable even if the flag is still true.
            if (consumableSlot == null)
                return false;

            return hasConsumable;
        }
        set
        {
            hasConsumable = value;
        }
    }

    // Encounter Logic
    public Sprite UnitPortrait
    {
        // Player units choose by current HP, enemies by defaultHP, so an enemy with defaultHP 10
        // keeps its living portrait after its HP reaches 0.
        get
        {
            if (team == Team.Player)
            {
                if (HP > 0)
                    return unitPortrait;
                else
                    return unitDeadPortrait;
            }
            else
            {
                if (defaultHP > 0)
                    return unitPortrait;
                else
                    return unitDeadPortrait;
            }
        }
    }
    public int HP
    {
        get { return currentHP; }
        set
        {
            // The drop is measured from the raw value before clamping: at currentHP 10, setting -3
            // gives changeAmount 13, then clamps to 0. Raising HP leaves goingDown false, so
            // healing plays no shake.
            bool goingDown = false;
            int changeAmount = 0;

            if (currentHP > value)
            {
                goingDown = true;
                changeAmount = currentHP - value;
            }

            // Capped at defaultHP + BonusHP, not maxHP; with defaultHP 10 and BonusHP 2, setting
            // 20 stores 12.
            currentHP = Mathf.Clamp(value, 0, defaultHP + BonusHP);

            UpdateHPLabel();

            // Unit cards refresh only while the map is shown; in battle only the label changes.
            if (MapMovement.Instance.IsOnMapScreen)
            {
                UnitCardsController.instance.UpdateCards();
            }

            // Make unit be dead if hp is 0
            if (currentHP == 0)
            {
                // Death is flagged only once, so further zero-HP writes do not replay the death
                // effect, and a unit dropping to 0 gets no shake. A positive HP does not clear
                // IsDead; SetToFullHealth does that itself.
                if (!IsDead)
                    IsDead = true;
            }
            else if (goingDown && !MapMovement.Instance.IsOnMapScreen)
            {
                // Only drops during battle shake the unit; going from 10 to 6 starts the
                // take-damage coroutine with 4.
                StartTakeDamage(changeAmount);
            }
        }
    }

    /// <summary>
    /// Setting true hides the model and HP label and asks BattleEffectsController for a death puff
    /// at deathPuffEffectStartPosition; setting false shows them again and turns deathVisual off.
    /// Neither changes HP.
    /// </summary>
    public bool IsDead
    {
        get { return isDead; }
        set
        {
            isDead = value;

            if (isDead)
            {
                if (!MapMovement.Instance.IsOnMapScreen)
                {
                    // Random.Range with ints excludes the upper bound, so the roll is 1..119 and
                    // the rare sound plays with a chance of 1 in 119, only in battle.
                    int deathSoundRoll = UnityEngine.Random.Range(1, 120);
                    if (deathSoundRoll == 3)
                    {
                        SFXController.instance.RareUnitDeathSound();
                    }
                }

                cachedModelTransform.gameObject.SetActive(false);
                hpLabel.transform.parent.gameObject.SetActive(false);

                // Make death puff happen
                BattleEffectsController.instance.DoDeathEffect(deathPuffEffectStartPosition, deathPuffEffectDuration, this);
            }
            else
            {
                cachedModelTransform.gameObject.SetActive(true);
                hpLabel.transform.parent.gameObject.SetActive(true);
                deathVisual.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stat setters clamp into 0..cap: setting Damage to 130 stores 100, and -5 stores 0.
    /// </summary>
    public int Damage
    {
        get { return currentDamage; }
        set { currentDamage = Mathf.Clamp(value, 0, maxDamage); }
    }

    public int Defense
    {
        get { return currentDefense; }
        set { currentDefense = Mathf.Clamp(value, 0, maxDefense); }
    }

    public int Attack
    {
        get { return currentAttack; }
        set { currentAttack = Mathf.Clamp(value, 0, maxAttack); }
    }

    public int Speed
    {
        get { return currentSpeed; }
        set { currentSpeed = Mathf.Clamp(value, 0, maxSpeed); }
    }

    public int Skill
    {
        get { return currentSkill; }
        set { currentSkill = Mathf.Clamp(value, 0, maxSkill); }
    }

    public int BonusHP
    {
        get
        {
            return bonusHP;
        }
        set
        {
            if (value != bonusHP)
            {
                // Three cases by current HP and the new bonus. A living unit whose HP plus the new
                // bonus stays above 0 has the old bonus taken out and the new one added (defaultHP
                // 10, HP 8, bonus 2 set to 5: 8, then 6, then 11 under cap 15). If HP plus the new
                // bonus is exactly 0, HP is set to 1. A dead unit only stores the bonus. A living
                // unit whose HP plus the new bonus is negative keeps HP and bonus unchanged.
                if (HP + value > 0 && HP > 0)
                {
                    HP -= bonusHP;
                    bonusHP = value;
                    HP += bonusHP;
                }
                else if (HP + value == 0 && HP > 0)
                {
                    bonusHP = value;
                    HP = 1;
                }
                else if (HP == 0)
                {
                    bonusHP = value;
                }
            }
        }
    }

    /// <summary>
    /// Takes the old bonus out of Damage before adding the new one, so only the difference lands:
    /// Damage 20 with bonus 5 set to 8 goes 20, 15, 23. Each step passes through the clamp, and the
    /// Bonus properties below work the same way.
    /// </summary>
    public int BonusDamage
    {
        get
        {
            return bonusDamage;
        }
        set
        {
            if (value != bonusDamage)
            {
                Damage -= bonusDamage;
                bonusDamage = value;
                Damage += bonusDamage;
            }
        }
    }

    public int BonusAttack
    {
        get { return bonusAttack; }
        set
        {
            if (value != bonusAttack)
            {
                Attack -= bonusAttack;
                bonusAttack = value;
                Attack += bonusAttack;
            }
        }
    }

    public int BonusDefense
    {
        get { return bonusDefense; }
        set
        {
            if (value != bonusDefense)
            {
                Defense -= bonusDefense;
                bonusDefense = value;
                Defense += bonusDefense;
            }
        }
    }

    public int BonusSpeed
    {
        get { return bonusSpeed; }
        set
        {
            if (value != bonusSpeed)
            {
                Speed -= bonusSpeed;
                bonusSpeed = value;
                Speed += bonusSpeed;
            }
        }
    }

    public int BonusSkill
    {
        get { return bonusSkill; }
        set
        {
            if (value != bonusSkill)
            {
                Skill -= bonusSkill;
                bonusSkill = value;
                Skill += bonusSkill;
            }
        }
    }

    protected virtual void Awake()
    {
        // Transforms are cached before HP is set because the HP setter can reach IsDead, which
        // uses cachedModelTransform; a child named Model must exist.
        cachedTransform = transform;
        cachedModelTransform = cachedTransform.Find("Model");

        // Each stat goes through its setter, so this HP write also needs hpLabel ready, and a
        // defaultHP of 0 marks the unit dead at once.
        HP = defaultHP + BonusHP;
        Attack = defaultAttack + BonusAttack;
        Defense = defaultDefense + BonusDefense;
        Speed = defaultSpeed + BonusSpeed;
        Damage = defaultDamage + BonusDamage;
        Skill = defaultSkill + BonusSkill;
    }

    protected virtual void Start()
    {
        // Enemy models are turned 180 degrees about Y so they face the opposite way to player
        // units.
        if (team == Team.Enemy)
        {
            cachedModelTransform.Rotate(0, 180, 0);
        }

        UpdateHPLabel();

        // Subscribe to battle start event to update hp on the label
        BattleLogicController.OnGlobalStartBattle += HandleOnGlobalStartBattle;
    }

    private void HandleOnGlobalStartBattle()
    {
        UpdateHPLabel();
    }

    /* Global Events Methods */
    public void RaiseOnGlobalAttackAnimBegan()
    {
        // The null check skips raising when nothing is subscribed, since invoking a null delegate
        // throws; every Raise method below follows this pattern.
        if (OnGlobalAttackAnimBegan != null)
        {
            OnGlobalAttackAnimBegan(this);
        }
    }

    public void RaiseOnGlobalAttackAnimFinished()
    {
        if (OnGlobalAttackAnimFinished != null)
        {
            OnGlobalAttackAnimFinished(this);
        }
    }

    public void RaiseOnGlobalDestroyAnimBegan()
    {
        if (OnGlobalDestroyAnimBegan != null)
        {
            OnGlobalDestroyAnimBegan(this);
        }
    }

    public void RaiseOnGlobalDestroyAnimFinished()
    {
        if (OnGlobalDestroyAnimFinished != null)
        {
            OnGlobalDestroyAnimFinished(this);
        }
    }

    public void RaiseOnGlobalTakeDamageAnimBegan()
    {
        if (OnGlobalTakeDamageAnimBegan != null)
        {
            OnGlobalTakeDamageAnimBegan(this);
        }
    }

    public void RaiseOnGlobalTakeDamageAnimFinished()
    {
        if (OnGlobalTakeDamageAnimFinished != null)
        {
            OnGlobalTakeDamageAnimFinished(this);
        }
    }

    public void RaiseOnGlobalHealAnimBegan()
    {
        if (OnGlobalHealAnimBegan != null)
        {
            OnGlobalHealAnimBegan(this);
        }
    }

    public void RaiseOnGlobalHealAnimFinished()
    {
        if (OnGlobalHealAnimFinished != null)
        {
            OnGlobalHealAnimFinished(this);
        }
    }

    /* Instance Events Methods */
    public void RaiseOnAttackAnimBegan()
    {
        if (OnAttackAnimBegan != null)
        {
            OnAttackAnimBegan(this);
        }
    }

    public void RaiseOnAttackAnimFinished()
    {
        if (OnAttackAnimFinished != null)
        {
            OnAttackAnimFinished(this);
        }
    }

    public void RaiseOnDestroyAnimBegan()
    {
        if (OnDestroyAnimBegan != null)
        {
            OnDestroyAnimBegan(this);
        }
    }

    public void RaiseOnDestroyAnimFinished()
    {
        if (OnDestroyAnimFinished != null)
        {
            OnDestroyAnimFinished(this);
        }
    }

    public void RaiseOnTakeDamageAnimBegan()
    {
        if (OnTakeDamageAnimBegan != null)
        {
            OnTakeDamageAnimBegan(this);
        }
    }

    public void RaiseOnTakeDamageAnimFinished()
    {
        if (OnTakeDamageAnimFinished != null)
        {
            OnTakeDamageAnimFinished(this);
        }
    }

    public void RaiseOnHealAnimBegan()
    {
        if (OnHealAnimBegan != null)
        {
            OnHealAnimBegan(this);
        }
    }

    public void RaiseOnHealAnimFinished()
    {
        if (OnHealAnimFinished != null)
        {
            OnHealAnimFinished(this);
        }
    }

    /// <summary>
    /// Base rule: any non-null, living unit on another team; Melee narrows this.
    /// </summary>
    public virtual bool CanAttackUnit(BaseUnit unit)
    {
        if (unit != null && !unit.IsDead && unit.team != team)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Begin events are raised here before the coroutine starts, and the finish events come from
    /// the end of DoAttackAnim, so listeners can bracket the whole attack with them.
    /// </summary>
    public void StartAttackAction(List<BaseUnit> units)
    {
        // Dispatch on attack anim events
        RaiseOnGlobalAttackAnimBegan();
        RaiseOnAttackAnimBegan();

        // Start attack coroutine
        StartCoroutine(DoAttackAnim(units));
    }

    public virtual IEnumerator DoAttackAnim(List<BaseUnit> units)
    {
        // Enemy attacks wait half a second before isAttacking is set, so for them the flag and the
        // lunge start late.
        if (team == Team.Enemy)
        {
            yield return new WaitForSeconds(0.5f);
        }

        isAttacking = true;

        float xOffset = 0;

        if (team == Team.Player)
        {
            xOffset = 75;
        }
        else
        {
            xOffset = -75;
        }

        // DOLocalMoveX does not block, so the next wait of the same 0.3 s lets the lunge finish
        // before damage is applied; the unit then tweens back to local x 0.
        cachedTransform.DOLocalMoveX(xOffset, 0.3f);

        yield return new WaitForSeconds(0.3f);

        TryAttackUnits(units);

        cachedTransform.DOLocalMoveX(0, 0.3f);

        yield return new WaitForSeconds(0.3f);

        // Dispatch global attack animation end events
        RaiseOnGlobalAttackAnimFinished();
        RaiseOnAttackAnimFinished();

        isAttacking = false;
    }

    /// <summary>
    /// Each non-null target loses Damage on a hit and 1 on a miss; dead targets are not skipped,
    /// and their HP stays clamped at 0.
    /// </summary>
    public virtual void TryAttackUnits(List<BaseUnit> units)
    {
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i] != null)
            {
                if (HitSuccess(Attack, units[i].Defense))
                {
                    units[i].HP -= Damage;
                }
                else
                {
                    // Attack 10 against Defense 12 misses, so the target loses 1 HP.
                    units[i].HP -= 1;
                }
            }
        }
    }

    /// <summary>
    /// Ties hit: attack 12 against defense 12 returns true.
    /// </summary>
    public static bool HitSuccess(int attack, int defense)
    {
        if (attack >= defense)
            return true;

        return false;
    }

    public void UpdateHPLabel()
    {
        // The label's parent is hidden on the map and shown in battle each time the label is
        // refreshed.
        if (MapMovement.Instance.IsOnMapScreen)
        {
            hpLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            hpLabel.transform.parent.gameObject.SetActive(true);
        }

        // Zero HP shows X instead of a number.
        if (HP == 0)
        {
            hpLabel.text = "X";
        }
        else
        {
            hpLabel.text = HP.ToString();
        }
    }

    public void StartTakeDamage(int damageTaken)
    {
        StartCoroutine(DoTakeDamageAnim(damageTaken));
    }

    public virtual IEnumerator DoTakeDamageAnim(int damageTaken)
    {
        // Dispatch begin events
        RaiseOnGlobalTakeDamageAnimBegan();
        RaiseOnTakeDamageAnimBegan();

        // The shake lasts 0.2 s with strength 50 on x and 20 on y, matching the wait before the
        // finish events.
        cachedTransform.DOShakePosition(0.2f, new Vector3(50, 20, 0), 10, 10, false);

        yield return new WaitForSeconds(0.2f);

        // Dispatch finish events
        RaiseOnGlobalTakeDamageAnimFinished();
        RaiseOnTakeDamageAnimFinished();
    }

    /// <summary>
    /// Base units hit only the chosen target, returned in a one-item list even when it is null.
    /// </summary>
    public virtual List<BaseUnit> TryAndGetAllTargets(BaseUnit target)
    {
        List<BaseUnit> unitList = new List<BaseUnit>();
        unitList.Add(target);

        return unitList;
    }

    /// <summary>
    /// Pulses the model while it is its team's active unit and not attacking; the condition is
    /// checked only between 0.5 s waits, then the scale saved on entry is restored.
    /// </summary>
    public IEnumerator DoActiveAnimation()
    {
        Vector3 defaultScale = cachedModelTransform.localScale;
        Vector3 endScale = cachedModelTransform.localScale + new Vector3(0.05f, 0.05f, 0); // change in scale

        while ((teamController.activeUnit != null) && (teamController.activeUnit == this) && (!isAttacking))
        {
            // From() starts the tween at endScale and runs it back to the current scale, giving
            // one shrink on each pass.
            cachedModelTransform.DOScale(endScale, 0.5f).From(); // set to default;

            yield return new WaitForSeconds(0.5f);
        }

        cachedModelTransform.localScale = defaultScale;
    }

    /// <summary>
    /// Clicks do nothing on the map screen; in battle they first show the unit's details.
    /// </summary>
    void OnMouseDown()
    {
        if (MapMovement.Instance.IsOnMapScreen)
        {
            return;
        }

        SelectedUnitDetailsController.instance.SelectNewUnit(this);

        InBattleConsumableSlot consumableSlot = InBattleConsumableSlot.instance;
        BattleLogicController battle = BattleLogicController.Instance;

        // A selected consumable that can be used on this unit takes precedence over choosing the
        // unit as a target.
        if (consumableSlot.selected && consumableSlot.currentConsumable != null && consumableSlot.currentConsumable.CanBeUsedOnUnit(this))
        {
            consumableSlot.UseConsumable(this);
        }
        else if (battle.BattleLogicState == BattleState.WaitingForPlayerInput && battle.activeUnit.CanAttackUnit(this))
        {
            // Targeting needs the battle to be waiting for input and the active unit to be able to
            // attack this unit; the choice is stored on the player team, index 0.
            battle.teams[(int)Team.Player].targetSelected = this;
        }
    }

    public bool IsInFront()
    {
        // Front row is FrontTop or FrontBottom; the next three checks split the slots the same
        // way.
        if (unitPosition == UnitPosition.FrontBottom || unitPosition == UnitPosition.FrontTop)
        {
            return true;
        }

        return false;
    }

    public bool IsInBack()
    {
        if (unitPosition == UnitPosition.BackBottom || unitPosition == UnitPosition.BackTop)
        {
            return true;
        }

        return false;
    }

    public bool IsOnTop()
    {
        if (unitPosition == UnitPosition.FrontTop || unitPosition == UnitPosition.BackTop)
        {
            return true;
        }

        return false;
    }

    public bool IsOnBottom()
    {
        if (unitPosition == UnitPosition.BackBottom || unitPosition == UnitPosition.FrontBottom)
        {
            return true;
        }

        return false;
    }

    public bool IsFullHealth()
    {
        // Compares against the same cap the HP setter clamps to.
        if (HP == (defaultHP + bonusHP))
        {
            return true;
        }

        return false;
    }

    /* Set unit in party back to full health */
    public void SetToFullHealth()
    {
        // IsDead is cleared first because the HP setter never clears it; this also shows the model
        // and label again before HP is refilled.
        if (IsDead)
        {
            IsDead = false;
        }

        HP = (defaultHP + BonusHP);
    }

    public bool HasPossibleTarget()
    {
        // Scans every team, its own included, since CanAttackUnit rejects allies; returns at the
        // first match.
        for (int i = 0; i < BattleLogicController.Instance.teams.Length; i++)
        {
            for (int j = 0; j < BattleLogicController.Instance.teams[i].units.Count; j++)
            {
                BaseUnit currentUnit = BattleLogicController.Instance.teams[i].units[j];
                if (currentUnit != null)
                {
                    if (CanAttackUnit(currentUnit))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Each bonus is added through its property, so the live stat moves with it; RemoveBonus below
    /// undoes this for the same item.
    /// </summary>
    public void AddBonus(BaseItem item)
    {
        BonusHP += item.bonusHP;
        BonusDamage += item.bonusDamage;
        BonusAttack += item.bonusAttack;
        BonusDefense += item.bonusDefense;
        BonusSpeed += item.bonusSpeed;
        BonusSkill += item.bonusSkill;
    }

    public void RemoveBonus(BaseItem item)
    {
        BonusHP -= item.bonusHP;
        BonusDamage -= item.bonusDamage;
        BonusAttack -= item.bonusAttack;
        BonusDefense -= item.bonusDefense;
        BonusSpeed -= item.bonusSpeed;
        BonusSkill -= item.bonusSkill;
    }

    /// <summary>
    /// The current weapon is unequipped first so its bonus is removed before the new one is added;
    /// weapon must not be null.
    /// </summary>
    public void EquipWeapon(Weapon weapon)
    {
        UnequipWeapon();

        hasWeapon = true;
        weapon.Owner = this;
        weapon.isEquipped = true;
        weaponSlot = weapon;

        AddBonus(weapon);
    }

    /// <summary>
    /// Guarded by hasWeapon, not by weaponSlot, so the flag and slot must agree; clears the owner
    /// link and the bonus before emptying the slot.
    /// </summary>
    public void UnequipWeapon()
    {
        if (hasWeapon)
        {
            hasWeapon = false;
            weaponSlot.Owner = null;
            weaponSlot.isEquipped = false;
            RemoveBonus(weaponSlot);
            weaponSlot = null;
        }
    }

    public void EquipArmor(Armor armor)
    {
        UnequipArmor();

        armorSlot = armor;
        armor.Owner = this;
        armor.isEquipped = true;
        hasArmor = true;

        AddBonus(armor);
    }

    public void UnequipArmor()
    {
        if (hasArmor)
        {
            hasArmor = false;
            armorSlot.Owner = null;
            armorSlot.isEquipped = false;
            RemoveBonus(armorSlot);
            armorSlot = null;
        }
    }

    /// <summary>
    /// Consumables give no stat bonus, and HasConsumable reads true only once both the flag and the
    /// slot are set.
    /// </summary>
    public void EquipConsumable(Consumable consumable)
    {
        UnequipConsumable();

        consumable.Owner = this;
        consumable.isEquipped = true;
        HasConsumable = true;
        consumableSlot = consumable;
    }

    /// <summary>
    /// HasConsumable reads false when the slot is empty, so a flag left set with no item is not
    /// touched here.
    /// </summary>
    public void UnequipConsumable()
    {
        if (HasConsumable)
        {
            HasConsumable = false;
            consumableSlot.Owner = null;
            consumableSlot.isEquipped = false;
            consumableSlot = null;
        }
    }

    /// <summary>
    /// Removes the Start subscription so the static battle event holds no reference to a destroyed
    /// unit.
    /// </summary>
    void OnDestroy()
    {
        BattleLogicController.OnGlobalStartBattle -= HandleOnGlobalStartBattle;
    }
}

public class Melee : BaseUnit
{
    /// <summary>
    /// A back-row attacker cannot strike while its teamController.HasUnitsFront() is true. A
    /// front-row target on another team is always reachable, and a back-row target only when its
    /// own teamController.HasUnitsFront() is false. For example, an attacker in BackTop whose team
    /// has front units gets false for every target.
    /// </summary>
    public override bool CanAttackUnit(BaseUnit unit)
    {
        if (unit == null || unit.IsDead)
        {
            return false;
        }

        if (IsInBack() && teamController.HasUnitsFront())
        {
            return false;
        }
        
        if (unit.team == team)
        {
            return false;
        }
        
        if (unit.IsInFront())
        {
            return true;
        }

        if (unit.IsInBack() && !unit.teamController.HasUnitsFront())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Splits the lunge into two 0.15 s waits, with the sound and an effect on each target at the
    /// midpoint, then applies damage halfway through the remaining effect time. With
    /// meleeEffectDuration 1.15, (1.15 - 0.15) / 2 = 0.5 s passes before damage and 0.5 s after,
    /// then the effects are destroyed. Target entries must be non-null here.
    /// </summary>
    public override IEnumerator DoAttackAnim(List<BaseUnit> units)
    {
        if (team == Team.Enemy)
        {
            yield return new WaitForSeconds(0.5f);
        }

        isAttacking = true;

        float xOffset = 0;

        if (team == Team.Player)
        {
            xOffset = 75;
        }
        else
        {
            xOffset = -75;
        }

        cachedTransform.DOLocalMoveX(xOffset, 0.3f);

        yield return new WaitForSeconds(0.15f);

        SFXController.instance.MeleeAttackSound();

        for (int i = 0; i < units.Count; i++)
        {
            // The last argument is true only for targets on the player team.
            BattleEffectsController.instance.DoAttackEffect(BattleEffectsController.instance.meleeEffectPrefab, units[i].meleeEffectStartPosition, units[i], units[i].team == Team.Player);
        }

        yield return new WaitForSeconds(0.15f);

        cachedTransform.DOLocalMoveX(0, 0.3f);

        yield return new WaitForSeconds((meleeEffectDuration - 0.15f) / 2.0f);

        TryAttackUnits(units);

        yield return new WaitForSeconds((meleeEffectDuration - 0.15f) / 2.0f);

        BattleEffectsController.instance.DestroyActiveEffects();

        // One frame passes after the effects are destroyed before the finish events are raised.
        yield return null;

        // Dispatch global attack animation end events
        RaiseOnGlobalAttackAnimFinished();
        RaiseOnAttackAnimFinished();

        isAttacking = false;
    }
}

public class Spellcaster : BaseUnit
{
    /// <summary>
    /// Collects every unit on the chosen target's team that CanAttackUnit allows, in the team's
    /// list order; a null target gives an empty list.
    /// </summary>
    public override List<BaseUnit> TryAndGetAllTargets(BaseUnit target)
    {
        List<BaseUnit> units = new List<BaseUnit>();

        if (target != null)
        {
            for (int i = 0; i < target.teamController.units.Count; i++)
            {
                if (CanAttackUnit(target.teamController.units[i]))
                {
                    units.Add(target.teamController.units[i]);
                }
            }
        }

        return units;
    }

    /// <summary>
    /// Like the melee version, but isHealer picks the healing or magic effect and sound, and the
    /// effect time after the lunge is split one third before damage and two thirds after. For
    /// magic, 0.65 - 0.15 = 0.5 s gives about 0.17 s and 0.33 s; for heal, 0.85 s gives about 0.28
    /// s and 0.57 s.
    /// </summary>
    public override IEnumerator DoAttackAnim(List<BaseUnit> units)
    {
        if (team == Team.Enemy)
        {
            yield return new WaitForSeconds(0.5f);
        }

        isAttacking = true;

        float xOffset = 0;

        if (team == Team.Player)
        {
            xOffset = 75;
        }
        else
        {
            xOffset = -75;
        }

        cachedTransform.DOLocalMoveX(xOffset, 0.3f);

        yield return new WaitForSeconds(0.15f);

        if (isHealer)
        {
            for (int i = 0; i < units.Count; i++)
            {
                BattleEffectsController.instance.DoAttackEffect(BattleEffectsController.instance.healingEffectPrefab, units[i].healEffectStartPosition, units[i], false);
            }

            SFXController.instance.HealingSound();

            yield return new WaitForSeconds(0.15f);

            cachedTransform.DOLocalMoveX(0, 0.3f);

            yield return new WaitForSeconds((healEffectDuration - 0.15f) / 3.0f);
        }
        else
        {
            for (int i = 0; i < units.Count; i++)
            {
                BattleEffectsController.instance.DoAttackEffect(BattleEffectsController.instance.magicEffectPrefab, units[i].magicEffectStartPosition, units[i], false);
            }

            SFXController.instance.PlayMagicAttack();

            yield return new WaitForSeconds(0.15f);

            cachedTransform.DOLocalMoveX(0, 0.3f);

            yield return new WaitForSeconds((magicEffectDuration - 0.15f) / 3.0f);
        }

        TryAttackUnits(units);

        if (isHealer)
        {
            yield return new WaitForSeconds((healEffectDuration - 0.15f) * (2.0f / 3.0f));
        }
        else
        {
            yield return new WaitForSeconds((magicEffectDuration - 0.15f) * (2.0f / 3.0f));
        }
        
        BattleEffectsController.instance.DestroyActiveEffects();

        // Dispatch global attack animation end events
        RaiseOnGlobalAttackAnimFinished();
        RaiseOnAttackAnimFinished();

        isAttacking = false;
    }
}
