using UnityEngine;

/// <summary>
/// Each engineer multiplies its tower's special cooldown by cooldownReductionFactor.
/// </summary>
public class Engineer : Upgrade {
	public float cooldownReductionFactor;
}
