using UnityEngine;

/// <summary>
/// Inspector marker: the field is shown but not edited.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute { }
