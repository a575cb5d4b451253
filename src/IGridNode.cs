/*
 * Defines a contract for objects that expose a readable and writable integer index.
 */
using UnityEngine;

public interface IGridNode
{
    int index { get; set; }

}
