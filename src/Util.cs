using UnityEngine;

public static class Util
{
    public static void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    /// <summary>
    /// The box enclosing the colliders of the object and its children, in world space.
    /// </summary>
    public static Bounds CalculateBounds(GameObject go)
    {
        Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
        bool found = false;
        AddBounds(go.transform, ref bounds, ref found);
        return bounds;
    }

    private static void AddBounds(Transform t, ref Bounds bounds, ref bool found)
    {
        Collider collider = t.GetComponent<Collider>();
        if (collider != null)
        {
            if (found)
            {
                bounds.Encapsulate(collider.bounds);
            }
            else
            {
                bounds = collider.bounds;
            }
            found = true;
        }

        foreach (Transform child in t)
        {
            AddBounds(child, ref bounds, ref found);
        }
    }

    /// <summary>
    /// The object itself or its nearest parent that carries the tag, else null.
    /// </summary>
    public static GameObject GetTagInParent(GameObject go, string tag)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.gameObject.tag == tag)
            {
                return t.gameObject;
            }
        }
        return null;
    }
}
