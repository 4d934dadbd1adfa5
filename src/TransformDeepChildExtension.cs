/*
 * Adds a breadth-first search by name over a Transform hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformDeepChildExtension
{
    //Note that this function is public
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        Queue<Transform> queue = new Queue<Transform>();
        // The parent itself is checked first, and the match closest to it in depth wins. Null
        // means no Transform in the tree has that name.
        queue.Enqueue(aParent);
        while (queue.Count > 0)
        {
            var current = queue.Dequeue();
            if (current.name == aName)
                return current;
            foreach (Transform child in current)
                queue.Enqueue(child);
        }
        return null;
    }
}
