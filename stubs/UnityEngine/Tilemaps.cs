// Stand-in for the game engine's tilemap module (UnityEngine.Tilemaps): cells of one unit from the
// tilemap object's position, each holding a tile or nothing. Own code, written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase { }

    public class Tilemap : Component
    {
        public Dictionary<(int, int), TileBase> cells = new Dictionary<(int, int), TileBase>();

        public Vector3Int WorldToCell(Vector3 world)
        {
            Vector3 local = world - transform.position;
            return new Vector3Int((int)Math.Floor(local.x), (int)Math.Floor(local.y), 0);
        }
        public TileBase GetTile(Vector3Int cell) => cells.TryGetValue((cell.x, cell.y), out TileBase tile) ? tile : null;
        public void SetTile(Vector3Int cell, TileBase tile)
        {
            if (tile == null) cells.Remove((cell.x, cell.y));
            else cells[(cell.x, cell.y)] = tile;
        }
        public void ClearAllTiles() => cells.Clear();
    }
}
