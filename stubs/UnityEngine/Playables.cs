// Stand-in for the engine's timeline player (UnityEngine.Playables.PlayableDirector): no timeline is evaluated;
// it keeps its play state and time as Play/Pause/Resume/Stop leave them.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; } = PlayState.Paused;
        public double time { get; set; }
        public double duration { get; set; }

        public void Play() { state = PlayState.Playing; }
        public void Pause() { state = PlayState.Paused; }
        public void Resume() { if (state == PlayState.Paused) state = PlayState.Playing; }
        public void Stop() { state = PlayState.Paused; time = 0; }
    }
}
