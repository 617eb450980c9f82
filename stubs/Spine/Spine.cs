// Stand-in for the Spine runtime: only the types that src/Spine names; nothing calls into them.
namespace Spine
{
    public class AnimationState { }
    public class Skeleton { }
    public class AtlasPage { }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object { }
    public class MeshGenerator { }
}
