// Stand-in for the Unity engine: AsyncOperation and its request kinds.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneWhen;
        internal bool finished = true;
        internal Func<float> progressOf;
        public virtual bool isDone { get { return doneWhen != null ? doneWhen() : finished; } }
        public float progress { get { return progressOf != null ? progressOf() : isDone ? 1f : 0f; } }
        /// <summary>
        /// isDone never consults this; in Unity, false holds a scene load at 0.9 progress with
        /// isDone false.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object result;
        public Object asset { get { return result; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle { get { return bundle; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object[] all = new Object[0];
        public Object asset { get { return all.Length > 0 ? all[0] : null; } }
        public Object[] allAssets { get { return all; } }
    }
}
