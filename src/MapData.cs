using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dream's store of prefabs, materials, pools and counters. Walls, weapons, engravings and map
/// pieces read it; one sits next to the GenerateMap on "MapOptions".
/// </summary>
public class MapData : MonoBehaviour
{
    #region Prefabs
    [Header("Prefabs")]
    // Dropped onto a ceiling or wall that gives way.
    public GameObject compressor;
    public GameObject treasure;
    // A weapon rack with a "WeaponSpawnLocation" child.
    public GameObject weaponSpawn;
    public GameObject wallDetailPlane;
    // Placed on walls by GenerateMap once the labyrinth is grown.
    public GameObject wallEngravement;
    public PhysicMaterial zeroFrictionMaterial;
    #endregion

    #region Walls
    [Header("Wall damage")]
    // Inactive hit flashes; a hit takes the first free one, so keep a few more than the walls
    // that can be hit at once.
    public List<GameObject> wallFilmList = new List<GameObject>();
    // Indexed by damage taken: 0 is the first crack, 3 the last.
    public Material[] wallBreakageMaterials = new Material[4];
    #endregion

    #region Particles
    [Header("Particles")]
    public ParticleSystem destroyedParticles;
    public ParticleSystem hitParticles;
    public ParticleSystem markingActivated;
    #endregion

    #region Enemies
    [Header("Enemies")]
    // Zones are a piece's distNormalized: 0 at the centre, 1 at the edge of the map.
    public List<ObjAndChance> commonEnemies = new List<ObjAndChance>();
    public List<ObjAndChance> eliteEnemies = new List<ObjAndChance>();
    // The first one is woken by the fifth engraving.
    public List<GameObject> MinibossList = new List<GameObject>();
    #endregion

    #region Engravings
    [HideInInspector]
    public int activatedEngravements;
    [HideInInspector]
    public List<GameObject> engravementList = new List<GameObject>();
    #endregion
}
