// Stand-in for the Spine runtime: three game files import Spine.Unity and use nothing from it, so
// one empty type lets the namespace exist.
namespace Spine.Unity
{
    public class SkeletonAnimation
    {
    }
}
