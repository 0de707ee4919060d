// Plain stand-in of Unity for running the game's scripts here: rays and boxes, moving, rendering state, particles and the terrain.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            // A zero direction divides by zero here and gives NaN components, where Unity's
            // normalising gives a zero vector.
            this.direction = direction * (1f / Vector3.Distance(direction, new Vector3()));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Transform transform => collider.transform;
    }

    // a box with a centre and size around its object
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size;

        // how far along the ray it enters the box, or infinity where it doesn't
        internal float Enter(Ray ray)
        {
            // The box is aligned with the world axes and ignores the object's rotation and parent,
            // unlike a Unity BoxCollider, which turns with its transform.
            Vector3 min = transform.position + center - size * 0.5f, max = min + size;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (ray.direction[i] == 0f)
                {
                    if (ray.origin[i] < min[i] || ray.origin[i] > max[i])
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                float near = (min[i] - ray.origin[i]) / ray.direction[i], far = (max[i] - ray.origin[i]) / ray.direction[i];
                enter = Math.Max(enter, Math.Min(near, far));
                exit = Math.Min(exit, Math.Max(near, far));
            }
            return enter >= 0f && enter <= exit ? enter : float.PositiveInfinity;
        }
    }

    public static class Physics
    {
        // the nearest collider box that the ray enters
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            (Collider collider, float distance) nearest = Object.FindObjectsOfType<Collider>().Select(c => (c, c.Enter(ray))).MinBy(h => h.Item2);
            hitInfo = new RaycastHit { collider = nearest.collider, point = ray.origin + ray.direction * nearest.distance };
            return nearest.collider != null && nearest.distance < float.PositiveInfinity;
        }
    }

    public class CharacterController : Component
    {
        // moves by the velocity times the frame time across the ground
        public void SimpleMove(Vector3 speed)
        {
            // Unlike Unity's SimpleMove, there is no gravity and no collision: the position moves
            // straight by x and z.
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
        }
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Play and Stop only set isPlaying; no particles are made.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Terrain : Component
    {
        public TerrainData terrainData;

        public static Terrain activeTerrain => Object.FindObjectsOfType<Terrain>().FirstOrDefault();
    }

    public class TerrainData
    {
        float[,,] alphamaps;

        // for the start: a terrain of this size with a square alphamap of that resolution and layers
        public TerrainData(Vector3 size, int alphamapResolution, int layers)
        {
            this.size = size;
            alphamaps = new float[alphamapResolution, alphamapResolution, layers];
        }

        public Vector3 size { get; }
        public int alphamapWidth => alphamaps.GetLength(1);
        public int alphamapHeight => alphamaps.GetLength(0);
        public int alphamapResolution => alphamapWidth;

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] map = new float[height, width, alphamaps.GetLength(2)];
            Copy(alphamaps, y, x, map, 0, 0, height, width);
            return map;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            Copy(map, 0, 0, alphamaps, y, x, map.GetLength(0), map.GetLength(1));
        }

        static void Copy(float[,,] from, int fromY, int fromX, float[,,] to, int toY, int toX, int height, int width)
        {
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    for (int layer = 0; layer < from.GetLength(2); layer++)
                    {
                        to[toY + i, toX + j, layer] = from[fromY + i, fromX + j, layer];
                    }
                }
            }
        }
    }
}
