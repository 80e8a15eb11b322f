using System;

/// <summary>
/// Stored by integer value. Reordering the members changes the meaning of saved data.
/// </summary>
public enum AudioSubItemType
{
	Clip,
	Item
}

/// <summary>
/// Audio pick sub item mode.
/// </summary>
public enum AudioPickSubItemMode
{
	/// <summary>
	/// Subitem never plays.
	/// </summary>
	Disabled,

	/// <summary>
	/// Subitem plays randomly.
	/// </summary>
	Random,

	/// <summary>
	/// Subitem plays randomly, but never the same twice in a row.
	/// </summary>
	RandomNotSameTwice,

	/// <summary>
	/// Plays subitems sequentially.
	/// </summary>
	Sequence,

	/// <summary>
	/// Starts playing subitems sequentially but jumps to a random subitem first.
	/// </summary>
	SequenceWithRandomStart,

	/// <summary>
	/// Plays all subitems simultaneously.
	/// </summary>
	AllSimultaneously,
	
	/// <summary>
	/// Plays two subitems simultaneously.
	/// </summary>
	TwoSimultaneously,
	
	/// <summary>
	/// Sequentially plays subitems, but starts always from the first one.
	/// </summary>
	StartLoopSequenceWithFirst,
	
	/// <summary>
	/// Plays a random item that is not even or is not odd than the last random item.
	/// </summary>
	RandomNotSameTwiceOddsEvens
}

/// <summary>
/// Registered component interface.
/// </summary>
public interface IRegisteredComponent
{
	/// <summary>
	/// Gets the type of the registered component class.
	/// </summary>
	/// <returns>The registered component class type.</returns>
	System.Type GetRegisteredComponentBaseClassType();
}
