// Scene-building helpers of the host: objects, labels, buttons wired as NGUI's inspector wired them,
// prefabs, and Fill, which gives every object reference the inspector held and the scenes don't
// set a blank placeholder (no art here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Kit
    {
        static readonly Assembly _game = typeof(GameManager).Assembly;

        public static GameObject Go(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        public static T Child<T>(string name, GameObject parent, bool active = true) where T : Component
        {
            return Go(name, parent, active).AddComponent<T>();
        }

        public static UILabel Label(string name, GameObject parent, string text = "")
        {
            UILabel label = Child<UILabel>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>An NGUI button whose click calls target's method, as the inspector wired it.</summary>
        public static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method, bool active = true)
        {
            GameObject go = Go(name, parent, active);
            go.AddComponent<BoxCollider>();
            UIButton button = go.AddComponent<UIButton>();
            if (target != null) button.onClick.Add(new EventDelegate(target, method));
            return go;
        }

        /// <summary>A prefab: a template outside the scene that Instantiate copies.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            return EngineHost.Asset(() =>
            {
                GameObject go = new GameObject(name);
                build(go);
                Fill(go);
                return go;
            });
        }

        /// <summary>
        /// Gives each null object reference of the game's scripts under root a blank placeholder, as
        /// the scene held one: a child named after the field, with the component asked for; a
        /// singleton script is the one in the scene.
        /// </summary>
        public static void Fill(GameObject root)
        {
            Queue<GameObject> todo = new Queue<GameObject>(root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject));
            while (todo.Count > 0)
            {
                GameObject go = todo.Dequeue();
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb.GetType().Assembly != _game) continue;
                    for (Type t = mb.GetType(); t != null && t.Assembly == _game; t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                            if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
                            if (!ReferenceEquals(f.GetValue(mb), null)) continue;
                            UnityEngine.Object value = Placeholder(f.Name, f.FieldType, go, todo);
                            if (value != null) f.SetValue(mb, value);
                        }
                    }
                }
            }
        }

        static UnityEngine.Object Placeholder(string name, Type type, GameObject owner, Queue<GameObject> todo)
        {
            if (typeof(Component).IsAssignableFrom(type) && IsSingleton(type))
            {
                UnityEngine.Object found = UnityEngine.Object.FindObjectOfType(type);
                if (found != null) return found;
            }
            // A game script field points at that script on the same object or rig, as scenes wire them.
            if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly == _game)
            {
                Component near = owner.GetComponent(type) ?? owner.transform.root.GetComponentsInChildren(type, true).FirstOrDefault();
                if (near != null) return near;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = Go(name, owner);
                todo.Enqueue(child);
                if (type == typeof(GameObject)) return child;
                if (type == typeof(Transform)) return child.transform;
                return child.AddComponent(Concrete(type));
            }
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(RenderTexture)) return new RenderTexture(1, 1, 0) { name = name };
            if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            return null;
        }

        /// <summary>
        /// Holds a board of legacy 3D buttons Distance before the main camera while the menu is up,
        /// where TalvemexInputManager's raycast finds them; during a run it stands out of the way.
        /// </summary>
        public class FrontOfCamera : MonoBehaviour
        {
            public float Distance = 2f;

            void LateUpdate()
            {
                Camera camera = Camera.main;
                if (camera == null) return;
                bool menu = GameManager.Instance.State == GameManager.EGameState.MainMenu;
                transform.position = menu ? camera.transform.position + camera.transform.forward * Distance : Vector3.one * -10000f;
                transform.rotation = camera.transform.rotation;
            }
        }

        static bool IsSingleton(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SingletonBehaviour<>)) return true;
            return false;
        }

        static Type Concrete(Type type)
        {
            if (!type.IsAbstract) return type;
            if (type == typeof(Collider)) return typeof(BoxCollider);
            if (type == typeof(Renderer)) return typeof(MeshRenderer);
            if (type == typeof(UITweener)) return typeof(TweenPosition);
            if (type == typeof(UIRect)) return typeof(UIWidget);
            throw new ArgumentException("No placeholder for " + type);
        }
    }
}
