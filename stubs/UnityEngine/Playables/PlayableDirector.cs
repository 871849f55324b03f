// Stand-in for UnityEngine.Playables (the timeline player component; nothing plays).
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}
