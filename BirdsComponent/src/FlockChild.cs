using UnityEngine;

namespace BirdsComponent {
    /// <summary>
    /// One bird of a flock: it flies at _speed towards a way point inside its controller's
    /// position sphere and picks a new one on arrival.
    /// </summary>
    public class FlockChild : MonoBehaviour {

        public FlockController _spawner;
        public float _speed = 10;
        public GameObject _model;
        public Transform _modelT;
        public Transform _thisT;
        public Vector3 _wayPoint;

        private void Start() {
            _thisT = transform;
            NewWayPoint();
        }

        private void Update() {
            if (_spawner == null) {
                return;
            }
            Vector3 toward = _wayPoint - _thisT.localPosition;
            float step = _speed * Time.deltaTime;
            if (toward.magnitude <= step) {
                _thisT.localPosition = _wayPoint;
                NewWayPoint();
            } else {
                _thisT.localPosition += toward.normalized * step;
            }
        }

        private void NewWayPoint() {
            if (_spawner != null) {
                _wayPoint = _spawner.RandomPoint(_spawner._positionSphere, _spawner._positionSphereHeight, _spawner._positionSphereDepth);
            }
        }
    }
}
