using UnityEngine;

namespace JALNEDOR.Ad {
/// <summary>
/// Host object for AdManager's coroutines, so a fetch ends even when its caller is destroyed.
/// </summary>
public class AdThread : MonoBehaviour {
}
}
