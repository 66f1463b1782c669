using UnityEngine;
using UnityEngine.UI;
using System;


public enum Direction {
    Left, Right
}

/// <summary>
/// Implementers report which base type they are registered under.
/// </summary>
public interface IRegisteredComponent {
    Type GetRegisteredComponentBaseClassType();
}
