// Stand-in for Unity's components (UnityEngine): the orthographic camera's conversions, box physics,
// and data-only renderers, UI and audio (no renderer, no sound device).
using System;
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        float? _aspect;
        public float orthographicSize = 5;
        public float aspect { get => _aspect ?? (float)Screen.width / Screen.height; set => _aspect = value; }
        /// <summary>
        /// Takes the first Camera found rather than the one tagged MainCamera, as Unity does.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>
        /// Treats the camera as orthographic and unrotated and uses the z difference as depth;
        /// Unity's conversions follow the camera's rotation and projection.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p) {
            var c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) {
            var c = transform.position;
            return new Vector3(c.x + (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (s.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        internal GameObject Pick(Vector3 screen) =>
            Physics.Raycast(new Ray(ScreenToWorldPoint(screen), Vector3.forward), out var hit) ? hit.collider.gameObject : null;
    }

    public class Collider : Component {
        public bool enabled = true;
    }

    public class BoxCollider : Collider {
        public Vector3 center, size = Vector3.one;
        internal Vector3 min => transform.position + center - Half;
        internal Vector3 max => transform.position + center + Half;
        Vector3 Half => new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, size.z * transform.localScale.z) * 0.5f;
    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public static class Physics {
        /// <summary>
        /// Only enabled BoxColliders take part, as axis-aligned boxes from position, center and
        /// scale; Unity also uses rotation and other collider shapes.
        /// </summary>
        static BoxCollider[] Boxes() => Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Boxes().Where(b => {
            var lo = b.min; var hi = b.max;
            var closest = new Vector3(Math.Clamp(position.x, lo.x, hi.x), Math.Clamp(position.y, lo.y, hi.y), Math.Clamp(position.z, lo.z, hi.z));
            return (closest - position).magnitude <= radius;
        }).ToArray<Collider>();

        public static bool Raycast(Ray ray, out RaycastHit hit) {
            hit = default;
            float best = float.MaxValue;
            foreach (var b in Boxes()) {
                float near = float.MinValue, far = float.MaxValue;
                var lo = b.min; var hi = b.max;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++) {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float l = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z, h = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
                    if (Math.Abs(d) < 1e-8f) { miss = o < l || o > h; continue; }
                    float t1 = (l - o) / d, t2 = (h - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || near < 0 || near >= best) continue;
                best = near;
                hit = new RaycastHit { collider = b, distance = near, point = ray.origin + ray.direction * near };
            }
            return hit.collider != null;
        }
    }

    public class Rigidbody : Component {
        public Vector3 position => transform.position;
        /// <summary>
        /// Moves at once; Unity applies MovePosition at the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
    }

    public class Material : Object {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component {
        public Material material;
    }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
    }

    public class Texture2D : Object {
        readonly Color[] pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        /// <summary>
        /// Coordinates outside the texture throw here; Unity clamps or wraps them by the texture's
        /// wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
    }

    public class Sprite : Object {
        public Texture2D texture;
    }

    public class ParticleSystem : Component {
        /// <summary>
        /// An empty body: no particles are emitted, unlike Unity.
        /// </summary>
        public void Play() { }
    }

    public class CanvasGroup : Component {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class AudioClip : Object {
        public float length;
    }

    public class AudioSource : Behaviour {
        float until;
        public AudioClip clip;
        public bool loop, mute;
        public bool isPlaying => loop && until > 0 || Time.realtimeSinceStartup < until;
        public void Play() => until = clip == null ? 0 : Time.realtimeSinceStartup + clip.length;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) {
            if (clip != null) until = Math.Max(until, Time.realtimeSinceStartup + clip.length);
        }
    }
}

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}
