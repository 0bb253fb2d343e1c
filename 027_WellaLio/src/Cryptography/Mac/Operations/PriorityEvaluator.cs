namespace Cryptography.Mac.Operations;

/// <summary>
/// Returns the item's priority as an int.
/// </summary>
internal delegate int PriorityEvaluator<T>(T item);
