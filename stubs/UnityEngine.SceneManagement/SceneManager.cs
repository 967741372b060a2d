// Stand-in for UnityEngine.SceneManagement: scenes are build indices whose content a builder registered by the host makes.
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        private readonly int m_index;

        internal Scene(int index)
        {
            m_index = index;
        }

        public int buildIndex { get { return m_index; } }

        public static bool operator ==(Scene a, Scene b) { return a.m_index == b.m_index; }
        public static bool operator !=(Scene a, Scene b) { return a.m_index != b.m_index; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_index; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(EngineHost.ActiveSceneIndex);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene(buildIndex);
        }

        // The host's part: what builds the scene of each build index.
        public static void RegisterBuilder(int buildIndex, Action builder)
        {
            EngineHost.SceneBuilders[buildIndex] = builder;
        }

        public static void LoadScene(int buildIndex)
        {
            EngineHost.LoadScene(buildIndex, null);
        }

        /// <summary>
        /// The mode is ignored: every load removes the current scene's objects, unlike Unity's
        /// Additive, which keeps them.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            EngineHost.AfterNextFrame(() => EngineHost.LoadScene(buildIndex, op));
            return op;
        }
    }
}
