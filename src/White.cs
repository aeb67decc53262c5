using UnityEngine;

/// <summary>
/// White screen that MainMgr finds; nothing calls a member of it.
/// </summary>
public class White : MonoBehaviour {
}
