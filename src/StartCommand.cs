/*
 * Declares an empty class that holds state for nothing and does no work.
 */
using UnityEngine;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;

public class StartCommand
{
    
    /// <summary>
    /// Takes no arguments and leaves the new instance unchanged.
    /// </summary>
    public StartCommand()
    {
    }
}
