/*
 * Computes how far a cut mask may be resized or moved over a picture. Init caches the mask's SVG
 * image, the picture's Graphic and the minimum size from ImageCutManager. The max-limit path
 * projects both rectangles' corners to screen space and measures perpendicular distances from mask
 * corners to picture edges for the dragged handle. In ratio-locked modes it then trims width and
 * height through the ratio helpers. All results land in one shared CutBorderInfo struct, read
 * through CutBorder. Init must run first, since the mode, ratio and limit methods read the data
 * and graphics it caches.
 */
using UnityEngine;
using BasicOperation;
using GizmoManager = BasicOperation.GizmoManager;
using SVGImporter;
using UnityEngine.UI;

namespace PriviZo.ItemCut
{
    public class ImageCutMask : MonoBehaviour
    {       

        SVGImage _cutSvgImg;
        CutItemShape2D _cutShape;
        ItemImgCutData _cutData;     
        

        Graphic _image;
        

        //e_Width-> width is min
        public enum MinType{
            H,
            W
        }
        MinType _minType;

        /// <summary>
        /// Returns a copy of the struct, so changes a caller makes to the returned value do not
        /// reach this mask; only Init and the Caculate methods update the stored limits.
        /// </summary>
        public CutBorderInfo CutBorder { 
            get{ 
                return _cutBorder; 
            } 
        }


        public void Init(ItemImgCutData cutData, CutItemShape2D cutShape)
        {
            this._cutData = cutData;
            this._cutShape = cutShape;
            // Both lookups run only while the cached reference is null, so a later Init with a
            // different shape or model keeps the graphics found the first time.
            if (_cutSvgImg == null)
            {
                _cutSvgImg = _cutShape.Root.GetComponentInChildren<SVGImageContent>();
            }
            if (_image == null)
            {
                _image = _cutData.TransModel.GetComponent<Graphic>();
            }

            // Picks H when the shape is wider than tall and W otherwise, so a square shape gets W.
            _minType = _cutShape.Width > _cutShape.Height ? MinType.H : MinType.W;

            // Replaces the whole struct, clearing max, move and flag values from any earlier
            // calculation before the minimums are filled in.
            _cutBorder = new CutBorderInfo();

            _cutBorder.minWidthValue = ImageCutManager.Instance.CutLimitImageSize.x;
            _cutBorder.minHeightValue = ImageCutManager.Instance.CutLimitImageSize.y;



        }

