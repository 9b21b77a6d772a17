/*
 * A place where work happens. AnySpecialist marks it as free, so Use with any other job type
 * occupies it, and Clear frees it.
 */
using Game;
using UnityEngine;

namespace Utils
{
	[System.Serializable]
	public class WorkPoint
	{
		[SerializeField] private Transform _transform;

		private JobType _jobType = JobType.AnySpecialist;

		public Transform GetTransform() => _transform;
		public void Clear() => _jobType = JobType.AnySpecialist;
		public bool IsUsed() => _jobType != JobType.AnySpecialist;
		public JobType GetUsedBySpecialistJobType() => _jobType;
		public void Use(JobType jobType) => _jobType = jobType;
	}
}
