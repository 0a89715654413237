/*
 * Kind of user interaction: select, activate, or none at all.
 */
using UnityEngine;

public enum InteractionType {SELECT, ACTIVATE, NONE};
