/*
 * Instantiates prefabs, or new objects carrying a given component, and optionally parents them;
 * the string overloads load the prefab from Resources first, and the generic overloads return the
 * named component from the spawned object.
 */
using UnityEngine;

//Creates an object, parent it to the provided transform and optionally sets its relative position. Supports scripts types
public static class CreationHelper
{
    //-------------------------------------------------------------------

    public static T SpawnScriptInstance<T>(Transform anchor) where T : Component
    {
        // The new object is named after the component type's full name.
        var go = new GameObject(typeof(T).ToString());
        go.transform.parent = anchor;
        return go.AddComponent<T>();
    }

    //-------------------------------------------------------------------

    public static GameObject SpawnLocal(Object prefab, Transform anchor, Vector3 pos = default(Vector3))
    {
        var go = Object.Instantiate(prefab) as GameObject;

        // Setting parent keeps the world position, so the localPosition set next places the object
        // relative to the anchor; with no anchor, pos becomes the world position.
        if (anchor != null)
            go.transform.parent = anchor;

        go.transform.localPosition = pos;

        return go;
    }

    //-------------------------------------------------------------------

    public static GameObject SpawnLocal(string prefabPath, Transform anchor, Vector3 pos = default(Vector3))
    {
        return SpawnLocal(Resources.Load(prefabPath), anchor, pos);
    }

    //-------------------------------------------------------------------

    public static T SpawnLocal<T>(Object prefab, Transform anchor, Vector3 pos = default(Vector3)) where T : Component
    {
        return SpawnLocal(prefab, anchor, pos).GetComponent<T>();
    }

    //-------------------------------------------------------------------

    public static T SpawnLocal<T>(string prefabPath, Transform anchor, Vector3 pos = default(Vector3)) where T : Component
    {
        return SpawnLocal(prefabPath, anchor, pos).GetComponent<T>();
    }

    //-------------------------------------------------------------------

    public static T Spawn<T>(string prefabPath, Vector3 pos = default(Vector3)) where T : Component
    {
        return Spawn<T>(Resources.Load(prefabPath), pos);
    }

    //-------------------------------------------------------------------

    public static T Spawn<T>(Object prefab, Vector3 pos = default(Vector3)) where T : Component
    {
        // Unlike SpawnLocal, this never parents and treats pos as a world position.
        var go = Object.Instantiate(prefab) as GameObject;

        go.transform.position = pos;

        // GetComponent returns null when the prefab has no component of that type.
        return go.GetComponent<T>();
    }

    //-------------------------------------------------------------------
}
