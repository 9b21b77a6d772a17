/*
 * Pairs a job type with a scene transform; GameMission keeps a list of these pairs and looks up
 * the first entry for a given job type.
 */
using System;

using UnityEngine;

namespace Game
{
    [Serializable]
    internal class SpecialistPosition
    {
        [SerializeField]
        private JobType _jobType;
        [SerializeField]
        private Transform _position;

        public JobType JobType
        {
            get => _jobType;
        }

        public Transform Position
        {
            get => _position;
        }
    }
}
