using UnityEngine;

/// <summary>
/// Constants file.
/// </summary>
public class AMMSettings {

	/// <summary>
	/// Version 1.6
	/// </summary>
    public const string VERSION_NUMBER = "1.6";
}
