using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger zone around the player that tells whether an enemy or obstacle lies on either side, so
/// a side step can strike it.
/// </summary>
public class TargetDetector : SingletonBehaviour<TargetDetector>
{
	private readonly List<Collider> _targets = new List<Collider>();

	public bool IsLeftTarget
	{
		get { return HasTarget(-1f); }
	}

	public bool IsRightTarget
	{
		get { return HasTarget(1f); }
	}

	private bool HasTarget(float side)
	{
		_targets.RemoveAll(t => t == null || !t.enabled || !t.gameObject.activeInHierarchy);
		foreach (Collider target in _targets)
		{
			if (Vector3.Dot(target.transform.position - transform.position, transform.right) * side > 0f)
				return true;
		}
		return false;
	}

	private void OnTriggerEnter(Collider other)
	{
		if ((other.tag == "Enemy" || other.tag == "obstacle") && !_targets.Contains(other))
			_targets.Add(other);
	}

	private void OnTriggerExit(Collider other)
	{
		_targets.Remove(other);
	}

	public void OnDetecorEnd()
	{
		_targets.Clear();
	}
}
