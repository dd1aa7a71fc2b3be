/*
 * Keeps crow and sparrow prefabs plus seven textures per species from the birdsabasset bundle, and
 * re-skins the flock held in CurObj. Init has to run before SwitchBird. Without it the prefabs are
 * null, so SetAnimation skips its work, and the texture lists are empty, so RangeTexture returns
 * null. SwitchBird picks a species at random, points the FlockController at that species' prefab
 * and animation names, and restarts the flock with ten birds. At the end of the frame it gives
 * every child bird one randomly chosen texture of that species.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BirdsComponent {
    public class BirdManager {

        #region prop
        private static BirdManager _instance;

        /// <summary>
        /// Set by ExternalModelManager.Start to the dynamic bird instance; SwitchBird and
        /// SetBirdActive do nothing while it is null.
        /// </summary>
        public GameObject CurObj;
        public static BirdManager Instance {
            get {
                if (_instance == null) {
                    _instance = new BirdManager();
                }
                return _instance;
            }
        }

        //鸟类材质贴图
        //鸦
        private List<Texture2D> _CrowTexList = new List<Texture2D>();
        //麻雀
        private List<Texture2D> _SparrowList = new List<Texture2D>();

        //当前鸟类为0（crow）还是1（sparrow）
        private int _curIndex;
        /// <summary>
        /// 0 means crow and 1 means sparrow; SwitchBirdType overwrites it with its random pick.
        /// </summary>
        public int CurIndex {
            get {
                return _curIndex;
            }
            set {
                _curIndex = value;
            }
        }

        #endregion

        private GameObject _crowPrefab;
        private GameObject _sparrowPrefab;


        /// <summary>
        /// Clearing first keeps repeated Init calls from piling up textures. In all this makes
        /// sixteen LoadAseets calls: two prefabs and fourteen textures.
        /// </summary>
        public void Init() {
            _CrowTexList.Clear();
            _SparrowList.Clear();

            _crowPrefab = AssetBundleLoader.Instance.LoadAseets<GameObject>(StrDef.AB_EXTERNALMODEL, "Crow");
            _sparrowPrefab = AssetBundleLoader.Instance.LoadAseets<GameObject>(StrDef.AB_EXTERNALMODEL, "Sparrow");

            InitTexture("Crow", _CrowTexList);
            InitTexture("Sparrow", _SparrowList);
        }

        /// <summary>
        /// 动态现实鸟动画类型
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="name"></param>
        /// <param name="prefab"></param>
        private void SetAnimation(FlockController controller, string name, GameObject prefab) {
            if (prefab != null && controller != null) {

                // A FlockChild already on the prefab is used as it is; only a newly added one gets
                // speed 10 and its model and transform references.
                controller._childPrefab = prefab.GetComponent<FlockChild>();
                if (controller._childPrefab == null) {
                    controller._childPrefab = prefab.AddComponent<FlockChild>();
                    controller._childPrefab._speed = 10;

                    // Find looks for a direct child named "Model"; if there is none, _model and
                    // _modelT stay unset.
                    var modelTs = prefab.transform.Find("Model");
                    if (modelTs != null) {
                        controller._childPrefab._model = modelTs.gameObject;
                        controller._childPrefab._modelT = modelTs;
                    }

                    controller._childPrefab._thisT = prefab.transform;
                }

                // With "Crow" this gives "CrowFlap", "CrowIdle" and "CrowSoar"; an empty name
                // gives plain "Flap", "Idle" and "Soar".
                controller._flapAnimation = name + "Flap";
                controller._idleAnimation = name + "Idle";
                controller._soarAnimation = name + "Soar";
            }
        }


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="name"></param>
        private void InitTexture(string name, List<Texture2D> texList) {
            if (texList == null) {
                texList = new List<Texture2D>();
            }
            // i runs from 1 to 7, giving names "Crow1" to "Crow7"; a texture the bundle lacks is
            // added as null.
            for (int i = 1; i < 8; i++) {
                string path = name + i.ToString();
                Texture2D tex = AssetBundleLoader.Instance.LoadAseets<Texture2D>(StrDef.AB_EXTERNALMODEL, path);
                texList.Add(tex);
            }
        }

        /// <summary>
        /// 随机List中的一个贴图
        /// </summary>
        /// <returns></returns>
        private Texture2D RangeTexture(List<Texture2D> TexList) {
            Texture2D tex = null;
            if (TexList != null && TexList.Count > 0) {
                // The upper bound is exclusive, so with seven textures r is 0 to 6; the chosen
                // entry can be null.
                int r = new System.Random().Next(0, TexList.Count);
                tex = TexList[r];
            }
            return tex;
        }


        /// <summary>
        /// 切换鸟的类型（麻雀和乌鸦随机出现）
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchBirdType(GameObject obj) {
            if (obj == null) {
                return;
            }
            FlockController controller = obj.GetComponent<FlockController>();
            if (controller == null) {
                return;
            }

            //0表示Crow,1表示Sparrow
            int r = new System.Random().Next(0, 2);
            _curIndex = r;
            switch (_curIndex) {
                case 0:
                    SetAnimation(controller, "Crow", _crowPrefab);
                    // The prefab and animation names are assigned first, then the old flock is
                    // destroyed and Start is called by hand, so that Start runs with the new
                    // prefab, the new animation names and a count of ten.
                    controller.destroyBirds();
                    controller._childAmount = 10;
                    controller.Start();
                    // The texture is picked now, but WaitCreateBird applies it only after the end
                    // of the frame.
                    ND3DPPTCommon.Task.CreateTask(WaitCreateBird(controller.transform.gameObject, RangeTexture(_CrowTexList)), true);
                    break;
                case 1:
                    // The sparrow gets an empty name, so its animation names carry no prefix.
                    SetAnimation(controller, "", _sparrowPrefab);
                    controller.destroyBirds();
                    controller._childAmount = 10;
                    controller.Start();
                    ND3DPPTCommon.Task.CreateTask(WaitCreateBird(controller.transform.gameObject, RangeTexture(_SparrowList)), true);
                    break;
            }
        }

        /// <summary>
        /// 等待帧结束再切换贴图
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="tex"></param>
        /// <returns></returns>
        IEnumerator WaitCreateBird(GameObject obj, Texture2D tex) {
            yield return new WaitForEndOfFrame();
            SwitchBirdTexture(obj, tex);
        }

        /// <summary>
        /// 目前动态的鸟有很多只，用循环来遍历
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="tex"></param>
        private void SwitchBirdTexture(GameObject obj, Texture2D tex) {
            // Every direct child gets the texture on the first SkinnedMeshRenderer found under it.
            // Reading .material gives each renderer its own material copy, so the shared asset is
            // not changed.
            if (obj != null && obj.transform.childCount > 0) {
                for (int i = 0; i < obj.transform.childCount; i++) {

                    GameObject chlidObj = obj.transform.GetChild(i).gameObject;
                    if (chlidObj != null) {
                        SkinnedMeshRenderer render = chlidObj.GetComponentInChildren<SkinnedMeshRenderer>();
                        if (render != null) {
                            render.material.shader = Shader.Find("VertexLit");
                            render.material.mainTexture = tex;
                        }
                    }
                }
            }
        }

        public void SwitchBird() {
            if (CurObj != null) {
                SwitchBirdType(CurObj);
            }
        }

        /// <summary>
        /// Toggles the whole dynamic bird object, children included.
        /// </summary>
        public void SetBirdActive(bool isActive) {
            if (CurObj != null) {
                CurObj.SetActive(isActive);
            }
        }
    }
}
