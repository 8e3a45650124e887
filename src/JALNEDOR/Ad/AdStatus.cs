/*
 * Lifecycle states of an ad: none, loading, failed, loaded, showing.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
    public enum AdStatus
    {
        None,
        Loading,
        FailedToLoad,
        Loaded,
        Show
    }
}
