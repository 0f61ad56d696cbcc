using static DreamUnlockables;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain class, not a MonoBehaviour. It holds at most one spawn record per DreamSubLevel.
/// </summary>
public class PlayerSpawnHandler
{
    // It doesn't us to overwite the spawn info, but it doesn't work with the current approach
    // So until then, we can stick with overwriting the spawn info when the level is completed

    public struct SpawnInfo
    {
        public Vector3 PlayerPos;
        public Quaternion PlayerRot;
        public Vector3 CameraPos;
        public Quaternion CameraRot;
        /// <summary>
        /// The lists are stored by reference, so later changes the caller makes to them show up in
        /// the stored record.
        /// </summary>
        public List<string> GameObjectsToActivate;
        public List<string> GameObjectsToDeactivate;

        public SpawnInfo(Vector3 playerPosition, Quaternion playerRotation, Vector3 cameraPosition, Quaternion cameraRotation, List<string> gameObjectsToActivate, List<string> gameObjectsToDeactivate)
        {
            PlayerPos = playerPosition;
            PlayerRot = playerRotation;
            CameraPos = cameraPosition;
            CameraRot = cameraRotation;
            GameObjectsToActivate = gameObjectsToActivate;
            GameObjectsToDeactivate = gameObjectsToDeactivate;
        }
    }

    // The dictionary that maps sub-levels to their respective spawn information
    Dictionary<DreamSubLevel, SpawnInfo> spawnInfo;

    /// <summary>
    /// Constructor
    /// </summary>
    public PlayerSpawnHandler()
    {
        spawnInfo = new Dictionary<DreamSubLevel, SpawnInfo>();
    }

    /// <summary>
    /// Adds spawn information for a specific sub-level.
    /// </summary>
    /// <param name="level">The sub-level for which spawn information is added.</param>
    public void AddSpawnInfo(DreamSubLevel level, Vector3 playerPosition, Quaternion playerRotation, Vector3 cameraPosition, Quaternion cameraRotation, List<string> gameObjectsToActivate, List<string> gameObjectsToDeactivate)
    {
        // Adding spawn info for a level that already has some replaces it, so the last call wins.
        if (!spawnInfo.ContainsKey(level))
            spawnInfo.Add(level, new SpawnInfo(playerPosition, playerRotation, cameraPosition, cameraRotation, gameObjectsToActivate, gameObjectsToDeactivate));
        else
            spawnInfo[level] = new SpawnInfo(playerPosition, playerRotation, cameraPosition, cameraRotation, gameObjectsToActivate, gameObjectsToDeactivate);
    }

    /// <summary>
    /// Resets all spawn information for all sub-levels.
    /// </summary>
    public void ResetSpawnInfo()
    {
        // After this, GetSpawnInfo returns null for every level.
        spawnInfo.Clear();
    }

    /// <summary>
    /// Resets the spawn information for a specific sub-level.
    /// </summary>
    /// <param name="level">The sub-level for which spawn information is reset.</param>
    /// <returns>True if the spawn information was successfully reset, false otherwise.</returns>
    public bool ResetSpawnInfo(DreamSubLevel level)
    {
        // Returns false and changes nothing when the level has no entry.
        if (spawnInfo.ContainsKey(level))
        {
            spawnInfo.Remove(level);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the spawn information for a specific sub-level.
    /// </summary>
    /// <param name="level">The sub-level for which spawn information is requested.</param>
    /// <returns>The spawn information for the specified sub-level.</returns>
    public SpawnInfo? GetSpawnInfo(DreamSubLevel level)
    {
        // A missing entry gives null rather than a default struct, so callers can tell "no spawn
        // set" apart from a zero position.
        if (spawnInfo.ContainsKey(level))
            return spawnInfo[level];
        return null;
    }

}
