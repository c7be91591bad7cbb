/*
 * Reflection and hierarchy helpers: one copies all instance field values between two components of
 * the same type, the other collects a GameObject and all its descendants depth first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public class GameObjectTools {

	public static void CopyComponentFields<T>(T fromObj, T toObj) where T : Component {

		List<FieldInfo> fields = new List<FieldInfo>(100);

        // Fields come from the static type T, so fields declared only in a subclass of T are not
        // copied.
        GetAllFields(typeof(T), fields);
        foreach (var field in fields)
        {
            field.SetValue(toObj, field.GetValue(fromObj));
        }
	}

    private static void GetAllFields(System.Type type, List<FieldInfo> fields)
    {
        // DeclaredOnly plus the walk up base types is needed to pick up private fields of base
        // classes, which GetFields does not return for a derived type.
        IEnumerable<FieldInfo> typeFields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        fields.AddRange(typeFields);

        // The walk stops before UnityEngine.Object or object, so their fields are never included.
        if (type.BaseType != typeof(UnityEngine.Object) && type.BaseType != typeof(object))
        {
            GetAllFields(type.BaseType, fields);
        }
    }

    public static void GetGameObjectHierarchy(GameObject gameObject, List<GameObject> gameObjects)
    {
        gameObjects.Add(gameObject);
        Transform[] allTransforms = gameObject.GetComponentsInChildren<Transform>(true);
        foreach(Transform newTransform in allTransforms)
        {
            // Only direct children are recursed into, giving depth-first pre-order with each
            // object added once, inactive ones included.
            if (newTransform != gameObject.transform && newTransform.parent == gameObject.transform)
            {
                GetGameObjectHierarchy(newTransform.gameObject, gameObjects);
            }
        }
    }
}
