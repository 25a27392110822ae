using UnityEngine;

/// <summary>
/// Maps the player's keys to game actions.
/// </summary>
public static class GameInput
{
    /// <summary>True on the frame the start-wave key (space) goes down.</summary>
    public static bool StartWavePressed()
    {
        return Input.GetKeyDown("space");
    }
}
