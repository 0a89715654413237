/*
 * Names the four grip sides: left, right, bottom and top.
 */
using UnityEngine;

public enum GripType {LEFT, RIGHT, BOTTOM, TOP};
