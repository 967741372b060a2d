// Stand-in for Unity's CanvasGroup (UnityEngine): holds its alpha.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }
    }
}
