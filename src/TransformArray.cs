/*
 * Serializable holder that lets Unity store a Transform array as a field value.
 */
using UnityEngine;

[System.Serializable]
public class TransformArray {
	public Transform[] array;
}
