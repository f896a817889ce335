using System;

/// <summary>
/// Common base for everything shown in a list grid.
/// </summary>
public abstract class ListDataBase
{
}
