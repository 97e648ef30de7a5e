// Stand-in for the game engine's 2D physics: box and tilemap colliders, point queries (a raycast with
// a zero direction), OverlapBoxAll and trigger messages. Own code, written from the game's calls.
// Objects on layer 2 ("Ignore Raycast") are left out of queries; objects over the ground are hit
// before tilemaps, the newest first.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
        internal virtual bool Overlaps(Vector2 min, Vector2 max) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        internal Vector2 Min => (Vector2)transform.position + offset - size * 0.5f;
        internal Vector2 Max => (Vector2)transform.position + offset + size * 0.5f;
        internal override bool Overlaps(Vector2 min, Vector2 max) =>
            min.x <= Max.x && max.x >= Min.x && min.y <= Max.y && max.y >= Min.y;
    }

    public class TilemapCollider2D : Collider2D
    {
        internal override bool Overlaps(Vector2 min, Vector2 max)
        {
            Tilemap map = GetComponent<Tilemap>();
            Vector3Int from = map.WorldToCell(min), to = map.WorldToCell(max);
            for (int x = from.x; x <= to.x; x++)
                for (int y = from.y; y <= to.y; y++)
                    if (map.GetTile(new Vector3Int(x, y, 0)) != null) return true;
            return false;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const int IgnoreRaycastLayer = 2;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Queryable() =>
            Engine.All<Collider2D>().Where(c => c.Live && c.gameObject.layer != IgnoreRaycastLayer)
                .Reverse().OrderBy(c => c is TilemapCollider2D);

        /// <summary>Only the point query (a zero direction) is used: the first collider under the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D hit = Queryable().FirstOrDefault(c => c.Overlaps(origin, origin));
            return new RaycastHit2D { collider = hit, point = origin };
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle)
        {
            Vector2 min = point - size * 0.5f, max = point + size * 0.5f;
            return Queryable().Where(c => c.Overlaps(min, max)).ToArray();
        }

        /// <summary>Trigger messages between overlapping boxes where one of the two is a trigger.</summary>
        internal static void Step()
        {
            BoxCollider2D[] boxes = Engine.All<BoxCollider2D>().Where(c => c.Live).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                    if (boxes[i].isTrigger != boxes[j].isTrigger && boxes[i].Overlaps(boxes[j].Min, boxes[j].Max))
                        now.Add((boxes[i], boxes[j]));
            foreach ((Collider2D a, Collider2D b) in now) Tell(a, b, touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach ((Collider2D a, Collider2D b) in touching) if (!now.Contains((a, b))) Tell(a, b, "OnTriggerExit2D");
            touching = now;
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
                if (!self.destroyed && self.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.enabled) Engine.Send(mb, message, other);
        }
    }
}
