// Stand-in for the Spine runtime: skeletons keep their skin and flip, animation states keep the
// current animation of each track. Nothing is animated or drawn. Not the vendor's code; written
// from what the game's scripts call.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public TrackEntry(string animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public string Animation { get; }
        public bool Loop { get; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            _tracks[trackIndex] = new TrackEntry(animationName, loop);

        public TrackEntry GetCurrent(int trackIndex) => _tracks.TryGetValue(trackIndex, out var entry) ? entry : null;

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
