// Stand-in for the Spine runtime's skeleton renderer: there is no art here, so it only holds the animation
// that the scripts ask for.
namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.Component
    {
        public string AnimationName = "";
        public bool loop;
    }
}
