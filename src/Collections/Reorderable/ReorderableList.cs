using System;
using System.Collections.Generic;

namespace LANNOLIX.Collections.Reorderable
{
    /// <summary>
    /// A list kept in the order the user gives it; in the editor the inspector reorders it.
    /// </summary>
    [Serializable]
    public class ReorderableList<T> : List<T> { }
}
