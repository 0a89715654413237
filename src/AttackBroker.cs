/*
 * Owns two ColliderBroker components, one populated with Attackable instances and one with
 * PassiveAggressor instances, and publishes itself through SharedInfo.attackBroker so a collider
 * hit at runtime can be mapped back to one of those components.
 */
using UnityEngine;

public class AttackBroker : CUMonoBehaviour
{
    private ColliderBroker attackableBroker;
    private ColliderBroker aggressorBroker;

	// Use this for initialization
	void Start()
    {
        SharedInfo.attackBroker = this;

        // The brokers are created here in Start, so matchAttackable and matchAggressor must not be
        // called before this Start has run.
        attackableBroker = gameObject.AddComponent("ColliderBroker") as ColliderBroker;
        attackableBroker.Populate(typeof(Attackable));

        aggressorBroker = gameObject.AddComponent("ColliderBroker") as ColliderBroker;
        aggressorBroker.Populate(typeof(PassiveAggressor));
    }

    /// <summary>
    /// Repopulates both brokers from the same types used in Start.
    /// </summary>
    public void RestockBrokers()
    {
        attackableBroker.Populate(typeof(Attackable));
        aggressorBroker.Populate(typeof(PassiveAggressor));
    }

    /// <summary>
    /// The cast gives null when the broker returns nothing or an object of another type.
    /// </summary>
    public Attackable matchAttackable(Collider other, Vector3 positionCheck) { return attackableBroker.MatchCollider(other, positionCheck) as Attackable; }
    public PassiveAggressor matchAggressor(Collider other, Vector3 positionCheck) { return aggressorBroker.MatchCollider(other, positionCheck) as PassiveAggressor; }
}
