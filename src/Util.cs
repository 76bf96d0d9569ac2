using System;
using UnityEngine;

/// <summary>
/// Static helpers for scene checks.
/// </summary>
public class Util
{
    /// <summary>
    /// Throws when two or more objects of the type are loaded; none or one passes.
    /// FindObjectsOfType skips inactive objects.
    /// </summary>
    public static void CheckIfUniqueObject( Type type )
    {
        // Wants zero or one object of this type
        UnityEngine.Object [] comp = UnityEngine.Object.FindObjectsOfType( type );
        if ( comp.Length > 1 )
        {
            throw new Exception( "There is more than one " + type.Name + " in the scene!" );
        }
    }
}
