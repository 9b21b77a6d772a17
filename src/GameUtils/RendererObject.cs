/*
 * A usable object that toggles its assigned renderer at each use, so a hidden object appears and a
 * visible one disappears.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace GameUtils
{
    public class RendererObject : UsableObject
    {
        [FormerlySerializedAs("renderer")] [SerializeField] 
        private Renderer _renderer;

        public override void Use()
        {
            if(_renderer == null)
                return;

            _renderer.enabled = !_renderer.enabled;
        }
    }
}
