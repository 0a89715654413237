/*
 * Maps each Collider to the Brokerable component that owns it, so collision code can recover the
 * component from a Collider. Populate rebuilds the map from every object of the given type,
 * keeping the first owner found for each collider. MatchCollider returns null only for an empty
 * map and otherwise uses the dictionary indexer, which throws for an unregistered collider;
 * MatchColliderSafe returns null instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColliderBroker : MonoBehaviour
{
    Dictionary<Collider, Brokerable> broker = new Dictionary<Collider, Brokerable>();
    public static bool debug = false;
    public void Populate(System.Type typeIn)
    {
        Populate(typeIn, null);
    }
    public void Populate(System.Type typeIn, System.Type secondaryIn)
    {
        broker.Clear();
         Brokerable[] feed =  (FindObjectsOfType(typeIn) as Brokerable[]);
         for (int iters = 0; iters < feed.Length; iters++)
         {
             feed[iters].IsOn();
            if (feed[iters].collider != null && !broker.ContainsKey(feed[iters].collider))
                broker.Add(feed[iters].collider, feed[iters]);
         }
    }
    public MonoBehaviour MatchCollider(Collider other, Vector3 positionCheck)
    {
        if (broker.Count == 0)
            return null;

        if (debug && !broker.ContainsKey(other))
        {
            Debug.Log("ColliderBroker ERROR: " + other.name);
        }
        return broker[other];

    }
    public MonoBehaviour MatchColliderSafe(Collider other)
    {
        if (!broker.ContainsKey(other))
            return null;

        return broker[other];
    }
}
