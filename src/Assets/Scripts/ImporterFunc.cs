/// <summary>
/// Untyped conversion callback mapping one input object to a result object.
/// </summary>
internal delegate object ImporterFunc(object input);
