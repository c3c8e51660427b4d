/*
 * Side a wall sits on, choosing its cannon rotation and keys.
 */
using UnityEngine;

public enum WallType
{
    NONE, TOP, RIGHT, BOTTOM, LEFT
}
