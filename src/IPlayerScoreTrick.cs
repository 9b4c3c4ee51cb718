/*
 * A scored player trick, with its name, a connective word, and per-frame and level-end hooks.
 */
using UnityEngine;

public interface IPlayerScoreTrick
{
    float Score { get; }
    string Name { get; }
    string Connective { get; }

    void OnUpdate();
    void EndLevel();
}
