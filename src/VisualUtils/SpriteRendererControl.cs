/*
 * Controls every sprite, mesh renderer, Spine skeleton animation and collider under an object,
 * collected once in Awake, inactive ones included. Fade tweens alpha, pausing skeleton animations
 * and optionally swapping mesh materials while hidden. SetVisible switches renderers and colliders
 * off and on and remembers which were on. With the hide flag set, Start makes everything
 * transparent at once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace VisualUtils
{
	public class SpriteRendererControl : MonoBehaviour
	{
		[SerializeField] private bool _hideOnStart;

		[SerializeField] private bool _changeMaterial;
		[SerializeField] private Material _normalMaterial;
		[SerializeField] private Material _fadeMaterial;

		/// <summary>
		/// Each index list holds positions in its matching component list; those lists are filled
		/// only once in Awake, so the positions stay valid.
		/// </summary>
		private List<Collider> _colliders = new List<Collider>();
		private List<int> _colliderIndexes = new List<int>();
		private List<SpriteRenderer> _spriteRenderers = new List<SpriteRenderer>();
		private List<int> _spriteRendererIndexes = new List<int>();
		private List<MeshRenderer> _meshRenderers = new List<MeshRenderer>();
		private List<int> _meshRendererIndexes = new List<int>();
		private List<SkeletonAnimation> _skeletonAnimations = new List<SkeletonAnimation>();

		private void Awake()
		{
			_spriteRenderers.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
			_meshRenderers.AddRange(GetComponentsInChildren<MeshRenderer>(true));
			_skeletonAnimations.AddRange(GetComponentsInChildren<SkeletonAnimation>(true));
			_colliders.AddRange(GetComponentsInChildren<Collider>(true));
		}

		private void Start()
		{
			if (_hideOnStart)
				Fade(0, 0);
		}

		public void Fade(float target, float time)
		{
			// The coroutine and animation steps need an active component; the alpha tweens below
			// run either way.
			if (isActiveAndEnabled)
			{
				// Only an exact zero counts as hiding. Any other target, even 0.5, restores the
				// skeleton animations, and the normal material if swapping is on, after the fade
				// time.
				if (target == 0)
				{
					// A fade-in still waiting to restart the animations is stopped.
					StopAllCoroutines();
					_skeletonAnimations.ForEach(s => s.enabled = false);
					if (_changeMaterial)
						_meshRenderers.ForEach(r => r.material = _fadeMaterial);
				}
				else
					StartCoroutine(EnableSkeletonAnimations(time));
			}

			_spriteRenderers.ForEach(r =>
			{
				if (!(r is null))
					r.DOFade(target, time);
			});

			_meshRenderers.ForEach(r =>
			{
				var material = r.material;
				if (material is null)
					return;

				material.DOFade(target, time);
			});
		}

		private IEnumerator EnableSkeletonAnimations(float time)
		{
			yield return new WaitForSeconds(time);
			_skeletonAnimations.ForEach(s => s.enabled = true);
			if (_changeMaterial)
				_meshRenderers.ForEach(r => r.material = _normalMaterial);
		}

		/// <summary>
		/// False hides every renderer and collider and records which ones were enabled. True
		/// re-enables only the recorded ones.
		/// </summary>
		public void SetVisible(bool visible)
		{
			SetEnable(_spriteRenderers, _spriteRendererIndexes, visible);
			SetEnable(_meshRenderers, _meshRendererIndexes, visible);
			SetColliderEnable(_colliders, _colliderIndexes, visible);
		}

		private void SetEnable<T>(List<T> rendererlist, List<int> indexes, bool enable) where T : Renderer
		{
			if (!enable)
			{
				// Each hide replaces the record. Hiding twice leaves nothing recorded, so a later
				// show enables nothing, and showing without a prior hide enables nothing either.
				indexes.Clear();
				for (int i = 0; i < rendererlist.Count; i++)
				{
					if (rendererlist[i].enabled)
						indexes.Add(i);

					rendererlist[i].enabled = false;
				}
			}
			else
			{
				for (int i = 0; i < indexes.Count; i++)
				{
					rendererlist[indexes[i]].enabled = true;
				}
			}
		}

		private void SetColliderEnable<T>(List<T> colliders, List<int> indexes, bool enable) where T : Collider
		{
			if (!enable)
			{
				indexes.Clear();
				for (int i = 0; i < colliders.Count; i++)
				{
					if (colliders[i].enabled)
						indexes.Add(i);

					colliders[i].enabled = false;
				}
			}
			else
			{
				for (int i = 0; i < indexes.Count; i++)
				{
					colliders[indexes[i]].enabled = true;
				}
			}
		}
	}

}
