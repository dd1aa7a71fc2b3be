// Stand-in for Unity's engine (UnityEngine.dll): an animator that keeps what it is told (no animation is evaluated).
namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        public Avatar avatar { get; set; }

        public void Play(string stateName)
        {
        }

        public void SetTrigger(string name)
        {
        }
    }
}
