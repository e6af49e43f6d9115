/*
 * Caches the QuickPool.PoolsManager on the same GameObject at Start; the property returns null
 * before that.
 */
using UnityEngine;

public class PoolManagerReferenceHelper : MonoBehaviour {

	QuickPool.PoolsManager m_poolInstance;

	public QuickPool.PoolsManager poolInstance
	{
		get
		{
			return m_poolInstance;
		}
	}

	public void Start()
	{
		m_poolInstance = GetComponent<QuickPool.PoolsManager>();
	}


}
