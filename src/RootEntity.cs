/*
 * Generic wrapper holding a single value of type T under root.
 */
using UnityEngine;

public class RootEntity<T>
{
    public T root { get; set; }

}