        /// <summary>
        /// Any mode other than InProportion and ByShape allows side handles; those two return
        /// false, matching the e_InProportion case of GetScaleType.
        /// </summary>
        public bool CanAdjustSide()
        {
            if (this._cutData.CutMode == ImageCutMode.InProportion || this._cutData.CutMode == ImageCutMode.ByShape)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Computes only the max limits; minimums come from CaculateMinLimited. The gizmo object's
        /// name picks which handle's room is measured.
        /// </summary>
        public void CaculateMaxLimited(GameObject gizmoBallObj)
        {
            CaculateBorderMaxValue(_cutSvgImg.rectTransform,_image.rectTransform, gizmoBallObj);
        }

        /// <summary>
        /// Reloads the minimum size from ImageCutManager, the same two assignments Init makes,
        /// without touching max values or flags.
        /// </summary>
        public void CaculateMinLimited()
        {
            _cutBorder.minWidthValue = ImageCutManager.Instance.CutLimitImageSize.x;
            _cutBorder.minHeightValue = ImageCutManager.Instance.CutLimitImageSize.y;
        }

        /// <summary>
        /// Mirrors CanAdjustSide: the two modes that lock the side ratio return e_InProportion,
        /// which sends the max calculation into its ratio branches.
        /// </summary>
        public ImageCutMask.ScaleType GetScaleType()
        {
            if (_cutData.CutMode == ImageCutMode.InProportion || _cutData.CutMode == ImageCutMode.ByShape)
            {
                return ScaleType.e_InProportion;
            }
            return ScaleType.e_Free;
        }

        /// <summary>
        /// Derives a width from a height using the current proportion, e.g. InFourByThree with 300
        /// gives 400, and InOriginImage with a 1200 by 800 picture and 300 gives 450. Any
        /// proportion not listed returns 0.
        /// </summary>
        public float GetReultXValue(float yValue)
        {
            CutProportionType nType = _cutData.CutProportion;
            float result = 0f;
            switch (nType)
            {
                case CutProportionType.InFourByThree:
                    result = yValue * 4f / 3f;
                    break;
                case CutProportionType.InOneByOne:
                    result = yValue;
                    break;
                case CutProportionType.InOriginImage:
                    result = yValue * _cutData.ImgWidth / _cutData.ImgHeight;
                    break;
                case CutProportionType.InSixteenByNine:
                    result = yValue * 16f / 9f;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Scales the vertical handle direction so that, paired with GetRightDirection under the
        /// same enlarge flag, the two vectors' lengths stand in the width-to-height ratio.
        /// Enlarging shortens this vector (InSixteenByNine gives 9/16 of upDir, right kept);
        /// shrinking leaves it and lengthens the right vector by 16/9 instead. Unlisted proportions
        /// yield a zero vector.
        /// </summary>
        public Vector3 GetUpDirection(Vector3 upDir,bool enlarge = true)
        {
            Vector3 result = Vector3.zero;

            switch (_cutData.CutProportion)
            {
                case CutProportionType.InFourByThree:
                    result = enlarge ? upDir * 3f / 4f : upDir;
                    break;
                case CutProportionType.InOneByOne:
                    result = upDir;
                    break;
                case CutProportionType.InOriginImage:
                    // A landscape picture follows the same enlarge/shrink split; a portrait or
                    // square picture keeps upDir and leaves all scaling to GetRightDirection,
                    // which multiplies by width/height in both modes.
                    if (_cutData.ImgWidth > _cutData.ImgHeight)
                    {
                        result = enlarge ? upDir * _cutData.ImgHeight / _cutData.ImgWidth : upDir; 
                    }
                    else
                    {
                        result = upDir;
                    }
                    break;
                case CutProportionType.InSixteenByNine:
                    result = enlarge ? upDir * 9f / 16f : upDir;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Counterpart of GetUpDirection: with InFourByThree, enlarging keeps rightDir against an
        /// up vector of 3/4, while shrinking gives 4/3 of rightDir against an unscaled up vector,
        /// so both cases form a 4:3 pair.
        /// </summary>
        public Vector3 GetRightDirection(Vector3 rightDir, bool enlarge = true)
        {   
			Vector3 result = Vector3.zero;

			switch (_cutData.CutProportion)
			{
			case CutProportionType.InFourByThree:
				result = enlarge ? rightDir : rightDir * 4f / 3f;
				break;
			case CutProportionType.InOneByOne:
				result = rightDir;
				break;
			case CutProportionType.InOriginImage:
				if (_cutData.ImgWidth > _cutData.ImgHeight)
				{
					result = enlarge ? rightDir : rightDir * _cutData.ImgWidth / _cutData.ImgHeight;  
				}
				else
				{
					result = rightDir * _cutData.ImgWidth / _cutData.ImgHeight;  
				}
				break;
			case CutProportionType.InSixteenByNine:
				result = enlarge ? rightDir : rightDir * 16f / 9f;  
				break;
			default:
				break;
			}
			return result;
        }

        /// <summary>
        /// Inverse of GetReultXValue, height from width, e.g. InSixteenByNine with 320 gives 180;
        /// unlisted proportions return 0. The ratio branches of the max calculation alternate
        /// between the two to trim one side and rebuild the other.
        /// </summary>
        public float GetReultYValue(float xValue)
        {
            CutProportionType nType = _cutData.CutProportion;
            float result = 0f;
            switch (nType)
            {
                case CutProportionType.InFourByThree:
                    result = xValue * 3f / 4f;
                    break;
                case CutProportionType.InOneByOne:
                    result = xValue;
                    break;
                case CutProportionType.InOriginImage:
                    result = xValue * _cutData.ImgHeight / _cutData.ImgWidth;
                    break;
                case CutProportionType.InSixteenByNine:
                    result = xValue * 9f / 16f;
                    break;
                default:
                    break;
            }
            return result;
        }

        public void CaculateDragBorderOfMax(GizmoOperateDirection dragDirection)
        {
            RectTransform cutSvgImgRectTrans = _cutSvgImg.rectTransform;
            RectTransform cutImgRectTrans = _image.rectTransform;
        }


        /// <summary>
        /// rectTrans1 is the SVG image and rectTrans2 the picture. Both sets of corners go to
        /// screen space so distances can be measured in pixels.
        /// </summary>
        private void CaculateBorderMaxValue(RectTransform rectTrans1, RectTransform rectTrans2, GameObject gizmoBallObj)
        {
            // Resets the flags and sets canScale to true before measuring, so a false from a
            // previous run does not linger; the early return below is the only path here that
            // clears it.
            _cutBorder.InitCrossState();

            // Projects with CameraManager's main camera, whereas CaculateCutMaskMoveLimit uses
            // Camera.main.
            Camera cam = CameraManager.Instance.MainCam;

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order;
            // the a, b, c, d names and every index below follow it.
            Vector3[] cameraCorners = new Vector3[4];
            rectTrans1.GetWorldCorners(cameraCorners);
            Vector2 c_aPos = RectTransformUtility.WorldToScreenPoint(cam, cameraCorners[0]);
            Vector2 c_bPos = RectTransformUtility.WorldToScreenPoint(cam, cameraCorners[1]);
            Vector2 c_cPos = RectTransformUtility.WorldToScreenPoint(cam, cameraCorners[2]);
            Vector2 c_dPos = RectTransformUtility.WorldToScreenPoint(cam, cameraCorners[3]);

            Vector3[] calCorners = new Vector3[4];
            rectTrans2.GetWorldCorners(calCorners);
            Vector2 o_aPos = RectTransformUtility.WorldToScreenPoint(cam, calCorners[0]);
            Vector2 o_bPos = RectTransformUtility.WorldToScreenPoint(cam, calCorners[1]);
            Vector2 o_cPos = RectTransformUtility.WorldToScreenPoint(cam, calCorners[2]);
            Vector2 o_dPos = RectTransformUtility.WorldToScreenPoint(cam, calCorners[3]);

            // out of image mask border
            Vector2 screenSize = o_cPos - o_aPos;
            // When the picture's screen size, rounded to whole pixels, equals CutLimitImageSize on
            // both axes, scaling is switched off and the max values keep their old results.
            // Example: 200.4 by 149.6 rounds to 200 by 150 and stops here for a 200 by 150 limit.
            if (Mathf.RoundToInt(screenSize.x) == ImageCutManager.Instance.CutLimitImageSize.x && Mathf.RoundToInt(screenSize.y) == ImageCutManager.Instance.CutLimitImageSize.y)
            {
                _cutBorder.canScale = false;
                return;
            }

            // The picture's corners go in as imgPoints and the SVG's as maskPoints; the picture's
            // sizeDelta later converts pixel distances back to layout units.
            CaculateBorderMaxValue(new Vector2[]{ o_aPos, o_bPos, o_cPos, o_dPos }
            , new Vector2[]{ c_aPos, c_bPos, c_cPos, c_dPos }, gizmoBallObj, rectTrans2.sizeDelta);
        }

        /// <summary>
        /// Works entirely in screen pixels: each limit is the perpendicular distance from a mask
        /// corner to a picture edge line, so it still holds when the rectangles are rotated. An
        /// unknown gizmo name leaves both results at 0, which makes both max values 0.
        /// </summary>
        private void CaculateBorderMaxValue(Vector2[] imgPoints, Vector2[] maskPoints, GameObject gizmoBallObj, Vector2 maskSizeDelta)
        {
            // The picture's width is the distance from its bottom-right corner to its left edge,
            // and its height the distance from its bottom-left corner to its top edge; re_left and
            // re_up measure the mask the same way.
            float imgWidth = DistanceOfPointToVector(imgPoints[0], imgPoints[1], imgPoints[3]);
            float imgHeight = DistanceOfPointToVector(imgPoints[1], imgPoints[2], imgPoints[0]);

            float resultH = 0.0f;
            float resultW = 0.0f;

            float re_left = DistanceOfPointToVector(maskPoints[0], maskPoints[1], maskPoints[3]);
            float re_up = DistanceOfPointToVector(maskPoints[1], maskPoints[2], maskPoints[0]);

            string gizmoName = gizmoBallObj.name;
            // Free mode keeps width and height independent. Dragball0, 5 and 1 measure from the
            // mask's bottom up to the picture's top and from the picture's left edge to the mask's
            // right side. Dragball2 and 7 use the same top room and the distance from the mask's
            // left side to the picture's right edge. Dragball4 and 3 use the room from the mask's
            // top down to the picture's bottom plus the left-edge width. Dragball6 uses the bottom
            // and right edges.
            if (GetScaleType() == ScaleType.e_Free)
            {
                switch (gizmoName)
                {
                    case "Dragball0":
                    case "Dragball5":
                    case "Dragball1":
                        resultH = DistanceOfPointToVector(imgPoints[1], imgPoints[2], maskPoints[0]);
                        resultW = DistanceOfPointToVector(imgPoints[0], imgPoints[1], maskPoints[3]);
                        break;
                    case "Dragball2":
                    case "Dragball7":
                        resultH = DistanceOfPointToVector(imgPoints[1], imgPoints[2], maskPoints[0]);
                        resultW = DistanceOfPointToVector(imgPoints[2], imgPoints[3], maskPoints[0]);
                        break;
                    case "Dragball4":
                    case "Dragball3":
                        resultH = DistanceOfPointToVector(imgPoints[3], imgPoints[0], maskPoints[1]);
                        resultW = DistanceOfPointToVector(imgPoints[0], imgPoints[1], maskPoints[3]);
                        break;
                    case "Dragball6":
                        resultH = DistanceOfPointToVector(imgPoints[3], imgPoints[0], maskPoints[2]);
                        resultW = DistanceOfPointToVector(imgPoints[2], imgPoints[3], maskPoints[0]);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (gizmoName)
                {
                    case "Dragball0":
                        float xResultTemp_0 = DistanceOfPointToVector(imgPoints[1], imgPoints[0], maskPoints[3]);
                        float yResultTemp_0 = DistanceOfPointToVector(imgPoints[1], imgPoints[2], maskPoints[0]);

                        // Example at 4:3: a width room of 400 and a height room of 240 give a
                        // ratio height of 300, which is clamped to 240, and the width is rebuilt
                        // as 320.
                        resultW = xResultTemp_0;
                        resultH = GetReultYValue(xResultTemp_0);
                        // Takes the ratio-derived height from the free width, and lowers it to the
                        // free height if that is smaller, then rebuilds the width. If no clamp
                        // happens, resultW keeps the free width.
                        if (resultH > yResultTemp_0)
                        {
                            resultH = yResultTemp_0;
                            resultW = GetReultXValue(resultH);
                        }


                        break;
                    // Grows the height evenly above and below: the smaller of the top and bottom
                    // gaps counts twice and is added to the mask's height.
                    case "Dragball5":
                        float yResultTemp_1 = DistanceOfPointToVector(imgPoints[1], imgPoints[2], maskPoints[1]);
                        float yResultTemp_2 = DistanceOfPointToVector(imgPoints[3], imgPoints[0], maskPoints[0]);
                        float xResultTemp_1 = DistanceOfPointToVector(imgPoints[0], imgPoints[1], maskPoints[3]);

                        // Gaps of 1 px or less count as 0, so a mask touching either picture edge
                        // cannot grow vertically through this handle and keeps its current height.
                        yResultTemp_1 = yResultTemp_1 > 1 ? yResultTemp_1 : 0;
                        yResultTemp_2 = yResultTemp_2 > 1 ? yResultTemp_2 : 0;

                        // Example: gaps of 30 and 50 px with a 200 px mask give 260. At 16:9 the
                        // width is 462.2, and if the picture's left edge is only 400 px from the
                        // mask's bottom-right corner, the width drops to 400 and the height to
                        // 225.
                        resultH = Mathf.Min(yResultTemp_1, yResultTemp_2) * 2f + re_up;

                        resultW = GetReultXValue(resultH);

                        if (resultW > xResultTemp_1)
                        {
                            resultW = xResultTemp_1;
                            resultH = GetReultYValue(resultW);
                        }

                        break;
                    // Despite their names, yResultTemp_3 is the width room from the mask's left
                    // side to the picture's right edge, and xResultTemp_2 the height room up to
                    // the picture's top; width leads and height is trimmed to fit.
                    case "Dragball2":
                        float yResultTemp_3 = DistanceOfPointToVector(imgPoints[3], imgPoints[2], maskPoints[0]);
                        float xResultTemp_2 = DistanceOfPointToVector(imgPoints[1], imgPoints[2], maskPoints[0]);

                        resultW = yResultTemp_3;
                        resultH = GetReultYValue(yResultTemp_3);
                        if (resultH > xResultTemp_2)
                        {
                            resultH = xResultTemp_2;
                            resultW = GetReultXValue(resultH);
                        }
                        break;
                    // Same even vertical growth as Dragball5, but the width room is measured from
                    // the mask's bottom-left corner to the picture's right edge.
                    case "Dragball7":
                        float yResultTemp_4 = DistanceOfPointToVector(imgPoints[1], imgPoints[2], maskPoints[1]);
                        float yResultTemp_5 = DistanceOfPointToVector(imgPoints[3], imgPoints[0], maskPoints[0]);
                        float xResultTemp_3 = DistanceOfPointToVector(imgPoints[2], imgPoints[3], maskPoints[0]);

                        yResultTemp_4 = yResultTemp_4 > 1 ? yResultTemp_4 : 0;
                        yResultTemp_5 = yResultTemp_5 > 1 ? yResultTemp_5 : 0;

                        resultH = Mathf.Min(yResultTemp_4, yResultTemp_5) * 2f + re_up;
                        resultW = GetReultXValue(resultH);

                        if (resultW > xResultTemp_3)
                        {
                            resultW = xResultTemp_3;
                            resultH = GetReultYValue(resultW);
                        }
                        break;
                    // yResultTemp_6 is the width room from the mask's top-left corner to the
                    // picture's right edge, and xResultTemp_4 the height room from that corner
                    // down to the picture's bottom.
                    case "Dragball6":
                        float xResultTemp_4 = DistanceOfPointToVector(imgPoints[0], imgPoints[3], maskPoints[1]);
                        float yResultTemp_6 = DistanceOfPointToVector(imgPoints[2], imgPoints[3], maskPoints[1]);

                        resultW = yResultTemp_6;
                        resultH = GetReultYValue(yResultTemp_6);
                        if (resultH > xResultTemp_4)
                        {
                            resultH = xResultTemp_4;
                            resultW = GetReultXValue(resultH);
                        }
                        break;
                    // The width room runs from the picture's left edge to the mask's bottom-right
                    // corner, and the height room from the mask's top-left corner down to the
                    // picture's bottom.
                    case "Dragball4":
                        float xResultTemp_5 = DistanceOfPointToVector(imgPoints[0], imgPoints[3], maskPoints[1]);
                        float yResultTemp_7 = DistanceOfPointToVector(imgPoints[0], imgPoints[1], maskPoints[3]);

                        resultW = yResultTemp_7;
                        resultH = GetReultYValue(yResultTemp_7);
                        if (resultH > xResultTemp_5)
                        {
                            resultH = xResultTemp_5;
                            resultW = GetReultXValue(resultH);
                        }
                        break;
                    // Horizontal counterpart of Dragball5: the smaller of the left and right gaps,
                    // zeroed at 1 px or less, counts twice and is added to the mask's width. The
                    // height is then trimmed to the room below the mask's top.
                    case "Dragball3":
                        float xResultTemp_6 = DistanceOfPointToVector(imgPoints[0], imgPoints[1], maskPoints[0]);
                        float yResultTemp_8 = DistanceOfPointToVector(imgPoints[2], imgPoints[3], maskPoints[3]);
                        float xResultTemp_7 = DistanceOfPointToVector(imgPoints[3], imgPoints[0], maskPoints[1]);

                        xResultTemp_6 = xResultTemp_6 > 1 ? xResultTemp_6 : 0;
                        yResultTemp_8 = yResultTemp_8 > 1 ? yResultTemp_8 : 0;

                        resultW = Mathf.Min(yResultTemp_8, xResultTemp_6) * 2f + re_left;

                        resultH = GetReultYValue(resultW);

                        if (resultH > xResultTemp_7)
                        {
                            resultH = xResultTemp_7;
                            resultW = GetReultXValue(resultH);
                        }

                        break;
                    // Same even horizontal growth as Dragball3, with the height trimmed to the
                    // room from the mask's bottom up to the picture's top.
                    case "Dragball1":
                        float xResultTemp_8 = DistanceOfPointToVector(imgPoints[0], imgPoints[1], maskPoints[0]);
                        float yResultTemp_9 = DistanceOfPointToVector(imgPoints[2], imgPoints[3], maskPoints[3]);
                        float xResultTemp_9 = DistanceOfPointToVector(imgPoints[1], imgPoints[2], maskPoints[0]);

                        xResultTemp_8 = xResultTemp_8 > 1 ? xResultTemp_8 : 0;
                        yResultTemp_9 = yResultTemp_9 > 1 ? yResultTemp_9 : 0;

                        resultW = Mathf.Min(yResultTemp_9, xResultTemp_8) * 2f + re_left;

                        resultH = GetReultYValue(resultW);

                        if (resultH > xResultTemp_9)
                        {
                            resultH = xResultTemp_9;
                            resultW = GetReultXValue(resultH);
                        }
                        break;
                    default:
                        break;
                }
            }

            //Gizmo BorderValue    
            _cutBorder.widthMaxValue = maskSizeDelta.x * resultW / imgWidth;
            // Like the width above, the height converts from pixels by the picture's sizeDelta per
            // screen pixel: a sizeDelta height of 600 shown 300 px tall turns 120 px of room into
            // 240.
            _cutBorder.heightMaxValue = maskSizeDelta.y * resultH / imgHeight;

            // Floors both limits to whole units, so 240.9 becomes 240 and a limit never rounds
            // past the measured room.
            _cutBorder.widthMaxValue = Mathf.FloorToInt(_cutBorder.widthMaxValue);
            _cutBorder.heightMaxValue = Mathf.FloorToInt(_cutBorder.heightMaxValue);

            Debug.LogWarning("widthMaxValue*"+_cutBorder.widthMaxValue+ " heightMaxValue:"+ _cutBorder.heightMaxValue);
        }

        /// <summary>
        /// Gives the perpendicular distance from p to the infinite line through startPoint and
        /// endPoint, using the line form A·x + B·y + C = 0. Example: start (0,0), end (0,10) and p
        /// (3,5) give A=10, B=0, C=0, D=10 and a distance of 3. Points beyond the segment's ends
        /// still measure against the extended line. The two ends must differ, since D is their
        /// distance.
        /// </summary>
        private float DistanceOfPointToVector(Vector2 startPoint, Vector2 endPoint, Vector2 p)
        {
            float A = endPoint.y - startPoint.y;
            float B = startPoint.x - endPoint.x;
            float C = endPoint.x * startPoint.y - startPoint.x * endPoint.y;

            float D = Mathf.Sqrt(A * A + B * B);

            return Mathf.Abs((A * p.x + B * p.y + C) / D);
        }

        /// <summary>
        /// position X/Y cannot greater than 0
        /// </summary>
        public void CaculateCutMaskMoveLimit()
        {
            RectTransform imgMaskRectTrans = _image.rectTransform;
            // Takes the move limits for the SVG image's parent rect, not the SVG image itself,
            // expressed in the picture's local space.
            RectTransform svgRectTrans = _cutSvgImg.transform.parent.GetComponent<RectTransform>();

            //imgMask
            Vector3[] imgCorners = new Vector3[4];
            imgMaskRectTrans.GetWorldCorners(imgCorners);
            // o2, o3, o4 and o1 hold the bottom-left, top-left, top-right and bottom-right
            // corners; the svgImg names follow the same numbering.
            Vector2 o2CornerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, imgCorners[0]);
            Vector2 o3CornerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, imgCorners[1]);
            Vector2 o4CornerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, imgCorners[2]);
            Vector2 o1CornerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, imgCorners[3]);

            //cutImg
            Vector3[] svgImgCorners = new Vector3[4];
            svgRectTrans.GetWorldCorners(svgImgCorners);
            Vector2 svgImg2CornerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, svgImgCorners[0]);
            Vector2 svgImg3CornerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, svgImgCorners[1]);
            Vector2 svgImg4CornerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, svgImgCorners[2]);
            Vector2 svgImg1CornerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, svgImgCorners[3]);

