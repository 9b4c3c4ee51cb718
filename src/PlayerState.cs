/*
 * Player states; LevelEndSurface sets LevelEnd when the player touches it.
 */
using UnityEngine;

public enum PlayerState
{
    Locked,
    Ground,
    TakeOff,
    Air,
    Dead,
    LevelEnd,
    Riding
}
