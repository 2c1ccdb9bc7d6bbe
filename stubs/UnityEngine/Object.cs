// Stand-in for the Unity engine: objects, components, transforms and scripts with their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Copies a whole object with its children, components and fields; references inside the copy point at the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            // The copied root keeps the original's name, whereas Unity appends (Clone) to the name
            // of the copy.
            var copy = root.Copy(map, null);
            foreach (var component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                            field.SetValue(component, mapped);
            if (!Engine.loading && copy.activeSelf)
                copy.Walk(b => b.Enable());
            return (T)map[original];
        }

        /// <summary>
        /// Destroys a game object at the end of the frame; other objects hold nothing to release.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // A component passed here is simply ignored and stays attached, while Unity would
            // remove it from its game object.
            if (obj is GameObject gameObject)
                Engine.doomed.Add(gameObject);
        }

        /// <summary>
        /// The cast makes a component argument throw, while Unity accepts a component and keeps its
        /// game object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public Transform transform;
        public bool activeSelf = true;
        internal bool kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Of the listed types only RectTransform is looked at, to pick the transform; Unity
            // adds every listed type as a component.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                if (activeInHierarchy && !Engine.loading)
                    behaviour.Enable();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Sends OnEnable (Awake first on a first activation) or OnDisable to the scripts of this object and its active children.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            if (!Engine.loading && (transform.parent == null || transform.parent.gameObject.activeInHierarchy))
                Walk(value ? b => b.Enable() : (Action<MonoBehaviour>)(b => b.Disable()));
        }

        internal void Walk(Action<MonoBehaviour> action)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                action(behaviour);
            foreach (var child in transform.children.ToList())
                if (child.gameObject.activeSelf)
                    child.gameObject.Walk(action);
        }

        internal GameObject Copy(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                var clone = component.Clone();
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in transform.children.ToList())
                child.gameObject.Copy(map, copy.transform);
            return copy;
        }

        internal void DestroyNow()
        {
            if (activeInHierarchy)
                Walk(b => b.Disable());
            transform.parent?.children.Remove(transform);
            foreach (var child in transform.children.ToList())
                child.gameObject.DestroyNow();
            Engine.objects.Remove(this);
            Engine.behaviours.RemoveAll(b => b.gameObject == this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public string name
        {
            get { return gameObject.name; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            var clone = (Component)MemberwiseClone();
            if (clone is MonoBehaviour behaviour)
            {
                behaviour.awoken = behaviour.started = behaviour.live = false;
                Engine.behaviours.Add(behaviour);
            }
            return clone;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the world position and rotation, as Unity does.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                // localScale is left as it was, whereas Unity also adjusts it so the object keeps
                // its world scale under the new parent.
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            // The parents' scale plays no part here, whereas Unity scales the local position by it
            // before rotating and offsetting.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started, live;

        /// <summary>
        /// Runs the first step at once; does nothing on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            if (!live)
                return null;
            return Engine.StartCoroutine(this, (IEnumerator)Call(Method(methodName), value == null ? new object[0] : new[] { value }), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var routine in Engine.routines.Where(r => r.owner == this && r.name == methodName))
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var routine in Engine.routines.Where(r => r.owner == this))
                routine.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            // Runs as an ordinary coroutine of this script, so StopAllCoroutines also cancels a
            // pending call, which it does not do for Unity's Invoke.
            StartCoroutine(InvokeAfter(methodName, time));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Send(methodName);
        }

        internal void Enable()
        {
            if (live)
                return;
            live = true;
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        internal void Disable()
        {
            if (!live)
                return;
            live = false;
            Send("OnDisable");
            foreach (var routine in Engine.routines.Where(r => r.owner == this))
                routine.done = true;
        }

        /// <summary>
        /// Calls the script's method of that name, private ones included, if it has one.
        /// </summary>
        internal void Send(string message, object argument = null)
        {
            var method = Method(message);
            if (method != null)
                Call(method, method.GetParameters().Length == 0 ? new object[0] : new[] { argument });
        }

        MethodInfo Method(string name)
        {
            var key = (GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method;
        }

        object Call(MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(this, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
