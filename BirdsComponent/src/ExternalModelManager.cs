/*
 * Puts the birds into the scene when this component starts. It instantiates the "bird" prefab from
 * the birdsabasset bundle twice under its own transform: once as a static bird, and once mirrored
 * on X as the dynamic flock. The dynamic copy gets flock settings and a camera-relative position.
 * It then becomes BirdManager.CurObj before Init and SwitchBird run, in that order, because
 * SwitchBird needs both the object and the loaded prefabs and textures. Other methods load a
 * bundle asynchronously, clear a texture and toggle this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BirdsComponent {
    public class ExternalModelManager : MonoBehaviour {

        //动态节点鸟
        private GameObject _DynamicBird;
        private void Start() {
            //添加静态鸟
            CreateObj("bird", transform, Vector3.zero, Vector3.zero, Vector3.one);
            //动态显示鸟
            _DynamicBird = CreateObj("bird", transform, Vector3.zero, Vector3.zero, new Vector3(-1, 1, 1));
            SetBirdInfo();
            SetGameObjWithCamera(_DynamicBird);
            BirdManager.Instance.CurObj = _DynamicBird;

            BirdManager.Instance.Init();
            BirdManager.Instance.SwitchBird();

        }

        /// <summary>
        /// 创建obj
        /// </summary>
        /// <param name="path"></param>
        private GameObject CreateObj(string name, Transform trs, Vector3 position, Vector3 rot, Vector3 scale) {
            // The loaded prefab is copied by Instantiate; if loading fails, the method returns
            // null and nothing is placed.
            GameObject obj = AssetBundleLoader.Instance.LoadAseets<GameObject>(StrDef.AB_EXTERNALMODEL, name);
            GameObject objModel = null;
            if (obj != null) {
                objModel = GameObject.Instantiate(obj);
            }
            if (objModel != null) {
                // SetParent keeps the world pose, but the three local values set next replace it,
                // so the final local transform is exactly the one passed in.
                objModel.transform.SetParent(trs);
                objModel.transform.localPosition = position;
                objModel.transform.localEulerAngles = rot;
                objModel.transform.localScale = scale;
            }
            return objModel;
        }

        /// <summary>
        /// 如果需要修改当前鸟的吃特性，在这个方法中重新赋值
        /// </summary>
        private void SetBirdInfo() {

            if (_DynamicBird != null) {
                FlockController controller = _DynamicBird.GetComponent<FlockController>();
                // BirdManager.SwitchBird, run later in Start, sets _childAmount to 10; the sphere
                // settings here stay as set.
                controller._childAmount = 50;
                controller._positionSphere = 2;
                controller._positionSphereHeight = 0;
                controller._positionSphereDepth = 2;
                controller._spawnSphere = 2;
                controller._spawnSphereDepth = 2;
                controller._spawnSphereHeight = 1;
            }
        }

        /// <summary>
        /// 动态节点鸟按相机位置摆放
        /// </summary>
        /// <param name="trs"></param>
        private void SetGameObjWithCamera(GameObject trs) {
            Camera _mainCamera = Camera.main;

            if (_mainCamera != null) {
                // Both positions are local to their own parents: the bird is put at the camera's
                // local position plus a fixed offset.
                trs.transform.localPosition = _mainCamera.transform.localPosition + new Vector3(-4.12f, -0.41f, 1.6f);
            }
        }

        /// <summary>
        /// 加载AB包的生成物体
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        GameObject CreateModel(string path) {
            // Returns null at once; the objects appear later from the coroutine and are not handed
            // back.
            StartCoroutine(LoadModel(path));
            return null;
        }

        /// <summary>
        /// 加载AB包的生成物体(协程)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        IEnumerator LoadModel(string path) {
            AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(path);
            // Yielding the progress float waits one frame per pass, until the load reports 1.
            while (bundleRequest.progress < 1) {
                yield return bundleRequest.progress;
            }
            if (bundleRequest.progress >= 1) {
                GameObject[] go = bundleRequest.assetBundle.LoadAllAssets<GameObject>();
                if (bundleRequest.isDone && (bundleRequest.assetBundle != null)) {
                    Debug.Log("LoadAB");
                    try {
                        foreach (GameObject prefab in go) {
                            Instantiate(prefab);
                        }
                    } finally {
                        // Unload(false) frees the bundle but keeps the instances and the assets
                        // they use.
                        bundleRequest.assetBundle.Unload(false);
                    }
                }
            }
        }

        /// <summary>
        /// 切换外部导入模型贴图
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchBirdTexture(GameObject obj) {
            // Only the first child is handled, and its material copy loses its main texture.
            if (obj != null && obj.transform.childCount > 0) {

                GameObject chlidObj = obj.transform.GetChild(0).gameObject;
                if (chlidObj != null) {
                    SkinnedMeshRenderer render = chlidObj.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (render != null) {
                        render.material.mainTexture = null;
                    }
                }
            }
        }


        /// <summary>
        /// 设置当前页面中的所有外部导入物体的激活状态
        /// </summary>
        public void SetAllExternalObjActive(bool active) {
            // Deactivating this object hides both birds, which are its children.
            gameObject.SetActive(active);
        }

    }
}
