/*
 * Kinds of bullet: BALLBULLET heals the ball, WALLBULLET extinguishes wall fires.
 */
using UnityEngine;

public enum BulletType
{
    NONE, BALLBULLET, WALLBULLET
}
