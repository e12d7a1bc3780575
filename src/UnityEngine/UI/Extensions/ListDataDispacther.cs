namespace UnityEngine.UI.Extensions
{
    using UnityEngine;

    /// <summary>
    /// Kept-alive host on which the data adapters run their end-of-frame notification coroutines.
    /// Created on first use.
    /// </summary>
    public class ListDataDispacther : MonoBehaviour
    {
        private static ListDataDispacther _instance;

        public static ListDataDispacther Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("ListDataDispacther");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<ListDataDispacther>();
                }
                return _instance;
            }
        }
    }
}
