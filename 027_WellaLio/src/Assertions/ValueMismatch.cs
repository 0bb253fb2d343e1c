/*
 * Holds a required value and an actual value of one type together.
 */
#nullable enable

namespace Assertions;

/// <summary>
/// Being a record, two instances are equal when both value pairs match.
/// </summary>
internal record ValueMismatch<T>(T Required, T Actual);
