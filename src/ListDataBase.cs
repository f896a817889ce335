using System;

/// <summary>
/// Common base for everything shown in a list grid.
/// </summary>
public abstract class ListDataBase
{
    // Tested like a Unity object: if (User.myInfo) ...
    public static implicit operator bool(ListDataBase data) { return data != null; }
}
