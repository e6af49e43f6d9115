using System;

/// <summary>
/// Interface for objects that need to require a registered component of certain basetype.
/// </summary>
public interface IRegisteredComponent {
    /// <summary>
    /// Returns the base type the required registered component must derive from.
    /// </summary>
    Type GetRegisteredComponentBaseClassType ();
}
