/*
 * A usable object that, when used, can start a looping Spine animation and sets a mesh renderer's
 * visibility from _enableRenderer.
 */
using Spine.Unity;
using UnityEngine;

namespace GameUtils
{
    public class SpineAnimationObject : UsableObject
    {
        [SerializeField]
        private SkeletonAnimation _skeletonAnimation;

        [SerializeField]
        private string _animation;

        [SerializeField]
        private bool _enableRenderer = true;

        [SerializeField]
        private bool _enableAnimation = true;

        [SerializeField]
        private MeshRenderer _rendererMesh;
        
        
        public override void Use()
        {
            if (_skeletonAnimation == null || _animation is null)
            {
                return;
            }

            if (_enableAnimation)
            {
                _skeletonAnimation.enabled = true;
                // Replaces whatever is playing on track 0 with the named animation, set to loop.
                _skeletonAnimation.state.SetAnimation(0, _animation, true);
            }

            // The renderer is set on every use, even when the animation is off, so it must be
            // assigned.
            _rendererMesh.enabled = _enableRenderer;
        }
    }
}
