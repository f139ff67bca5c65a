/*
 * Empty subclass of I2BasePersistentStorage that adds no behaviour of its own.
 */
using UnityEngine;

namespace I2.Loc
{
    public class I2CustomPersistentStorage : I2BasePersistentStorage
    {
    }
}
