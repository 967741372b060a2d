// Stand-in for Unity's Canvas (UnityEngine): holds its sorting order, camera and plane distance.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        [SerializeField] private int _sortingOrder;
        [SerializeField] private float _planeDistance = 100f;
        private Camera _worldCamera;

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        public float planeDistance
        {
            get { return _planeDistance; }
            set { _planeDistance = value; }
        }

        public Camera worldCamera
        {
            get { return _worldCamera; }
            set { _worldCamera = value; }
        }
    }
}
