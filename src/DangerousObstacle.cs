/*
 * Hits Attackable objects that touch it: triggers and solid collisions both go through
 * OnTriggerEnter, which looks up the collider in SharedInfo.attackBroker and sends the AttackPack
 * stamped with this obstacle's position. DidAttack reports whether any hit landed since the last
 * call.
 */
using UnityEngine;

public class DangerousObstacle : MonoBehaviour
{
    public AttackPack attackPack;

    public bool shouldAttack = true;

    private Transform myTransform;
    private bool didAttack;

    public bool staticTransform;
    private Vector3 myCurrentPosition;

    // Use this for initialization
    void Start()
    {
        myTransform = transform;
        attackPack.attackerPosition = transform.position;
        myCurrentPosition = myTransform.position;
    }

    private void OnCollisionEnter(Collision other)
    {
        // Solid collisions reuse the trigger path with the other object's collider.
        OnTriggerEnter(other.collider);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!shouldAttack)
            return;

        if (other.CompareTag("Attackable"))
        {
            // Static obstacles use the position read in Start.
            if (!staticTransform)
                myCurrentPosition = myTransform.position;
            Attackable attackable = SharedInfo.attackBroker.matchAttackable(other, myCurrentPosition);
            if (attackable != null)
            {
                attackPack.attackerPosition = myCurrentPosition;
                attackable.Attack(attackPack);
                didAttack = true;
            }
        }
    }

    /// <summary>
    /// Read and clear: a second call returns false unless another hit landed in between.
    /// </summary>
    public bool DidAttack()
    {
        bool didAttackCopy = didAttack;
        didAttack = false;
        return didAttackCopy;
    }
}
