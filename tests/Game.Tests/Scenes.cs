using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>
    /// Scene files are not written: a loaded view scene gets its view here, as the scene would
    /// hold it: a GameObject named after the scene with the view class of that name (a plain View
    /// when the class is not built), its serialized references filled with new child objects.
    /// </summary>
    public static class Scenes
    {
        public static void PutViewInScene(Scene scene, LoadSceneMode mode)
        {
            if (scene.GetRootGameObjects().Length > 0)
            {
                return;
            }
            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == scene.name && typeof(View).IsAssignableFrom(t)) ?? typeof(View);
            var go = new GameObject(scene.name);
            SceneManager.MoveGameObjectToScene(go, scene);
            Build(go, type, 0);
        }

        private static Component Build(GameObject go, Type type, int depth)
        {
            go.SetActive(false);
            var component = go.AddComponent(type);
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (depth < 3 && field.GetValue(component) == null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        var child = new GameObject(field.Name);
                        child.transform.SetParent(go.transform, false);
                        if (field.FieldType == typeof(GameObject))
                        {
                            field.SetValue(component, child);
                        }
                        else if (field.FieldType == typeof(Transform))
                        {
                            field.SetValue(component, child.transform);
                        }
                        else if (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
                        {
                            field.SetValue(component, Build(child, field.FieldType, depth + 1));
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(child);
                        }
                    }
                }
            }
            go.SetActive(true);
            return component;
        }
    }
}
