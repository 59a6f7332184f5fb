// Stand-in for the Unity pieces the dress-up code calls: MeshFilter (holds its mesh), AssetBundle
// (loaded from a file that exists; it holds the file's name, nothing is read from it) and the UI
// Dropdown (holds its options and value, and calls its listeners when the value changes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class AssetBundle : Object
    {
        /// Null when no file is at the path.
        public static AssetBundle LoadFromFile(string path)
        {
            return System.IO.File.Exists(path) ? new AssetBundle { name = System.IO.Path.GetFileName(path) } : null;
        }

        /// The bundle is gone afterwards, as a destroyed object is.
        public void Unload(bool unloadAllLoadedObjects)
        {
            DestroyImmediate(this);
        }
    }
}

namespace UnityEngine.UI
{
    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        public class DropdownEvent : UnityEngine.Events.UnityEvent<int>
        {
        }

        private int m_Value;

        public bool interactable { get; set; } = true;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        public int value
        {
            get => m_Value;
            set => onValueChanged.Set(ref m_Value, value);
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> texts) => texts.ForEach(t => options.Add(new OptionData(t)));
    }
}
