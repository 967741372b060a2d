// Stand-in for UnityEngine's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer): nothing is drawn;
// they hold their material, sprite and colour.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_material;
        private bool _ownMaterial;

        public bool enabled { get; set; } = true;

        // As in Unity, reading gives this renderer its own copy of the material it was given.
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    Material shared = m_material;
                    m_material = shared == null ? new Material((Shader)null) : new Material(shared);
                    m_material.name = (shared == null ? "Default-Material" : shared.name) + " (Instance)";
                    _ownMaterial = true;
                }
                return m_material;
            }
            set
            {
                m_material = value;
                _ownMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_sprite;
        [SerializeField] private Color m_color = Color.white;
        [SerializeField] private Vector2 m_size = Vector2.one;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public Vector2 size
        {
            get { return m_size; }
            set { m_size = value; }
        }
    }
}
