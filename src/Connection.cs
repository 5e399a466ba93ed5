/*
 * Declares an empty abstract base class with no members.
 */
using UnityEngine.Events;

namespace AutoUpdater
{
    public abstract class Connection
    {
        
    }
}
