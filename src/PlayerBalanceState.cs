/*
 * The player's balance levels, named Center, Normal and OnEdge.
 */
using UnityEngine;

public enum PlayerBalanceState
{
    Center,
    Normal,
    OnEdge
}
