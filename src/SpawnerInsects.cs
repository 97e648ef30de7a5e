/*
 * Scatters insect pits across the camera bounds at Start. Each accepted random position removes
 * the base tile, places the insect tile on the pit map and, about one time in five, adds a special
 * tile. Placement retries under a minimum spacing. The number placed goes into
 * CurrentInsectsCount, which Insect decreases as insects are collected. The static GrassReload
 * later restores grass after a delay and shows a pooled dirt object for 0.35 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Pairs a tilemap with a world position for GrassReload.
/// </summary>
public struct ReloadGrass
{
    public Tilemap map;
    public Vector2 pos;
    public ReloadGrass(Tilemap MAP, Vector2 POS)
    {
        map = MAP;
        pos = POS;
    }
}
public class SpawnerInsects : MonoBehaviour
{
    [SerializeField] private List<Vector2> TilePoses = new List<Vector2>();
    [Space]
    [SerializeField] private float InsectPitCount;
    [SerializeField] private float InsectsCount;
    private CameraMovevement CamMovement;
    [Space]
    [SerializeField] private float InsectChance;
    [SerializeField] private Tilemap PitMap;
    [SerializeField] private Tilemap map;
    [SerializeField] private Tilemap SpecialMap;
    [SerializeField] private TileBase TileWithInsect;
    [SerializeField] private TileBase SpecialTile;
    [SerializeField] private float DistanceBetweenPits;
    [SerializeField] private GameObject prefab;
    static public List<ParticleSystem> PitPoses = new List<ParticleSystem>();
    static private float GrassReloadTime;
    [SerializeField] private float _GrassReloadTime;
    [SerializeField] private List<TileBase> pitTiles = new List<TileBase>();
    private static TileBase Grass;
    [SerializeField] private TileBase _Grass;
    [SerializeField] private GameObject ReloadDirt;
    [SerializeField] private Transform BoxForPooling;
    /// <summary>
    /// Static so the static GrassReload can reach it; Start sets it to null, so each load builds a
    /// fresh pool.
    /// </summary>
    static private CustomPool _Pool;
    public static float CurrentInsectsCount;
    void Start()
    {
        CurrentInsectsCount = 0;
        _Pool = null;
        GrassReloadTime = _GrassReloadTime;
        Grass = _Grass;
        CamMovement = Camera.main.GetComponent<CameraMovevement>();
        SpawnPitInsects();
    }
    public void SpawnPitInsects()
    {
        if (_Pool == default(CustomPool))
        {
            // Built once, with three inactive copies of the dirt prefab under BoxForPooling.
            _Pool = new CustomPool(ReloadDirt, 3, BoxForPooling);
        }
        // ToSpawn grows on each rejected position, so the loop retries until InsectsCount pits are
        // placed, up to a hundred tries a pit; a field too crowded for the spacing gets as many as fit.
        float ToSpawn = InsectsCount;
        // Clearing the list drops spacing checks against earlier pits on a repeated call, though
        // the pit-map tile test inside the loop still sees their tiles.
        ResetTilePoses();
        for (int i = 0; i < ToSpawn; i++)
        {
            int random = Random.Range(0, 100);
            // The float casts select the float overload, so positions are continuous rather than
            // whole numbers.
            float xPos = Random.Range((float)CamMovement.XMinBorder, (float)CamMovement.XMaxBorder);
            float yPos = Random.Range((float)CamMovement.YMinBorder, (float)CamMovement.YMaxBorder);
            Vector2 newPos = new Vector2(xPos, yPos);
            bool IsAbleToSpawn = true;
            // With TilePoses empty this loop never runs, so the first position is always accepted
            // without the tile check.
            for (int j = 0; j < TilePoses.Count; j++)
            {
                // Any stored pit too close, or a pit already in this cell, rejects the position.
                if (Vector2.Distance(newPos, TilePoses[j]) < DistanceBetweenPits || pitTiles.Contains(PitMap.GetTile(PitMap.WorldToCell(newPos))))
                {
                    IsAbleToSpawn = false;
                    break;
                }
            }
            if (IsAbleToSpawn)
            {
                map.SetTile(map.WorldToCell(newPos), null);
                // The integer Range returns 0–4, so one value in five adds the special tile.
                if (Random.Range(0, 5) == 0)
                {
                    SpecialMap.SetTile(SpecialMap.WorldToCell(newPos), SpecialTile);
                }
                PitMap.SetTile(PitMap.WorldToCell(newPos), TileWithInsect);
                TilePoses.Add(newPos);
            }
            else
            {
                Debug.Log("aGAIN");
                // Example: with InsectsCount 10, ToSpawn stops growing at 1000, capping the loop
                // at 1000 attempts in total.
                if (ToSpawn < InsectsCount * 100) ToSpawn += 1;
            }
        }
        // The pits placed, which a field too crowded may leave short of InsectsCount.
        CurrentInsectsCount = TilePoses.Count;
    }
    static public IEnumerator GrassReload(ReloadGrass current)
    {
        // Waits the shared GrassReloadTime that Start copies from the inspector.
        yield return new WaitForSeconds(GrassReloadTime);
        // Get activates the object at _poolPos first, and the next line moves it to the grass
        // position.
        GameObject particle = _Pool.Get();
        particle.transform.position = current.pos;
        current.map.SetTile(current.map.WorldToCell(current.pos), Grass);
        yield return new WaitForSeconds(0.35f);
        // Release only deactivates the object, so it stays in the pool's list.
        _Pool.Release(particle);
    }
    private void ResetTilePoses()
    {
        TilePoses.Clear();
    }
    /// <summary>
    /// Returns the inspector target, not the number placed; CurrentInsectsCount holds the number
    /// placed.
    /// </summary>
    public float GetInsectsCount()
    {
        return InsectsCount;
    }
}
