using UnityEngine;

/// <summary>
/// Marks a field the normal inspector should not draw; it has no effect at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class HideInNormalInspector : PropertyAttribute {
}
