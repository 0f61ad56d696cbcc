/*
 * Keeps the player near the world origin on a looping map. Every frame it checks whether another
 * map piece is horizontally closer to the player than the current piece. If one is, it recentres
 * the world on that piece: the two pieces swap positions, and the player and camera move with the
 * new piece because they are parented to it. Snow particles and footstep prints are then shifted
 * by the player's offset so they keep their place relative to the player. CurrentMap must be
 * assigned before Start and Update run.
 */
using System.Collections.Generic;
using UnityEngine;
using FootStep.Sprite;

public class MapLoop : MonoBehaviour
{
    public Transform Map;

    public Transform Player;
    public Transform PlayerCamera;
    public List<ParticleSystem> SnowParticleSystems;
    public FootStepPrint FootStepPrinter;
    public Transform Mafurako;

    public List<MapLoopPart> MapInstances = new List<MapLoopPart>();
    public Transform MapObjectParent;
    public GameObject MapPrefab;

    public MapLoopPart CurrentMap;
    public float CurrentMapDistance;

    private ParticleSystem.Particle[] SnowParticles;

    private Vector3 North = new Vector3(0, 0, 300);
    private Vector3 South = new Vector3(0, 0, -300);
    private Vector3 East = new Vector3(300, 0, 0);
    private Vector3 West = new Vector3(-300, 0, 0);
    private Vector3 Center = new Vector3(0, 0, 0);

    void Start()
    {
        // Parenting them to the current piece makes them move along when SetCurrentMap moves that
        // piece to the origin.
        Player.SetParent(CurrentMap.transform);
        PlayerCamera.SetParent(CurrentMap.transform);
        Mafurako.SetParent(CurrentMap.transform);
    }

    public void InvertX()
    {
        Player.position = new Vector3(Player.position.x * -1, Player.position.y, Player.position.z);
        PlayerCamera.position = new Vector3(PlayerCamera.position.x * -1, PlayerCamera.position.y, PlayerCamera.position.z);
    }

    public void InvertZ()
    {
        Player.position = new Vector3(Player.position.x, Player.position.y, Player.position.z * -1);
        PlayerCamera.position = new Vector3(PlayerCamera.position.x, PlayerCamera.position.y, PlayerCamera.position.z * -1);
    }

    public void SetCurrentMap(MapLoopPart currentMap)
    {
        if (CurrentMap == currentMap)
        {
            return;
        }

        Vector3 PlayerOldPosition = Player.position;

        //unparent
        Mafurako.SetParent(null);
        Player.SetParent(currentMap.transform);
        PlayerCamera.SetParent(currentMap.transform);

        //move world center
        CurrentMap.transform.position = currentMap.transform.position;

        //move current map
        MapLoopPart oldMap = CurrentMap;
        // With the previous step this swaps the two pieces. For example, if the new piece was at
        // (300,0,0), the old one moves there and the new one to the origin, so a player at world x
        // = 160 (local x = -140) ends at x = -140, a shift of -300.
        CurrentMap = currentMap;
        currentMap.transform.position = Center;

        //parent map stuff
        Mafurako.SetParent(currentMap.transform);

        //shift snow particles position
        for (int i = 0; i < SnowParticleSystems.Count; i++)
        {
            // The buffer is sized to the system's maximum so GetParticles can copy every live
            // particle; only the first numParticlesAlive entries are shifted.
            SnowParticles = new ParticleSystem.Particle[SnowParticleSystems[i].main.maxParticles];

            int numParticlesAlive = SnowParticleSystems[i].GetParticles(SnowParticles);
            for (int j = 0; j < numParticlesAlive; j++)
            {
                ParticleSystem.Particle particle = SnowParticles[j];
                particle.position += Player.transform.position - PlayerOldPosition;
                SnowParticles[j] = particle;
            }
            SnowParticleSystems[i].SetParticles(SnowParticles, SnowParticleSystems[i].main.maxParticles);
        }

        //shift footsteps position
        List<FootStep.Sprite.FootStep> footsteps = FootStepPrinter.FootSteps;
        for (int i = 0; i < footsteps.Count; i++)
        {
            footsteps[i].FootStepRenderer.transform.position += Player.transform.position - PlayerOldPosition;
        }
    }

    private GameObject CreateMap()
    {
        GameObject map = Instantiate(MapPrefab, MapObjectParent);
        map.transform.position = new Vector3(0, 0, 0);
        map.GetComponent<MapLoopPart>().MapLoop = this;
        return map;
    }

    void Update()
    {
        // current map
        Vector3 lastPosition = new Vector3(Player.position.x, CurrentMap.transform.position.y, Player.position.z);
        float testDistance = Vector3.Distance(CurrentMap.transform.position, lastPosition);
        CurrentMapDistance = testDistance;

        // Switches to the first other piece that is closer than the current one. For example, a
        // player at x = 160 is 160 from a piece at the origin and 140 from one at x = 300, so the
        // latter becomes current.
        for (int i = 0; i < MapInstances.Count; i++)
        {
            if (MapInstances[i] == CurrentMap)
            {
                continue;
            }
            float mapPlayerDistance = Vector3.Distance(MapInstances[i].transform.position, lastPosition);
            if (mapPlayerDistance < testDistance)
            {
                SetCurrentMap(MapInstances[i]);
                break;
            }
        }
    }
}
