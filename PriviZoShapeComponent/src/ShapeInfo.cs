/*
 * Loads shape configuration files through SVGAssetLoader and serves them as typed lists through
 * one lazily created instance. Creating the instance loads the shape group list and the shape list
 * at once. Arrow, dashed-line and color lists load on the first read that finds them empty, and
 * the style lists fill only when GetShapeStylePropertyData is called. Each file's text is cut down
 * to its JSON array before Newtonsoft.Json deserializes it. Lookups by basic type search the shape
 * list by id and fall back to null, None or an empty string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Utils;
using UnityEngine;

namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// 获取图形数据
    /// </summary>
    public class ShapeInfo
    {
        private static ShapeInfo _shapeInfo = null;

        /// <summary>
        /// 图形数据,以字典结构实例化
        /// key-id  value-list
        /// </summary>
        private readonly Dictionary<int, List<Shape>> _dicShape = new Dictionary<int, List<Shape>>();

        private List<Shape> _listShape;
        private List<ShapeGroup> _listShapeGroup;

        private ShapeInfo()
        {
        }

        public static ShapeInfo Instance
        {
            get
            {
                if (_shapeInfo == null)
                {
                    _shapeInfo = new ShapeInfo();
                    _shapeInfo.JsonStrToShapeGroupList(
                        ShapeInfo.ReadShapeJson("ShapeGroup.json"));
                    _shapeInfo.JsonStrToShapeList(
                        ShapeInfo.ReadShapeJson("Shape.json"));
                }

                return _shapeInfo;
            }
        }

        public bool Init()
        {
            return true;
        }

        /// <summary>
        /// 图形类型数据
        /// </summary>
        public List<ShapeGroup> ListShapeGroup
        {
            get
            {
                if (_listShapeGroup == null)
                {
                    JsonStrToShapeGroupList(ReadShapeJson("ShapeGroup.json"));
                }

                return _listShapeGroup;
            }
        }

        /// <summary>
        /// 图形数据
        /// </summary>
        public List<Shape> ListShape
        {
            get
            {
                if (_listShape == null)
                {
                    JsonStrToShapeList(ReadShapeJson("Shape.json"));
                }

                return _listShape;
            }
        }

        public List<DashedLineData> ListDashedLineData
        {
            get
            {
                // An empty list counts as not loaded, so a config that yields no entries is read
                // again on every access; the arrow and color lists behave the same way.
                if (_listDashedData.Count == 0)
                {
                    var jsonStr = ReadShapeJson("DashedConfig.json");
                    _listDashedData = JsonConvert.DeserializeObject<List<DashedLineData>>(jsonStr);
                }

                return _listDashedData;
            }
        }


        private List<ShapeArrowData> _listArrowData = new List<ShapeArrowData>();
        private List<DashedLineData> _listDashedData = new List<DashedLineData>();
        private List<ShapeStylePropertyData> _listStyle = new List<ShapeStylePropertyData>();
        private List<ShapeColor> _listShapeColor = new List<ShapeColor>();

        public List<ShapeArrowData> ListShapeArrow
        {
            get
            {
                if (_listArrowData.Count == 0)
                {
                    var arrowInfo = ReadShapeJson("ShapeArrow.json");
                    JsonStrToShapeArrow(arrowInfo);
                }

                return _listArrowData;
            }
        }

        public List<ShapeColor> ListShapeColor
        {
            get
            {
                if (_listShapeColor.Count == 0)
                {
                    var jsonstr = ReadShapeJson("ShapeColorHex.json");
                    _listShapeColor = JsonConvert.DeserializeObject<List<ShapeColor>>(jsonstr);
                }

                return _listShapeColor;
            }
        }


        /// <summary>
        /// 字典结构化的shape
        /// </summary>
        public Dictionary<int, List<Shape>> DicShape
        {
            get
            {
                // Each shape is added to the list for its groupId, which is created the first time
                // that id appears, so order within a group follows Shape.json.
                if (_dicShape.Count.Equals(0))
                {
                    for (int i = 0; i < ListShape.Count; i++)
                    {
                        var temShapeData = ListShape[i];
                        if (_dicShape.ContainsKey(temShapeData.groupId))
                        {
                            _dicShape[temShapeData.groupId].Add(temShapeData);
                            continue;
                        }

                        var temShapeList = new List<Shape>();
                        temShapeList.Add(temShapeData);
                        _dicShape.Add(temShapeData.groupId, temShapeList);
                    }
                }

                return _dicShape;
            }
        }


        /// <summary>
        /// 实时数据，获取Shape对应的StyleData
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, List<Shape>> GetShapeData()
        {
            // Rereads both files; DicShape is grouped from the new list only if the dictionary is
            // still empty.
            JsonStrToShapeList(ReadShapeJson("Shape.json"));
            JsonStrToShapeGroupList(ReadShapeJson("ShapeGroup.json"));
            return DicShape;
        }


        public void GetShapeStylePropertyData()
        {
            // Fills the style lists only on a call that finds ListStyle empty. Until that happens,
            // ListStyle, ListStyleOfLine and ListStyleOfRect are all empty.
            JsonStrToShapeStyle(ReadShapeJson("ShapeStyle.json"));
        }


        public List<ShapeStylePropertyData> ListStyleOfLine
        {
            get { return _listStyleOfLine; }
        }

        public List<ShapeStylePropertyData> ListStyleOfRect
        {
            get { return _listStyleOfRect; }
        }

        public List<ShapeStylePropertyData> ListStyle
        {
            get { return _listStyle; }
        }

        private readonly List<ShapeStylePropertyData> _listStyleOfLine
            = new List<ShapeStylePropertyData>();

        private readonly List<ShapeStylePropertyData> _listStyleOfRect
            = new List<ShapeStylePropertyData>();

        /// <summary>
        /// Strips the extension, so "Shape.json" loads the resource "Shape", and then keeps the
        /// array part. For text {"data":[{"id":1}]}, the segment after the first '[' is {"id":1}]};
        /// adding '[' in front and trimming trailing whitespace and braces gives [{"id":1}]. Empty
        /// or missing text returns an empty string. Text with no '[' makes the index access throw.
        /// </summary>
        private static string ReadShapeJson(string fileName)
        {
            string jsonStr = "";

            fileName = fileName.Split('.')[0];
            string strShapeInfo = SVGAssetLoader.LoadText(fileName);
            if (!string.IsNullOrEmpty(strShapeInfo))
            {
                jsonStr = "[" + strShapeInfo.Split('[')[1];
                jsonStr = jsonStr.TrimEnd().TrimEnd('}');
            }

            return jsonStr;
        }

        private void JsonStrToShapeGroupList(string jsonStr)
        {
            _listShapeGroup = JsonConvert.DeserializeObject<List<ShapeGroup>>(jsonStr);
        }

        private void JsonStrToShapeList(string jsonStr)
        {
            _listShape = new List<Shape>();
            _listShape = JsonConvert.DeserializeObject<List<Shape>>(jsonStr);
        }

        private void JsonStrToShapeStyle(string jsonStr)
        {
            // The empty check stops later calls from adding the same entries again to the line and
            // rect lists. Each style goes into exactly one of the two lists, chosen by isLine.
            if (_listStyle.Count == 0)
            {
                _listStyle = JsonConvert.DeserializeObject<List<ShapeStylePropertyData>>(jsonStr);
                for (int i = 0; i < _listStyle.Count; i++)
                {
                    var temData = _listStyle[i];
                    if (temData.isLine)
                        _listStyleOfLine.Add(temData);
                    else _listStyleOfRect.Add(temData);
                }
            }
        }

        private void JsonStrToShapeArrow(string jsonStr)
        {
            _listArrowData = JsonConvert.DeserializeObject<List<ShapeArrowData>>(jsonStr);
            for (int i = 0; i < _listArrowData.Count; i++)
            {
                var temData = _listArrowData[i];
                // Each arrow's enum type is set from its id right after loading.
                temData.arrowType = (ShapeArrowType) temData.id;
            }
        }

        /// <summary>
        /// 根据ID获取code
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Shape GetShape(ShapeBasicType type)
        {
            int shapeid = (int) type;
            // Searches the private list directly, which the Instance getter fills on creation; the
            // first entry whose id equals the enum's integer value is returned.
            for (int i = 0; i < _listShape.Count; i++)
            {
                if (_listShape[i].id == shapeid)
                {
                    return _listShape[i];
                }
            }

            return null;
        }

        public ShapeTypeGroup GetShapeGroup(ShapeBasicType type)
        {
            var temData = GetShape(type);
            if (temData == null)
                return ShapeTypeGroup.None;
            return temData.GroupType;
        }

        public string GetShapeSVGData(ShapeBasicType type)
        {
            var temData = GetShape(type);
            if (temData == null)
                return string.Empty;
            return temData.SvgContent;
        }
    }
}
