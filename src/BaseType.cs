/*
 * Root asset type that exposes whatever it stores as an untyped object Value.
 */
using UnityEngine;

public abstract class BaseType : ScriptableObject
{
    public abstract object Value { get; set; }
}
