/*
 * Builds game objects, components and ScriptableObject assets in code and fills their fields by
 * reflection. Obj makes an object under a parent; Add and Asset create a component or asset and
 * hand an anonymous object to Wire. Wire sets each of that object's property values on the field
 * of the same name, and To first converts each value to the field's type. Because fields are set
 * by name at run time, a misspelt name only fails when that builder runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FMODUnity;
using TMPro;
using UnityEngine;

/// <summary>
/// What the engine's scene files hold, made in code: objects with names, tags, layers and child order,
/// components with their serialized fields, and assets.
/// </summary>
static class Build
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, string tag = null, int layer = 0)
    {
        // Under a parent that has a RectTransform, the new object gets one too, so it lays out as
        // UI. With no parent, or a plain parent, it gets an ordinary Transform.
        GameObject go = new GameObject(name, parent != null && parent.GetComponent<RectTransform>() != null ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        // A null tag keeps whatever tag the new object already has.
        go.tag = tag ?? go.tag;
        go.layer = layer;
        return go;
    }

    public static T Add<T>(GameObject go, object fields = null) where T : Component
    {
        T component = go.AddComponent<T>();
        // Without fields the component keeps its own defaults.
        if (fields != null) Wire(component, fields);
        return component;
    }

    public static T Asset<T>(object fields) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        Wire(asset, fields);
        return asset;
    }

    public static TMP_Text Text(string name, Transform parent, string text, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        go.SetActive(active);
        TMP_Text component = go.AddComponent<TextMeshProUGUI>();
        component.text = text;
        return component;
    }

    /// <summary>Sets serialized fields by the names of the given object's properties.</summary>
    public static void Wire(object target, object fields)
    {
        // Given new { Speed = 10f }, this sets the field named Speed to 10f. A missing field
        // throws, and any properties after it are not set.
        foreach (PropertyInfo p in fields.GetType().GetProperties()) Wire(target, p.Name, p.GetValue(fields));
    }

    public static void Wire(object target, string name, object value)
    {
        FieldInfo field = null;
        // DeclaredOnly finds only fields declared on each type, so the loop walks up through base
        // types to reach inherited private fields. The second lookup finds the backing field the
        // compiler makes for an auto-property, so properties such as FMODEvents' event references
        // can be set by their own names.
        for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
            field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                ?? t.GetField("<" + name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        if (field == null) throw new ArgumentException(target.GetType().Name + " has no field " + name);
        field.SetValue(target, To(value, field.FieldType));
    }

    public static object To(object value, Type type)
    {
        // Null, and any value already of the field's type, is passed through unchanged.
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (type == typeof(GameObject) && value is Component c) return c.gameObject;
        if (typeof(Component).IsAssignableFrom(type) && (value is GameObject || value is Component))
        {
            GameObject go = value as GameObject ?? ((Component)value).gameObject;
            // The component type is known only at run time, so GetComponent<T> is built and
            // invoked by reflection on the object or on the given component's object.
            return typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(go, null);
        }
        // A string given for an EventReference field becomes that reference's path.
        if (type == typeof(EventReference)) return new EventReference { Path = (string)value };
        // Strings are left out here because they are themselves sequences of characters.
        if (value is IEnumerable items && !(value is string))
        {
            // An array field takes its element type; any other sequence field takes its first
            // generic argument, as in List<T>. Each item is converted on its own, so a
            // GameObject[] can fill a Transform[] field.
            Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            object[] converted = items.Cast<object>().Select(i => To(i, itemType)).ToArray();
            Array array = Array.CreateInstance(itemType, converted.Length);
            Array.Copy(converted, array, converted.Length);
            // A non-array field is built by passing the filled array to its constructor, as
            // List<T> accepts an IEnumerable<T>.
            return type.IsArray ? array : Activator.CreateInstance(type, array);
        }
        // This handles the remaining simple values, for example int 5 into a float field, or the
        // text "0.5" parsed with a dot.
        return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
