// Stand-in for Unity's renderers, materials, sprites, Animator, ParticleSystem and ScriptableObject.
// Nothing is drawn: they keep the state the scripts set and read. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        /// <summary>A blank placeholder material, made by the host.</summary>
        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public sealed class Sprite : Object
    {
        private readonly Rect _rect;

        /// <summary>A blank placeholder sprite of that size in pixels, made by the host.</summary>
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            _rect = new Rect(0, 0, width, height);
        }

        public Rect rect => _rect;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        private bool _instanced;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public Material sharedMaterial
        {
            get => m_Material;
            set => m_Material = value;
        }

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    _instanced = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                _instanced = true;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Keeps the parameters it is given.</summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) => _parameters[name] = true;
        public void SetInteger(string name, int value) => _parameters[name] = value;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void SetBool(string name, bool value) => _parameters[name] = value;
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true) => isPlaying = true;

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => isPlaying = false;
    }

    public class ScriptableObject : Object
    {
        /// <summary>A new asset whose serialized fields have the loader's defaults.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.ApplyDefaults(so);
            so.name = "";
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
