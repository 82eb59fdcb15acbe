/// <summary>
/// A delegate type with no parameters and no return value, for simple callbacks.
/// </summary>
public delegate void Invokable();
