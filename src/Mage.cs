using UnityEngine;

/// <summary>
/// Gives its tower's specials fire damage.
/// </summary>
public class Mage : Upgrade {
}
