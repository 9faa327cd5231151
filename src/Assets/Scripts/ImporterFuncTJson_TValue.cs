/// <summary>
/// Generic conversion callback turning a TJson input into a TValue.
/// </summary>
public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
