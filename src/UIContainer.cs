/*
 * At Start, gathers named UI objects under this transform. Each name in ToLoad is first looked up
 * as an active scene object. If none exists, a scene of that name is loaded additively and an
 * object of the same name is looked up afterwards. Each found object is reparented here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorlaRia
{
    public class UIContainer : MonoBehaviour
    {
        public List<string> ToLoad;

        void Start()
        {
            foreach (var itemToLoad in ToLoad) {
                FindNamedObject(itemToLoad, ObjectLoaded);
            }
        }

        void ObjectLoaded(GameObject obj)
        {
            obj.transform.SetParent(transform);
        }

        public void FindNamedObject(string name, System.Action<GameObject> callback)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) {
                // Loading runs as a coroutine, so the callback comes frames later, after the scene
                // finishes loading.
                StartCoroutine(LoadUIScene(name, callback));
            } else {
                callback.Invoke(go);
            }
        }

        IEnumerator LoadUIScene(string sceneName, System.Action<GameObject> callback)
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            yield return async;
            // The loaded scene is expected to hold an active object named exactly like the scene.
            callback.Invoke(GameObject.Find(sceneName));
        }
    }
}
