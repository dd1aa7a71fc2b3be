/*
 * Builds a chart edit options panel. Start loads a shared "ColorItem" prefab from an asset bundle
 * and finds the title field, size slider, confirm button and three content parents by child name.
 * The three Init methods then fill those parents with one prefab instance per entry of the solid
 * colour, gradient sprite or material list, all through CreateItem. Start has to run before any
 * Init method, because the prefab and the content parents are only set there.
 */
using System.Collections.Generic;
using PriviZo.ThreeDChart;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    public class UIChartEditOption : MonoBehaviour
    {
        /// <summary>
        /// Colours used by InitSolidColor; each entry tints the Image of one new item.
        /// </summary>
        private List<Color> _solidColorList = null;

        /// <summary>
        /// Sprites used by InitGradientColor; each entry becomes the Image sprite of one new item.
        /// </summary>
        private List<Sprite> _gradientColorList = null;

        /// <summary>
        /// Materials used by InitMaterialColor; each entry is set on one new item's MeshRenderer.
        /// </summary>
        private List<Material> _materialList = null;


        private InputField _inputFieldChartTitle = null;
        private Slider _sliderChartSize;

        private Transform _solidColorContent = null;

        private Transform _gradientColorContent = null;

        private Transform _materialContent = null;

        private Button _btnConfirmAll = null;

        private GameObject _itemPrefab = null;

        private void Start()
        {
            // Prefab shared by all three Init methods, loaded from the bundle path held by
            // ChartEditControl.
            _itemPrefab = LordeMex.LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<GameObject>(ChartEditControl.Instance.ABPath,"ColorItem");

            _inputFieldChartTitle = AppUtility.FindDeepChild(gameObject, "ChartTitleInputField").GetComponent<InputField>();

            _solidColorContent = AppUtility.FindDeepChild(gameObject, "SolidColorContent");

            _gradientColorContent = AppUtility.FindDeepChild(gameObject, "GradientDataToggle");

            _materialContent = AppUtility.FindDeepChild(gameObject, "MaterialContent");

            _btnConfirmAll = AppUtility.FindDeepChild(gameObject, "ConfirmAllBtn").GetComponent<Button>();

            //初始化图表大小
            _sliderChartSize = AppUtility.FindDeepChild(gameObject, "ChartSizeSlider").GetComponent<Slider>();

        }

        private void Update()
        {

        }

        /// <summary>
        /// Instantiates the shared prefab under parent and zeroes its position relative to that
        /// parent.
        /// </summary>
        private GameObject CreateItem(Transform parent)
        {
            var item = GameObject.Instantiate(_itemPrefab, parent);
            item.transform.localPosition = Vector3.zero;
            return item;
        }

        private void InitSolidColor()
        {
            for (int i = 0; i < _solidColorList.Count; i++)
            {
                var item = CreateItem(_solidColorContent);
                item.GetComponent<Image>().color = _solidColorList[i];
            }
        }

        private void InitGradientColor()
        {
            for (int i = 0; i < _gradientColorList.Count; i++)
            {
                var item = CreateItem(_gradientColorContent);
                item.GetComponent<Image>().sprite = _gradientColorList[i];
            }
        }

        private void InitMaterialColor()
        {
            for (int i = 0; i < _materialList.Count; i++)
            {
                var item = CreateItem(_materialContent);
                // The prefab must carry a MeshRenderer, or GetComponent returns null and this
                // assignment throws.
                item.GetComponent<MeshRenderer>().material = _materialList[i];
            }
        }
        

    }
}
