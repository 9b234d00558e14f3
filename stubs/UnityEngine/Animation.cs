// Stands in for the Unity engine's Animation: it holds no clips, so Rewind has nothing to rewind and
// Play returns false, as the engine does for an Animation without a clip.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public void Rewind() { }
        public bool Play() => false;
    }
}
