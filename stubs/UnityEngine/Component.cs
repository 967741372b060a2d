// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: lookups through the GameObject, enabled, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_enabledCalled;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        // A component's name is its object's.
        public override string name
        {
            get { return m_gameObject == null ? base.name : m_gameObject.name; }
            set { if (m_gameObject == null) base.name = value; else m_gameObject.name = value; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public bool CompareTag(string t)
        {
            return m_gameObject.CompareTag(t);
        }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public bool TryGetComponent<T>(out T component) { return m_gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_gameObject != null && m_gameObject.activeInHierarchy) EngineHost.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !m_destroyed && m_enabled && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_gameObject.activeInHierarchy)
                throw new InvalidOperationException("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return EngineHost.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)EngineHost.FindMethod(GetType(), methodName, 0).Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineHost.StopCoroutine(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutine(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeLater(methodName, time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StartCoroutine(InvokeLater(methodName, time, repeatRate));
        }

        public void CancelInvoke()
        {
            EngineHost.StopCoroutines(this, typeof(InvokeRoutine));
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.StopCoroutines(this, typeof(InvokeRoutine), methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineHost.HasCoroutine(this, typeof(InvokeRoutine), methodName);
        }

        private IEnumerator InvokeLater(string methodName, float time, float repeatRate)
        {
            return new InvokeRoutine(this, methodName, time, repeatRate);
        }

        internal sealed class InvokeRoutine : IEnumerator
        {
            private readonly MonoBehaviour m_owner;
            internal readonly string MethodName;
            private readonly float m_repeat;
            private float m_due;
            private bool m_first = true;

            public InvokeRoutine(MonoBehaviour owner, string methodName, float time, float repeatRate)
            {
                m_owner = owner;
                MethodName = methodName;
                m_repeat = repeatRate;
                m_due = Time.time + time;
            }

            public object Current
            {
                get { return null; }
            }

            public bool MoveNext()
            {
                if (m_first)
                {
                    m_first = false;
                    return true;
                }
                if (Time.time + 1e-5f < m_due) return true;
                EngineHost.SendMessage(m_owner, MethodName);
                if (m_repeat < 0f) return false;
                m_due += Mathf.Max(m_repeat, 1e-4f);
                return true;
            }

            public void Reset()
            {
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
