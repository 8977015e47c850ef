/*
 * Keeps PoolManager.runningPools in step with which pooled objects are active: enabling adds the
 * object, and disabling removes it and puts it back under the manager.
 */
using System.Collections.Generic;

using ZALVALIX;

using UnityEngine;

public class PoolEvent : MonoBehaviour
{
    private void OnEnable()
    {
        PoolManager.instance.runningPools.Add(this);
    }

    private void OnDisable()
    {
        // Returns early when the manager is gone or inactive, so nothing touches it then.
        if (PoolManager.instance == null || !PoolManager.instance.gameObject.activeInHierarchy)
        {
            return;
        }
        if (PoolManager.instance.runningPools.Contains(this))
        {
            PoolManager.instance.runningPools.Remove(this);
            // Reparenting goes through Delegate.Schedule with zero delay instead of running
            // inline, because Unity refuses hierarchy changes while an object is being
            // deactivated.
            Delegate.Schedule(PoolManager.instance, 0f, () => {
                transform.SetParent(PoolManager.instance.transform, false);
            });
        }
    }
}
