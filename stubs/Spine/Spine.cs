// Stand-in for the Spine runtime: skeletons keep their skin and flip, animation states keep the
// current animation of each track. Nothing is animated or drawn. Not the vendor's code; written
// from what the game's scripts call.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>Keeps the name of the current animation of each track.</summary>
    public class AnimationState
    {
        private readonly Dictionary<int, string> _tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop) => _tracks[trackIndex] = animationName;

        public void ClearTracks() => _tracks.Clear();
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Skeleton
    {
        public bool FlipX { get; set; }

        public Skin Skin { get; private set; }

        public void SetSkin(string skinName) => Skin = new Skin(skinName);
    }
}
