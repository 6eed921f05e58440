/*
 * Keeps per-type lists of pooled GameObjects assigned in the inspector. Callers take objects with
 * GetGOFromPool and give them back with GOReturnToPool, which reparents and resets them. Pooled
 * objects stay active for two seconds after start, then are all deactivated once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
	[SerializeField]
	List<GO_POOL> m_go_pools;

	bool m_all_go_init;

	float m_go_init_time = 2;

	private void Update()
	{
		if (!m_all_go_init)
		{
			m_go_init_time -= Time.deltaTime;
			if (m_go_init_time <= 0)
			{
				foreach (GO_POOL goPool in m_go_pools)
				{ 
					foreach (GameObject go in goPool.game_objects_list)
					{
						go.SetActive(false);
					}
				}

				m_all_go_init = true;
			}
		}
	}

	public GameObject GetGOFromPool(GO_TYPE goType)
	{
		foreach (GO_POOL goPool in m_go_pools)
		{
			if (goPool.go_type == goType)
			{
				if (goPool.game_objects_list.Count <= 0)
				{
					Debug.LogError ("GetGOFromPool Error : pool null " + goType.ToString ());
					return null;
				}


				// Takes from the end of the list so RemoveAt shifts nothing. The object keeps its
				// current active state and parent.
				int index = goPool.game_objects_list.Count - 1;
				GameObject go = goPool.game_objects_list[index];

				goPool.game_objects_list.RemoveAt(index);
				return go;
			}
		}
		Debug.LogError ("GetGOFromPool Error : type null " + goType.ToString ());
		return null;
	}

	public void GOReturnToPool(GO_TYPE goType, GameObject go, bool setActive = false)
	{
		foreach (GO_POOL goPool in m_go_pools)
		{
			if (goPool.go_type == goType)
			{
				// Resets the object to the pool's transform at the local origin, so reuse starts
				// from a known placement.
				go.transform.SetParent (transform);
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				goPool.game_objects_list.Add (go);
				go.SetActive (setActive);
				return;
			}
		}
		Debug.LogError ("GetGOFromPool Error : type null" + goType.ToString ());
	}

}
