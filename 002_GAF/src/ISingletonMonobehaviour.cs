using UnityEngine;

/// <summary>
/// Singleton mono behaviour interface.
/// </summary>
internal interface ISingletonMonoBehaviour {
	/// <summary>
	/// Gets whether this object is a singleton object.
	/// </summary>
	/// <value>Whether this object is a singleton object.</value>
	bool isSingletonObject { get; }
}
