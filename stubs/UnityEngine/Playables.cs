// Stand-in for the engine's timeline player (UnityEngine.Playables.PlayableDirector): no timeline is evaluated;
// it keeps its play state as Play/Resume leave it.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; } = PlayState.Paused;

        public void Play() { state = PlayState.Playing; }
        public void Resume() { if (state == PlayState.Paused) state = PlayState.Playing; }
    }
}
