using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene files are not written: a loaded view scene is given what it holds in the game, a
/// GameObject named after the scene with the view class of that name, whose serialized references
/// are new child objects (filled the same way, a few levels deep).
/// </summary>
public static class SceneContent
{
    /// <summary>
    /// Puts the scene's view into an empty scene; when the game has no view class of the scene's
    /// name, the fallback type, or nothing when it is null.
    /// </summary>
    public static void PutViewInScene(Scene scene, Type fallbackType)
    {
        var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == scene.name && typeof(View).IsAssignableFrom(t)) ?? fallbackType;
        if (type != null && scene.GetRootGameObjects().Length == 0)
        {
            var go = new GameObject(scene.name);
            SceneManager.MoveGameObjectToScene(go, scene);
            Build(go, type, 0);
        }
    }

    /// <summary>
    /// Puts the engine prefabs the start loads where Resources finds them, under an inactive
    /// holder as assets are kept out of the scene: the benchmark runner.
    /// </summary>
    public static void AddPrefabs()
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var runner = new GameObject("BenchmarkRunner");
        runner.transform.SetParent(prefabs.transform, false);
        Resources.Add("Prefabs/Benchmark/BenchmarkRunner", runner.AddComponent<NorleRia.Benchmarking.BenchmarkRunner>());
    }

    private static Component Build(GameObject go, Type type, int depth)
    {
        go.SetActive(false);
        var component = go.AddComponent(type);
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                bool isSerialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                bool isReference = field.FieldType == typeof(GameObject) || field.FieldType == typeof(Transform) || field.FieldType == typeof(MeshRenderer) || (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract);
                if (depth < 3 && isSerialized && isReference && field.GetValue(component) == null)
                {
                    var child = new GameObject(field.Name);
                    child.transform.SetParent(go.transform, false);
                    field.SetValue(component, field.FieldType == typeof(GameObject) ? child : field.FieldType == typeof(Transform) ? child.transform : field.FieldType == typeof(MeshRenderer) ? Renderer(child) : Build(child, field.FieldType, depth + 1));
                }
            }
        }
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// A renderer with its material, as the scene's renderers have.
    /// </summary>
    private static Component Renderer(GameObject go)
    {
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        return renderer;
    }
}
