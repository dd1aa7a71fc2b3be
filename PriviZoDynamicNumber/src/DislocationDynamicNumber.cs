/*
 * Shows a number as a row of digit text objects that roll vertically from all zeros to the end
 * value, with even columns moving up and odd columns moving down. SetData and ShowStartText show a
 * zero string as long as the end value. Play splits the end value into one column per digit, gives
 * each column an empty parent holding a visible digit and an incoming digit, and drives each
 * parent with its own DislocationAnimation. A master DOTween timer of _data.time ends the play by
 * replacing every column with one text of the end value. The per-column arrays are filled by Play
 * and cleared by RestData, so they only hold data during a play.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using PriviZo.FlyingText3D;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace PriviZo.DynamicNumber {
    public sealed class DislocationDynamicNumber : DynamicNumber {
        private BoxCollider _boxCollider = null;
        /// <summary>
        /// Indexed from the rightmost character of the end value, so index 0 is the last digit;
        /// every start digit is 0.
        /// </summary>
        private int[] _startNumbers;
        private int[] _endNumbers;
        /// <summary>
        /// The digit currently shown in each column, and the incoming digit that the column rolls
        /// into; the two swap roles as the column moves.
        /// </summary>
        private GameObject[] _showingObj;
        private GameObject[] _willShowObj;
        /// <summary>
        /// Vertical distance of one digit step; the targets, the positions and the digit index of
        /// every column are all measured in it.
        /// </summary>
        private float _wordHeight;
        /// <summary>
        /// Master timer whose completion ends the play; Pause, Resume and Stop use it to tell
        /// whether a play is running.
        /// </summary>
        private Tween _tweener;
        /// <summary>
        /// Empty per-column parents that the column animations move; their digits sit inside them.
        /// </summary>
        private List<GameObject> _animationObj = new List<GameObject>();
        private DislocationAnimation[] _animations = null;
        /// <summary>
        /// Total stagger in seconds, spread across the columns so that each column to the left
        /// stops a little earlier than the one to its right.
        /// </summary>
        private const float StopAheadTime = 0.5f;

        public override void SetData(DynamicNumberData data) {
            base.SetData(data);

            // Reuses an existing collider or adds one; UpdateCollider later resizes it to match
            // the shown text.
            _boxCollider = GetComponent<BoxCollider>();
            if (_boxCollider == null) {
                _boxCollider = gameObject.AddComponent<BoxCollider>();
            }

            ShowStartText();
        }

        public override void ShowStartText() {
            Stop();
            DestroyDNChild();
            CreateNumbers();
        }

        /// <summary>
        /// Sizes this object's collider from the last child's collider multiplied by that child's
        /// scale. CreateText disables child colliders, but their size is still read here.
        /// GetRealSize can then enlarge the size to the text's minimum size.
        /// </summary>
        public override void UpdateCollider() {
            if (transform.childCount > 0) {
                Transform child = transform.GetChild(transform.childCount - 1);
                BoxCollider childCollider = child.GetComponent<BoxCollider>();
                if (childCollider != null) {
                    Vector3 size = childCollider.size;
                    Vector3 scale = child.localScale;
                    size.x *= scale.x;
                    size.y *= scale.y;
                    size.z *= scale.z;
                    _boxCollider.size = GetRealSize(childCollider.GetComponent<TextObjectInfo>(), size);
                }
            }
        }

        public override void Play() {
            Stop();
            DestroyDNChild();
            // Must run before the rest of Play because it fills the digit arrays and _wordHeight,
            // which the placement and the targets below read.
            CreateNumbersSplitText();
            if (IsValid()) {
                aniState = AnimationState.Play;
                _willShowObj = new GameObject[_startNumbers.Length];
                for (int i = 0; i < _startNumbers.Length; i++) {
                    // Placeholder text; the real digit is written by OnOneNumberAnimationUpdate
                    // once the column starts moving.
                    _willShowObj[i] = CreateText("1", null);
                }

                // Places each incoming digit one word height below an up-moving column or above a
                // down-moving one, and applies a culling ratio of 1 to it.
                SortWillShowingGameObjectPosition(_willShowObj);

                for (int i = 0; i < _showingObj.Length; i++) {
                    // The empty parent is placed where the digit was, and the digit is moved to
                    // local zero inside it. The incoming digit keeps its world position, so it
                    // ends up at local (0, ±word height) and moves with the column.
                    GameObject empty = new GameObject(i.ToString());
                    empty.transform.SetParent(transform, false);
                    empty.transform.localPosition = _showingObj[i].transform.localPosition;
                    _showingObj[i].transform.SetParent(empty.transform, false);
                    _showingObj[i].transform.localPosition = Vector3.zero;
                    _animationObj.Add(empty);
                    _willShowObj[i].transform.SetParent(empty.transform, true);
                }

                float time = 0;
                // Tweens a throwaway float over _data.time; only its timing and its OnComplete
                // callback matter.
                _tweener = DOTween.To(() => time, x => time = x, _data.time, _data.time).OnComplete(OnAnimationComplete);
                // For 4 digits this gives 0.5 / 3 ≈ 0.167 s between neighbouring columns. With one
                // digit it is 0 and every column uses the full time.
                float durationCha = _showingObj.Length >= 2 ? StopAheadTime / (_showingObj.Length - 1) : 0;
                _animations = new DislocationAnimation[_animationObj.Count];

                //开始时间 _data.time - durationCha * n
                int initTime   = 10; //起始数字，确保急动画开始的时候，向上或者向下至少有一个周期，确保动画的连续性
                for (int n = 0; n < _animationObj.Count; n++) {
                    // Because every start digit is 0, this equals the end digit. A 0 becomes 10 so
                    // that the column still rolls one full round.
                    int cycleCount = Mathf.Abs(_endNumbers[n] - _startNumbers[n]);
                    if (cycleCount == 0) {
                        cycleCount = 10;
                    }

                    // Example with 4 digits and time 2: column 3 gets 2 − 0.167 × 3 = 1.5 s. With
                    // time 0.4 the stagger is halved: column 3 gets 0.4 − 0.167 × 3 × 0.5 = 0.15
                    // s.
                    float moveTime = _data.time;
                    if (durationCha > 0) {
                        if (_data.time > StopAheadTime) {
                            moveTime = _data.time - durationCha * n;
                        }
                        else {
                            moveTime = _data.time - durationCha * n * StopAheadTime;
                        }
                    }

                    int defaultStart = 1;
                    // Longer plays add extra full rounds. With time 3.5 the value is 3 /
                    // Range(1.5, 2), which floors to 1 or 2, so the number of rounds varies at
                    // random from play to play.
                    if (_data.time > StopAheadTime) {
                        //如果数据>0.5，那就加速数字循环
                        defaultStart = Mathf.Max(1, Mathf.FloorToInt((_data.time - StopAheadTime) / UnityEngine.Random.Range(1.5f, 2)));
                    }

                    // For end digit 7 and defaultStart 1 this is 7 + 10 = 17 steps. The column
                    // lands on index 17, and the update shows 17 % 10 = 7, the end digit.
                    int cycleIndex = cycleCount + defaultStart * initTime;
                    // Even columns (0 is the rightmost) move up with positive targets, odd columns
                    // move down with negative ones.
                    bool isMoveUp = n % 2 == 0;
                    _animations[n] = new DislocationAnimation();
                    _animations[n].SetData(new DislocationAnimationData() {
                        tran = _animationObj[n].transform,
                        moveTime = moveTime,
                        targetYPosition = isMoveUp ? _wordHeight * cycleIndex : -_wordHeight * cycleIndex,
                        ease = Ease.InOutQuad,
                        isMoveUp = isMoveUp,
                        showingText = _showingObj[n].GetComponentInChildren<TextObjectInfo>(),
                        willShowText = _willShowObj[n].GetComponentInChildren<TextObjectInfo>(),
                        workHeight = _wordHeight
                    });
                    // The update callback rewrites the digits as the column passes each step.
                    // Without it the column would show only the two digits it started with.
                    _animations[n].onUpdate.AddListener(OnOneNumberAnimationUpdate);
                    _animations[n].Play();
                }
            }
        }

        public override void Pause() {
            // Does nothing unless the master timer is running, so calling it twice or calling it
            // after the play has ended has no effect.
            if (_tweener != null && _tweener.IsPlaying()) {
                aniState = AnimationState.Pause;
                _tweener.Pause();
                if (_animations != null) {
                    for (int i = 0; i < _animations.Length; i++) {
                        _animations[i].Pause();
                    }
                }
            }
        }

        public override void Resume() {
            if (_tweener != null && !_tweener.IsPlaying()) {
                aniState = AnimationState.Play;
                // TogglePause resumes the timer because the check above already knows it is
                // paused; the column animations resume through GoOn.
                _tweener.TogglePause();
                if (_animations != null) {
                    for (int i = 0; i < _animations.Length; i++) {
                        _animations[i].GoOn();
                    }
                }
            }
        }

        public override void Stop() {
            // Pauses the columns first, then kills the timer without completing it, so
            // OnAnimationComplete is not called and onPlayStop fires instead of onPlayOver.
            Pause();
            if (_tweener != null) {
                aniState = AnimationState.Stop;
                _tweener.Kill(false);
                // The zero display is rebuilt only while the object is active. When inactive,
                // OnEnable calls Stop again only if the state is not already Stop.
                if (gameObject.activeInHierarchy) {
                    DestroyDNChild();
                    CreateNumbers();
                }

                RestData();
                onPlayStop?.Invoke(_data);
            }
        }

        private void OnEnable() {
            // Clears a play left paused by OnDisable, so re-enabling always starts from the zero
            // display.
            if (aniState != AnimationState.Stop) {
                this.Stop();
            }
        }

        private void OnDisable() {
            if (aniState == AnimationState.Play) {
                Pause();
            }
        }

        /// <summary>
        /// Runs when the master timer finishes. It clears the columns and shows one text of the
        /// whole end value; since RestData nulls _tweener, a later Stop is a no-op.
        /// </summary>
        private void OnAnimationComplete() {
            aniState = AnimationState.Stop;
            RestData();
            DestroyDNChild();
            CreateText(_data.endValue, null);
            onPlayOver.Invoke(_data);
        }

        /// <summary>
        /// Builds one "0" text per digit and places them in a row centred on x = 0; the parsed end
        /// digits only affect the animation targets.
        /// </summary>
        private void CreateNumbersSplitText() {
            if (IsValid()) {
                string endValue = this._data.endValue;
                if (endValue.Length > 0) {
                    _startNumbers = new int[endValue.Length];
                    _endNumbers = new int[endValue.Length];
                    _showingObj = new GameObject[endValue.Length];
                    for (int i = 0; i < _endNumbers.Length; i++) {
                        _startNumbers[i] = 0;
                        // The reversed index makes _endNumbers[0] the last character. A non-digit
                        // character is logged, and TryParse leaves that entry as 0.
                        if (!int.TryParse(endValue[endValue.Length - 1 - i].ToString(), out _endNumbers[i])) {
                            Debug.LogError("DislocationDynamicNumber: endValue contain non digital text. endValue is " + endValue);
                        }

                        _showingObj[i] = CreateText("0", null);
                    }

                    SharpFontInfo fontInfo = FlyingText.GetFont(_data.textInfo.richInfo.fontFamilyName, true);
                    if (fontInfo != null) {
                        // The word height is the font's line height converted from font units to
                        // the text size, for example 1.2 × (0.5 / 1) = 0.6.
                        float scale = (_data.textInfo.richInfo.size / fontInfo.unitsPerEM);
                        _wordHeight = fontInfo.lineHeight * scale;
                    }
                    else {
                        // Without a font, falls back to the rendered height of the first digit.
                        _wordHeight = _showingObj[0].GetComponent<TextObjectInfo>().realHeight;
                    }
                    SortShowingGameObjectPosition(_showingObj);
                }
                else {
                    Debug.LogError("DislocationDynamicNumber: endValue is invalid. endValue is " + endValue);
                }
            }
            else {
                Debug.LogError("DislocationDynamicNumber: DynamicNumber value is null.");
            }
        }

        /// <summary>
        /// Shows a string of zeros as long as the end value. StringBuilder.Append(0) appends the
        /// character "0". The collider is updated even when the end value is empty.
        /// </summary>
        private void CreateNumbers() {
            if (IsValid()) {
                if (_data.endValue.Length > 0) {
                    StringBuilder init = new StringBuilder(0);
                    for (int i = 0; i < _data.endValue.Length; i++) {
                        init.Append(0);
                    }
                    CreateText(init.ToString(), null);
                }
                UpdateCollider();
            }
        }

        /// <summary>
        /// Ends and destroys every column animation and empties every per-play array. Afterwards
        /// Pause, Resume and Stop see no timer and do nothing.
        /// </summary>
        private void RestData() {
            if (_animations != null) {
                for (int i = 0; i < _animations.Length; i++) {
                    _animations[i].Destroy();
                }
            }

            _animations = null;
            _tweener = null;
            _showingObj = null;
            _willShowObj = null;
            _startNumbers = null;
            _endNumbers = null;
            _animationObj.Clear();
        }

        private void OnOneNumberAnimationUpdate(DislocationAnimation animation, DislocationAnimationData aniData) {
            int factor, index;
            // The index counts how many word heights the column has moved. Up-moving columns have
            // positive y and use the ceiling; down-moving columns floor the negative y and take
            // its absolute value.
            if (aniData.isMoveUp) {
                factor = -1;
                index = Mathf.CeilToInt(aniData.tran.localPosition.y / _wordHeight);
            }
            else {
                factor = 1;
                index = Mathf.Abs(Mathf.FloorToInt(aniData.tran.localPosition.y / _wordHeight));
            }

            // Even indices are written into the showing slot and odd indices into the incoming
            // slot, so the two objects leapfrog step by step. Example moving up with the column at
            // y = 2.3 × height: index 3 is odd, so the incoming slot shows "3" at −3 × height and
            // the showing slot is snapped to −2 × height.
            if (index % 2 == 0) {
                // The text is rebuilt only when the index changes, not on every frame.
                if (aniData.showingIndex != index) {
                    aniData.showingIndex = index;
                    TextObjectInfo info = aniData.showingText;
                    TextInfo param = TextInfo.ParseTextInfo(info);
                    param.paragraphInfo = null;
                    //数值显示在正中的shadow，描边，正文文字皆与刚开始播放的时候相同，唯一的差别就是数值不同
                    param.text = (index % 10).ToString();
                    FlyingText.GetObject(info.gameObject, null, param, false);
                    // The parent has moved by index × height in the opposite direction, so this
                    // position lands the new digit in the centre of view; the partner object is
                    // kept one step behind it.
                    info.transform.localPosition = new Vector3(0, index * _wordHeight * factor, 0);
                    aniData.willShowText.transform.localPosition = info.transform.localPosition + new Vector3(0, -factor * _wordHeight, 0);
                    // Re-evaluates the culling now that both digits have moved.
                    animation.SetCullingByPosition();
                }
            }
            else {
                if (aniData.willShowingIndex != index) {
                    aniData.willShowingIndex = index;
                    TextObjectInfo info = aniData.willShowText;
                    TextInfo param = TextInfo.ParseTextInfo(info);
                    param.paragraphInfo = null;
                    //数值显示在正中的shadow，描边，正文文字皆与刚开始播放的时候相同，唯一的差别就是数值不同
                    param.text = (index % 10).ToString();
                    FlyingText.GetObject(info.gameObject, null, param, false);
                    info.transform.localPosition = new Vector3(0, index * _wordHeight * factor, 0);
                    aniData.showingText.transform.localPosition = info.transform.localPosition + new Vector3(0, -factor * _wordHeight, 0);
                    animation.SetCullingByPosition();
                }
            }

            // Fires on every column update, so with several columns it fires several times per
            // frame.
            onPlayUpdate?.Invoke(_data);
        }

        /// <summary>
        /// Centres the row on x = 0 with index 0 on the right. Example with widths 1 and 2: half is
        /// 1.5, so index 0 sits at 1.0 and index 1 at −0.5, and the row spans −1.5 to 1.5.
        /// </summary>
        private void SortShowingGameObjectPosition(GameObject[] objs) {
            if (objs == null || objs.Length == 0) return;
            float realTotalWidth = 0;
            float[] realWidths = new float[objs.Length];
            for (int i = 0; i < objs.Length; i++) {
                realWidths[i] = objs[i].GetComponent<TextObjectInfo>().realWidth;
                realTotalWidth += realWidths[i];
            }

            float half = realTotalWidth * 0.5f;
            float widthHadAdd = 0;
            for (int i = 0; i < objs.Length; i++) {
                objs[i].transform.localPosition = new Vector3(half - widthHadAdd - realWidths[i] * 0.5f, 0, 0);
                widthHadAdd += realWidths[i];
            }
        }

        private void SortWillShowingGameObjectPosition(GameObject[] willShow) {
            if (willShow == null || willShow.Length == 0) return;
            float realTotalWidth = 0;
            float[] realWidths = new float[willShow.Length];
            float[] realHeights = new float[willShow.Length];
            for (int i = 0; i < willShow.Length; i++) {
                realWidths[i] = willShow[i].GetComponent<TextObjectInfo>().realWidth;
                realHeights[i] = willShow[i].GetComponent<TextObjectInfo>().realHeight;
                realTotalWidth += realWidths[i];
                DynamicNumberUtility.CullingGameObject(willShow[i], false, 1);
            }

            float half = realTotalWidth * 0.5f;
            float widthHadAdd = 0;
            for (int i = 0; i < willShow.Length; i++) {
                bool isMoveUp = i % 2 == 0;
                // Uses the same x layout as the shown digits, offset by one word height against
                // each column's direction of travel; _wordHeight must already be set.
                willShow[i].transform.localPosition = new Vector3(half - widthHadAdd - realWidths[i] * 0.5f, isMoveUp ? -_wordHeight : _wordHeight, 0);
                widthHadAdd += realWidths[i];
            }
        }

        public override void DestroyDNChild() {
            // Destroys every descendant that carries TextObjectInfo. Object.Destroy is deferred to
            // the end of the frame, so the children still exist right after this call.
            var childs = GetComponentsInChildren<TextObjectInfo>();
            for (int i = 0; i < childs.Length; i++) {
                Object.Destroy(childs[i].gameObject);
            }
        }
    }
}
