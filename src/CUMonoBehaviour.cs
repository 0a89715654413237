/*
 * Base component for objects driven by CentralUpdate, holding their update type, update layer and
 * an awake flag that WakeUp sets.
 */
using UnityEngine;

public abstract class CUMonoBehaviour : MonoBehaviour, CentralUpdateClient {

    public UpdateType updateType;
    public UpdateLayer updateLayer;

	public bool isAwake = true;

    public virtual void CentralUpdate(float timePassed) {}

	public virtual void WakeUp() {
		isAwake = true;
	}
}
