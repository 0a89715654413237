/*
 * Receives attacks: Attack stores the AttackPack and picks a hit effect, an optional delay is
 * ticked through DelayedAttack, and the owner collects the pack with HarvestAttack, which resets
 * the pending state and clears the highlight. AttackExecuted spawns sword and shadow effects at
 * the target's current position. Highlighting toggles an optional renderer and forwards to a
 * CompoundMeshClient on the same object.
 */
using UnityEngine;

public class Attackable : Brokerable, Highlightable
{
    public bool gotBlocked;
    public bool gotAttack;
    public AttackPack attackPack;

    public Attacker attacker;

    private Transform myTransform;
    public Vector3 myPosition;

    public AttackPack.AttackType type;

    private Effect.EffectType effectType;

    public bool highlighted;
    public GameObject highlight;
    private Renderer highlightRender;

    public Vector3 reAction;

    private Timer delayedAttack;
    private bool isDelayedAttack;

    private CompoundMeshClient meshClient;

    public bool blockAttack;
    public bool alwaysAttack;

    // Use this for initialization
    void Start()
    {
        if (highlight != null)
            highlightRender = highlight.renderer;

        myTransform = transform;
        meshClient = GetComponent("CompoundMeshClient") as CompoundMeshClient;

        // Forces the unhighlighted state so the flag, renderer and mesh client agree from the
        // start.
        UnHighlightMesh();

        SetPosition();
    }

    public void SetPosition() { myPosition = myTransform.position; }
    public Transform GetTransform() { return myTransform; }

    public void Attack(AttackPack package)
    {
        // A new attack is dropped while an earlier one waits on a running delay, or whenever
        // blockAttack is set; an attack that arrived without a delay can be replaced by the next
        // one.
        if ((gotAttack && delayedAttack.isRunning) || blockAttack)
            return;

        SetPosition();
        gotAttack = true;
        attackPack = package;

        // Only SWORD, OBSTACLE and PROJECTILE set effectType; other kinds keep the effect chosen
        // by the previous attack.
        if (attackPack.attackType == AttackPack.AttackType.SWORD)
            effectType = Effect.EffectType.SWORD;
        else if (attackPack.attackType == AttackPack.AttackType.OBSTACLE)
            effectType = Effect.EffectType.HIT;
        else if (attackPack.attackType == AttackPack.AttackType.PROJECTILE)
            effectType = Effect.EffectType.HIT;

        // For example attackDelay 0.5 starts the timer and DelayedAttack then returns true until
        // it runs out, while 0.1 or less counts as immediate.
        if (attackPack.attackDelay > 0.1f)
        {
            isDelayedAttack = true;
            delayedAttack.Countdown(attackPack.attackDelay);
        }
    }

    public void Block()
    {
        gotBlocked = true;
    }

    /// <summary>
    /// Clears the attacker, the pending flag and the timer before handing the pack back, so the
    /// same attack is not reported twice.
    /// </summary>
    public AttackPack HarvestAttack()
    {
        attacker = null;
        gotAttack = false;
        delayedAttack.End();
        isDelayedAttack = false;
        UnHighlightMesh();
        return attackPack;
    }

    /// <summary>
    /// Called each tick with the frame time. When the timer ends, the attack stands only if the
    /// attacker is still attacking or alwaysAttack is set; with no attacker, gotAttack keeps the
    /// true it got from Attack.
    /// </summary>
    public bool DelayedAttack(float dt)
    {
        if (delayedAttack.isRunning && delayedAttack.RunEnd(dt))
        {
            if (attacker != null)
                gotAttack = attacker.Attacking() || alwaysAttack;
            isDelayedAttack = !gotAttack;
        }
        return isDelayedAttack;
    }

    public void AttackExecuted()
    {
        // Position is refreshed so the effects appear where the target is now, not where it was
        // hit.
        SetPosition();
        if (effectType == Effect.EffectType.SWORD)
        {
            Effect swordEffect = SharedInfo.effectsMarket.SpawnAtPosition(myPosition, effectType);
            if (swordEffect != null)
            {
                // Both the force direction and the visual rotation follow the normalized attack
                // direction.
                swordEffect.SetForceRotation(attackPack.attackDir.normalized);
                swordEffect.SetEffectRotation(attackPack.attackDir.normalized);
            }
            SharedInfo.effectsMarket.SpawnAtPosition(myPosition, Effect.EffectType.SHADOW);
        }
    }

    public void HighlightMesh()
    {
        highlighted = true;
        if (highlightRender != null)
            highlightRender.enabled = true;
        if (meshClient != null)
            meshClient.HighlightMesh();
    }

    public void UnHighlightMesh()
    {
        highlighted = false;
        if (highlightRender != null)
            highlightRender.enabled = false;
        if (meshClient != null)
            meshClient.UnHighlightMesh();
    }
}
