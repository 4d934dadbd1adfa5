// Stand-in for what a scene file gives a component: the start program's helper that fills its null serialized references
// (public or [SerializeField], not [HideInInspector], of an engine object type) with blank objects named after the field,
// and null arrays and lists with empty ones, as a scene of blank objects would.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneFiller
    {
        public static void Fill(Component component)
        {
            for (Type t = component.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.Serialized(f) || f.GetCustomAttribute<HideInInspector>() != null || f.GetValue(component) != null) continue;
                    object blank = Blank(f.FieldType, f.Name, component.transform);
                    if (blank != null) f.SetValue(component, blank);
                }
            }
        }

        static object Blank(Type type, string name, Transform parent)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && typeof(IList).IsAssignableFrom(type)) return Activator.CreateInstance(type);
            if (type.Assembly != typeof(Object).Assembly || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, type == typeof(RectTransform) ? new[] { typeof(RectTransform) } : new Type[0]);
                go.transform.SetParent(parent, false);
                if (type == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
                Component c = go.AddComponent(type);
                // A button made in the editor comes with its image as the target graphic.
                if (c is UI.Selectable selectable) selectable.targetGraphic = go.AddComponent<UI.Image>();
                return c;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
