// Stand-in for the Spine runtime's Unity components. Not the vendor's code; written from what the
// game's scripts call.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public AnimationState state { get; } = new AnimationState();
        public Skeleton skeleton { get; } = new Skeleton();
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public AnimationState AnimationState { get; } = new AnimationState();
    }

    public class SkeletonMecanim : MonoBehaviour
    {
        public Skeleton skeleton { get; } = new Skeleton();
    }
}