            // Converts each screen point back into the picture's local space, overwriting the
            // screen value in place; from here on all eight points share one coordinate system.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMaskRectTrans, o1CornerPos, Camera.main, out o1CornerPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMaskRectTrans, o2CornerPos, Camera.main, out o2CornerPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMaskRectTrans, o3CornerPos, Camera.main, out o3CornerPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMaskRectTrans, o4CornerPos, Camera.main, out o4CornerPos);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMaskRectTrans, svgImg1CornerPos, Camera.main, out svgImg1CornerPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMaskRectTrans, svgImg2CornerPos, Camera.main, out svgImg2CornerPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMaskRectTrans, svgImg3CornerPos, Camera.main, out svgImg3CornerPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMaskRectTrans, svgImg4CornerPos, Camera.main, out svgImg4CornerPos);

            // Each limit is the anchored position shifted by the local offset between matching
            // corners. Example: anchoredPosition (10, 0), picture bottom-left (-200, -150) and
            // parent bottom-left (-180, -100) give (-10, -50).
            _cutBorder.moveCriticalValue_Bl = svgRectTrans.anchoredPosition + o2CornerPos - svgImg2CornerPos;
            _cutBorder.moveCriticalValue_Br = svgRectTrans.anchoredPosition + o1CornerPos - svgImg1CornerPos;
            _cutBorder.moveCriticalValue_Tl = svgRectTrans.anchoredPosition + o3CornerPos - svgImg3CornerPos;
            _cutBorder.moveCriticalValue_Tr = svgRectTrans.anchoredPosition + o4CornerPos - svgImg4CornerPos;
        }


		/// <summary>
		/// Single shared limits record; Init replaces it and the calculation methods write into it
		/// field by field.
		/// </summary>
		CutBorderInfo _cutBorder;

		/// <summary>
		/// A value type, so what CutBorder hands out is a snapshot. Max width and height are in the
		/// picture's sizeDelta units, the four move values are anchored positions, and the min
		/// values come from ImageCutManager.
		/// </summary>
		public struct CutBorderInfo
		{
			//get caculate value for limit image move
			public float widthMaxValue;
			public float heightMaxValue;

			public Vector2 moveCriticalValue_Bl;
			public Vector2 moveCriticalValue_Tl;
			public Vector2 moveCriticalValue_Tr;
			public Vector2 moveCriticalValue_Br;


			//get caculate value for limit image Scale
			public bool widthInMinLimit;
			public bool heigtInMinLimit;

			public float minHeightValue;
			public float minWidthValue;
			public bool canScale;

			/// <summary>
			/// Clears only the two min-limit flags and re-enables scaling; max, min and move values
			/// keep their last results.
			/// </summary>
			public void InitCrossState()
			{
				this.widthInMinLimit = false;
				this.heigtInMinLimit = false;
				this.canScale = true;
			}
		}

		/// <summary>
		/// GetScaleType returns only e_Free or e_InProportion; e_None is the default value of an
		/// unset ScaleType.
		/// </summary>
		public enum ScaleType
		{
			e_None=0,
			e_Free,
			e_InProportion
		}
		UnityEngine.Transform rightExpandDlg;
    }

}
