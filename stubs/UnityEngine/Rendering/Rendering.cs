// Stand-in for Unity's 2D rendering types (Sprite, Renderer, SpriteRenderer, MaterialPropertyBlock, ParticleSystem): data holders, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine {
    // Placeholder art: a 1x1 unit sprite centred on its pivot.
    public class Sprite : Object {
        Sprite() { }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(1, 1, 0));
    }

    public class MaterialPropertyBlock {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void Clear() { floats.Clear(); colors.Clear(); }
        internal void CopyFrom(MaterialPropertyBlock o) {
            Clear();
            foreach (var kv in o.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in o.colors) colors[kv.Key] = kv.Value;
        }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(block);
        public void SetPropertyBlock(MaterialPropertyBlock props) {
            if (props == null) block.Clear(); else block.CopyFrom(props);
        }
        // World bounds; a plain renderer has no extent.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    // Bounds follow the sprite's, moved and scaled by the transform (rotation ignored).
    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds {
            get {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale, c = sprite.bounds.center, z = sprite.bounds.size;
                return new Bounds(transform.position + Vector3.Scale(c, s), new Vector3(Mathf.Abs(z.x * s.x), Mathf.Abs(z.y * s.y), Mathf.Abs(z.z * s.z)));
            }
        }
    }

    public class ParticleSystem : Component {
        [System.NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
