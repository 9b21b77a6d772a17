/*
 * A usable object that switches its NavMeshObstacle on or off at each use, changing whether the
 * object blocks navigation.
 */
using UnityEngine;
using UnityEngine.AI;

namespace GameUtils
{
    public class ObstacleObject : UsableObject
    {
        private NavMeshObstacle _meshObstacle;

        private void Start()
        {
            _meshObstacle = GetComponent<NavMeshObstacle>();
        }

        public override void Use()
        {
            if(_meshObstacle == null)
                return;

            _meshObstacle.enabled = !_meshObstacle.enabled;
        }
    }
}
