using System.Collections.Generic;
using UnityEngine;

namespace BirdsComponent {
    /// <summary>
    /// Spawns a flock of _childAmount birds from _childPrefab under this object, inside the spawn
    /// sphere; the birds roam inside the position sphere around it.
    /// </summary>
    public class FlockController : MonoBehaviour {

        public FlockChild _childPrefab;
        public int _childAmount = 250;

        public float _spawnSphere = 3;
        public float _spawnSphereHeight = 3;
        public float _spawnSphereDepth = 3;

        public float _positionSphere = 25;
        public float _positionSphereHeight = 25;
        public float _positionSphereDepth = 25;

        public string _flapAnimation = "flap";
        public string _idleAnimation = "idle";
        public string _soarAnimation = "soar";

        public List<FlockChild> _roamers = new List<FlockChild>();

        /// <summary>
        /// Adds birds until the flock holds _childAmount; calling it again adds none.
        /// </summary>
        public void Start() {
            if (_childPrefab == null) {
                return;
            }
            for (int i = _roamers.Count; i < _childAmount; i++) {
                FlockChild child = Instantiate(_childPrefab, transform, false);
                child.transform.localPosition = RandomPoint(_spawnSphere, _spawnSphereHeight, _spawnSphereDepth);
                child._spawner = this;
                _roamers.Add(child);
            }
        }

        public Vector3 RandomPoint(float width, float height, float depth) {
            return new Vector3(Random.Range(-width, width), Random.Range(-height, height), Random.Range(-depth, depth));
        }

        public void destroyBirds() {
            foreach (FlockChild child in _roamers) {
                if (child != null) {
                    Destroy(child.gameObject);
                }
            }
            _roamers.Clear();
        }
    }
}
