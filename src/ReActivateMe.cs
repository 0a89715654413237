/*
 * Hides an object by disabling its collider, renderers and an optional second collider, and later
 * restores it, optionally moving it back to its start position and stopping its rigidbody.
 * Restoring a hidden object that is on screen according to SharedInfo.cameraFocus spawns an effect
 * of effectType. Start picks the collider, falling back to secondaryCollider, and the renderers,
 * falling back to skinned and then plain mesh renderers in its children.
 */
using UnityEngine;

public class ReActivateMe : MonoBehaviour
{
    public bool myStatus;

    private Collider myCollider;

    public Renderer[] myRenderer;
    public Collider secondaryCollider;

    public bool staticTransform;
    private Vector3 myCurrentPosition;
    public Transform myTransform;

    private Rigidbody myRigidbody;
    private Attackable attackable;

    public bool doesResetPosition;
    private Vector3 resetPosition;

    public Effect.EffectType effectType = Effect.EffectType.COIN;

	// Use this for initialization
	void Start()
    {
        myCollider = collider;

        if (myCollider == null)
            myCollider = secondaryCollider;
        
        // Skinned renderers are preferred, and plain mesh renderers are searched only if there are
        // none.
        if (myRenderer == null || myRenderer.Length == 0)
        {
            myRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();
        }
        
        if (myRenderer == null || myRenderer.Length == 0)
        {
            myRenderer = GetComponentsInChildren<MeshRenderer>();
        }
        
        myTransform = transform;
        myCurrentPosition = myTransform.position;

        myRigidbody = rigidbody;

        attackable = GetComponent("Attackable") as Attackable;

        resetPosition = myTransform.position;
        
        // myStatus starts from the collider's current state.
        myStatus = myCollider.enabled;
	}

    public void DeActivate()
    {
        myCollider.enabled = false;
        if (myRenderer != null)
            foreach (Renderer render in myRenderer)
                render.enabled = false;
        if (secondaryCollider != null)
            secondaryCollider.enabled = false;
        myStatus = false;
    }

    public void ReActivate()
    {
        // Static objects use the position cached in Start. The position is read before the reset
        // below, so the later effect check uses where the object was.
        if (!staticTransform)
            myCurrentPosition = myTransform.position;
        if (doesResetPosition)
        {
            // A hidden object can pass both this check and the one below, so up to two effects
            // spawn: one at the reset point and one at the position before the move.
            if (SharedInfo.cameraFocus != null && SharedInfo.cameraFocus.OnScreen(resetPosition) && !myCollider.enabled)
                SharedInfo.effectsMarket.SpawnAtPosition(resetPosition, effectType);
            myTransform.position = resetPosition;
            if (myRigidbody != null)
                myRigidbody.velocity = Vector3.zero;
        }

        if (SharedInfo.cameraFocus != null && SharedInfo.cameraFocus.OnScreen(myCurrentPosition) && !myCollider.enabled)
            SharedInfo.effectsMarket.SpawnAtPosition(myCurrentPosition, effectType);
        // Restoring an object that is already active only moves it, leaving its renderers and
        // status alone.
        if (!myCollider.enabled)
        {
            myCollider.enabled = true;
            if (myRenderer != null)
                foreach (Renderer render in myRenderer)
                    render.enabled = true;
            if (secondaryCollider != null)
                secondaryCollider.enabled = true;
            myStatus = true;

            // Clears any highlight left over from before it was hidden.
            if (attackable != null)
                attackable.UnHighlightMesh();
        }
    }
}
