// Small helpers the scene and prefab builders use to put objects together in code, as a scene
// file would hold them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static class Build
    {
        public static GameObject Go(string name, Transform parent = null, bool ui = false, float x = 0, float y = 0)
        {
            GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }

        public static Text Txt(Transform parent, string name, string text = "")
        {
            Text t = Go(name, parent, true).Add<Text>();
            t.text = text;
            return t;
        }

        public static Image Img(Transform parent, string name)
        {
            return Go(name, parent, true).Add<Image>();
        }

        /// <summary>A button with an image on itself and the named children: Text, Image or plain objects.</summary>
        public static Button Btn(Transform parent, string name, params string[] children)
        {
            GameObject go = Go(name, parent, true);
            go.Add<Image>();
            Button b = go.Add<Button>();
            foreach (string child in children) Child(go.transform, child);
            return b;
        }

        /// <summary>"…Text…" and "…Txt" children get a Text, "Image…", "icon…" and "…Icon" an Image, the rest nothing.</summary>
        public static Transform Child(Transform parent, string name)
        {
            GameObject go = Go(name, parent, true);
            if (name.Contains("Text") || name.EndsWith("Txt")) go.Add<Text>();
            else if (name.StartsWith("Image") || name.StartsWith("icon") || name.EndsWith("Icon") || name == "bar") go.Add<Image>();
            return go.transform;
        }

        public static GameObject Inactive(this GameObject go)
        {
            go.SetActive(false);
            return go;
        }
    }
}
