/*
 * Base for objects that a completed task acts on; Use does nothing here, and subclasses override
 * it.
 */
using UnityEngine;

namespace GameUtils
{
    public class UsableObject : MonoBehaviour
    {
        public virtual void Use()
        {
        }
    }
}
