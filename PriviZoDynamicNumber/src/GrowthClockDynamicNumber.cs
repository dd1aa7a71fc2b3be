/*
 * Animates a number counting from a start value to an end value over a fixed time, shown as a flip
 * clock. Play drives a linear DOTween float from zero to the duration. Each update rescales the
 * number and works out the current integer and the next one. When the current integer changes, it
 * rebuilds the digit objects and starts a ClockAnimation for each digit slot whose character
 * changes. Digits are right-aligned in a row as wide as the longer value string and are recycled
 * through a small pool. Stop, tween completion and the enable/disable callbacks return the shared
 * fields to idle, and the collider and optional panel are resized after each change.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using PriviZo.FlyingText3D;
using System.Linq;
using System;

namespace PriviZo.DynamicNumber
{
    public sealed class GrowthClockDynamicNumber : DynamicNumber
    {
        /// <summary>
        /// Z scale given to every panel; panels are unit quads, so the x and y of their scale are
        /// their width and height.
        /// </summary>
        private const float PanelZScale = 1.0f;
        /// <summary>
        /// Extra gap along z between the flip pieces and the text, added on top of half the text or
        /// collider depth.
        /// </summary>
        private const float PnaleZPositionOffset = 0.08f;
 
        private BoxCollider _boxCollider = null;
        private GameObject _upTextObj;
        private GameObject _downTextObj;
        private GameObject _clockNumber;
        /// <summary>
        /// Running flip animations keyed by digit slot, counted from the left of a row _maxWordNum
        /// wide; entries stay until ResetData clears the table, though animationTran is nulled when
        /// a flip ends.
        /// </summary>
        private Dictionary<int, ClockAnimation> _dicAnimation = new Dictionary<int, ClockAnimation>();
        private Tween _tweener;
        private decimal _startVal;
        private decimal _endVal;
        /// <summary>
        /// Widest digit advance and the line height in local units, from CalcWordMaxSize; slot
        /// positions and collider sizes are multiples of these.
        /// </summary>
        private float _maxWordWidth;
        private float _maxWordHeight;
        /// <summary>
        /// Seconds each integer value stays shown during a run.
        /// </summary>
        private float _intervalTime = 0.01f;
        /// <summary>
        /// Tween time below which an update only rescales and resizes, without recalculating the
        /// value.
        /// </summary>
        private float _checkTime = 0f;
        /// <summary>
        /// Slot index to the character on the front face of that slot's flip piece, refilled on
        /// each value change.
        /// </summary>
        private Dictionary<int, char> _flipWordInfo = new Dictionary<int, char>();

        /// <summary>
        /// Last integer shown as the current value, so updates that land on the same integer skip
        /// the rebuild.
        /// </summary>
        private decimal _prevDownValue = decimal.MinusOne;
        /// <summary>
        /// Length of the longer of the start and end strings, the width of the slot frame used by
        /// the flip keys.
        /// </summary>
        private int _maxWordNum = 0;
        /// <summary>
        /// Slots used by the value now shown: the longer of the current and next strings.
        /// </summary>
        private int _currentShowingTextCount = 0;
        /// <summary>
        /// Inactive, unparented digit objects waiting to be reused; taken from the front.
        /// </summary>
        private List<GameObject> _poolsText = new List<GameObject>();
        /// <summary>
        /// Panel behind the whole number, only kept while no background effect is set.
        /// </summary>
        private Transform _panel = null;
        /// <summary>
        /// Text settings for the flip pieces: half the number's depth and no paragraph info.
        /// </summary>
        private TextInfo _flipWordTextInfo = null;

        /// <summary>
        /// Makes sure a BoxCollider exists before ShowStartText, since UpdateCollider writes its
        /// size.
        /// </summary>
        public override void SetData(DynamicNumberData data)
        {
            base.SetData(data);

            _boxCollider = GetComponent<BoxCollider>();
            if (_boxCollider == null)
            {
                _boxCollider = gameObject.AddComponent<BoxCollider>();
            }
            ShowStartText();
        }

        /// <summary>
        /// Stops any run, destroys the tracked children and lays out the idle start value again.
        /// </summary>
        public override void ShowStartText()
        {
            Stop();
            DestroyDNChild();
            CreateStartText();
        }

        /// <summary>
        /// Sizes this object's collider, and the panel when there is one, from the digit metrics
        /// rather than from the built meshes.
        /// </summary>
        public override void UpdateCollider()
        {
            if (_upTextObj != null)
            {
                var textInfo = _upTextObj.GetComponentInChildren<TextObjectInfo>();
                // Only the z depth is taken from the first text piece's own collider; x and y are
                // rebuilt from the slot width and height.
                var boxCollider = textInfo.gameObject.GetComponent<BoxCollider>();
                var size = boxCollider.size;
                // _currentShowingTextCount是靠阅读逻辑得来的, 并不复杂, 不用判断它的值也行
                // 不过要判断 _data.startValue.Length是因为, 可能出现闲置时与播放后的文本长度不同的情况
                if (aniState == AnimationState.Stop)
                {
                    // While stopped, the collider covers the larger of the start and end layouts.
                    // Example: start "99" at scale 1 and end "100" at scale 2, with digit width 1
                    // and no padding, give x = max(2, 6) = 6.
                    var maxLength = Mathf.Max(_data.startValue.Length * _maxWordWidth * _data.startScale + _data.textInfo.padding.Horizontal,
                    _data.endValue.Length * _maxWordWidth * _data.endScale + _data.textInfo.padding.Horizontal);
                    size.x = maxLength;
                    size.y = Mathf.Max(_maxWordHeight * _data.startScale + _data.textInfo.padding.Vertical, _maxWordHeight * _data.endScale + _data.textInfo.padding.Vertical);
                    size.z *= Mathf.Max(_data.startScale, _data.endScale);
                    _boxCollider.size = GetRealSize(textInfo, size);
                }
                else
                {
                    // While running, the size follows the live scale and the number of slots shown
                    // now.
                    var scale = _upTextObj.transform.localScale;
                    size.x = (_currentShowingTextCount * _maxWordWidth * scale.x) + _data.textInfo.padding.Horizontal;
                    size.y = (_maxWordHeight * scale.y) + _data.textInfo.padding.Vertical;
                    size.z *= scale.z;
                    _boxCollider.size = GetRealSize(textInfo, size);
                }

                // The panel is a unit quad, so its scale is its size: slots times digit width
                // times scale, plus padding.
                if (_panel != null)
                {
                    var upScale = _upTextObj.transform.localScale;
                    _panel.localScale = new Vector3((_currentShowingTextCount * _maxWordWidth * upScale.x) + _data.textInfo.padding.Horizontal, _maxWordHeight * upScale.y + _data.textInfo.padding.Vertical, PanelZScale);
                }
            }
        }

        public override void Play()
        {
            // Stop first to kill a running tween and clear the flip table and pool before the new
            // run.
            Stop();

            this.aniState = AnimationState.Play;
            CalcWordMaxSize();
            _prevDownValue = -1;
            // decimal.Parse throws if either string is not numeric text.
            _startVal = decimal.Parse(_data.startValue);
            _endVal = decimal.Parse(_data.endValue);
            // 做为动画过渡的值, 当startVal小于endVal时, _startVal不会过大, 当startVal大于endVal时,_startVal会小于0, 所以不用做范围判断
            _maxWordNum = Mathf.Max(_data.startValue.Length, _data.endValue.Length);
            // Each integer from start to end, both included, gets an equal share of the duration.
            // Example: 5 to 9 over 5 s walks five values, so each lasts 1 s; equal values get the
            // whole duration.
            if (_startVal == _endVal)
            {
                _intervalTime = _data.time;
            }
            else
            {
                _intervalTime = _startVal > _endVal ? (float)((decimal)_data.time / (_startVal - _endVal + 1)) : (float)((decimal)_data.time / (_endVal - _startVal + 1));
            }

            _flipWordTextInfo = _data.textInfo.Clone() as TextInfo;
            _flipWordTextInfo.richInfo.depth *= 0.5f;
            _flipWordTextInfo.paragraphInfo = null;
            float time = 0f;
            // Tweens a local float from 0 to the duration over the duration with linear easing, so
            // OnUpdateAnimation receives elapsed seconds; OnComplete only runs if the tween
            // finishes.
            _tweener = DOTween.To(() => time, x => time = x, _data.time, _data.time)
                .SetEase(Ease.Linear)
                .OnUpdate(() => { OnUpdateAnimation(time); })
                .OnComplete(OnAnimationOver);
            // With _checkTime at zero, the call at time zero passes the gate and builds the first
            // digits at once; afterwards the gate waits one interval.
            _checkTime = 0f;
            OnUpdateAnimation(0f);
            _checkTime = _intervalTime;
        }
        /// <summary>
        /// Only a playing tween is paused, and each flip animation is paused with it so they stay
        /// in step.
        /// </summary>
        public override void Pause()
        {
            if (_tweener != null && _tweener.IsPlaying())
            {
                this.aniState = AnimationState.Pause;
                _tweener.Pause();

                if (_dicAnimation != null)
                {
                    foreach (var one in _dicAnimation)
                    {
                        one.Value.Pause();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on a paused tween; TogglePause sets it playing again, and the flips resume
        /// with it.
        /// </summary>
        public override void Resume()
        {
            if (_tweener != null && !_tweener.IsPlaying())
            {
                this.aniState = AnimationState.Play;
                _tweener.TogglePause();

                if (_dicAnimation != null)
                {
                    foreach (var one in _dicAnimation)
                    {
                        one.Value.Resume();
                    }
                }
            }
        }

        public override void Stop()
        {
            // Only when a run exists does Stop rebuild the start text and raise onPlayStop; the
            // two resets at the end run in every case.
            if (_tweener != null)
            {
                this.aniState = AnimationState.Stop;
                // Kill(false) does not complete the tween, so OnAnimationOver and onPlayOver are
                // not raised by a stop.
                _tweener.Kill(false);

                if (_dicAnimation != null)
                {
                    foreach (var one in _dicAnimation)
                    {
                        one.Value.Stop();
                    }
                }
                DestroyDNChild();
                CreateStartText();

                if (onPlayStop != null) this.onPlayStop.Invoke(_data);
            }

            ResetTextToDefault();
            ResetData();
        }

        private void OnEnable()
        {
            // A run paused by OnDisable is not resumed on enable; it is stopped and the start text
            // comes back.
            if (this.aniState != AnimationState.Stop)
            {
                Stop();
            }
        }

        private void OnDisable()
        {
            if (this.aniState == AnimationState.Play)
            {
                Pause();
            }
        }

        /// <summary>
        /// Called on each tween update: scales the number, then rebuilds the digits and starts
        /// flips once the integer changes.
        /// </summary>
        private void OnUpdateAnimation(float time)
        {
            // Scale grows linearly from startScale to endScale; halfway through a 1 to 2 change it
            // is 1.5, shared by all three roots.
            var scale = _data.startScale + (_data.endScale - _data.startScale) * (time / _data.time);
            _upTextObj.transform.localScale = new Vector3(scale, scale, scale);
            if (_downTextObj != null)
            {
                _downTextObj.transform.localScale = _upTextObj.transform.localScale;
            }

            _clockNumber.transform.localScale = _upTextObj.transform.localScale;
            // 小于CheckTime不进行计算逻辑
            if (time < _checkTime)
            {
                UpdateCollider();
                return;
            }

            _checkTime = (Mathf.FloorToInt(time / _checkTime) + 1) * _intervalTime;

            // 方向变化的临界点会多一步
            decimal downVal;
            // Counting up floors and counting down ceils, over one extra step so the end value
            // gets a full interval. Example: 5 to 9 over 5 s gives 6 at 1 s and 9 from 4 s on; 9
            // to 5 gives 8 at 1 s. The clamp holds the end value at the final moment.
            if (_startVal < _endVal)
            {
                downVal = Math.Floor(_startVal + ((_endVal - _startVal + 1) * (decimal)(time / _data.time)));
                if (downVal > _endVal) downVal = _endVal;
            }
            else
            {
                downVal = Math.Ceiling(_startVal + ((_endVal - _startVal - 1) * (decimal)(time / _data.time)));
                if (downVal < _endVal) downVal = _endVal;
            }

            if (_prevDownValue == downVal)
            {
                UpdateCollider();
                return;
            }
            _prevDownValue = downVal;

            // upVal is one step further toward the end, the value being flipped to; at the end
            // value it equals downVal.
            var upVal = downVal;
            if (_startVal < _endVal)
            {
                if (upVal + 1 <= _endVal)
                {
                    upVal++;
                }
            }
            else if (upVal - 1 >= _endVal)
            {
                upVal--;
            }

            var upString = upVal.ToString("f0");
            var downString = downVal.ToString("f0");
            _currentShowingTextCount = Mathf.Max(upString.Length, downString.Length);

            // With a background effect no separate current-value text is kept; otherwise DownText
            // holds it, and after the first build its old children go back to the pool.
            if (HasBackground())
            {
                if (_downTextObj != null)
                {
                    Destroy(_downTextObj);
                    _downTextObj = null;
                }
            }
            else
            {
                if (_downTextObj == null)
                {
                    _downTextObj = new GameObject("DownText");
                    _downTextObj.transform.SetParent(this.transform, false);

                    var downWords = CreateTextByWord(downString);
                    for (int i = 0; i < downWords.Count; i++)
                    {
                        downWords[i].transform.SetParent(_downTextObj.transform, false);
                    }
                    SortWordPosition(downWords, _currentShowingTextCount);
                }
                else
                {
                    var downWords = CreateTextByWord(downString, _downTextObj);
                    for (int i = 0; i < downWords.Count; i++)
                    {
                        downWords[i].transform.SetParent(_downTextObj.transform, false);
                    }
                    SortWordPosition(downWords, _currentShowingTextCount);
                }
                DynamicNumberUtility.CullingGameObject(_downTextObj, true, 0.5f);
            }

            _flipWordInfo.Clear();
            // Records, for each slot whose character differs between the current and next strings,
            // a character keyed right-aligned in the _maxWordNum frame; leading digits only in the
            // longer string take that string's character. Example: frame 3, down "99", up "100"
            // gives slots 1 and 2 with '9' and slot 0 with '1'.
            if (upString.Length > downString.Length)
            {
                var deltaInt = upString.Length - downString.Length;
                for (int i = downString.Length - 1; i >= 0; i--)
                {
                    if (downString[i] != upString[i + deltaInt])
                    {
                        _flipWordInfo[_maxWordNum - downString.Length + i] = downString[i];
                    }
                }
                for (int i = 0; i < deltaInt; ++i)
                {
                    _flipWordInfo[_maxWordNum - upString.Length + i] = upString[i];
                }
            }
            else if (upString.Length < downString.Length)
            {
                var deltaInt = downString.Length - upString.Length;
                for (int i = upString.Length - 1; i >= 0; i--)
                {
                    if (upString[i] != downString[i + deltaInt])
                    {
                        _flipWordInfo[_maxWordNum - upString.Length + i] = downString[i + deltaInt];
                    }
                }
                for (int i = 0; i < deltaInt; ++i)
                {
                    _flipWordInfo[_maxWordNum - downString.Length + i] = downString[i];
                }
            }
            else
            {
                for (int i = 0; i < upString.Length; i++)
                {
                    if (upString[i] != downString[i])
                    {
                        _flipWordInfo[_maxWordNum - upString.Length + i] = downString[i];
                    }
                }
            }

            var upWords = CreateTextByWord(upString, _upTextObj);
            for (int i = 0; i < upWords.Count; i++)
            {
                upWords[i].transform.SetParent(_upTextObj.transform, false);
                // With a background, a next-value digit gets 0.5 while its slot is flipping or
                // still has a flip piece, and 0 otherwise; OnOneClockAnimationOver sets it to 0
                // when that flip ends.
                if (HasBackground())
                {
                    int index = _maxWordNum - upWords.Count + i;
                    bool shouldCull = false;
                    if (_flipWordInfo.ContainsKey(index))
                    {
                        shouldCull = true;
                    }
                    else
                    {
                        ClockAnimation animation;
                        if (_dicAnimation.TryGetValue(index, out animation))
                        {
                            if (animation.animationTran != null)
                            {
                                shouldCull = true;
                            }
                        }
                    }
                    if (shouldCull)
                    {
                        DynamicNumberUtility.CullingGameObject(upWords[i], false, 0.5f);
                    }
                    else
                    {
                        DynamicNumberUtility.CullingGameObject(upWords[i], false, 0f);
                    }
                }
                else
                {
                    DynamicNumberUtility.CullingGameObject(upWords[i], false, 0.5f);
                }
            }

            SortWordPosition(upWords, _currentShowingTextCount);

            foreach (var one in _flipWordInfo)
            {
                ClockAnimation tempAni;
                // An unfinished flip in the same slot is stopped and its piece destroyed before
                // the new one replaces it.
                if (_dicAnimation.TryGetValue(one.Key, out tempAni))
                {
                    tempAni.Stop();
                    if (tempAni.animationTran != null)
                    {
                        Destroy(tempAni.animationTran.gameObject);
                        tempAni.animationTran = null;
                    }
                }
                var root = new GameObject(one.Value.ToString());
                root.transform.SetParent(_clockNumber.transform, false);

                _flipWordTextInfo.text = one.Value.ToString();
                GameObject background = null;
                // The front face shows the current digit and is only built without a background
                // effect; it sits behind the root's origin on negative z, by half its collider
                // depth when it has one.
                if (!HasBackground())
                {
                    background = CreateTextByWordFromPool(_flipWordTextInfo);
                    background.transform.SetParent(root.transform, false);
                    var backgroundBoxCollider = background.GetComponentInChildren<BoxCollider>();
                    if (backgroundBoxCollider == null)
                    {
                        background.transform.localPosition = new Vector3(0, 0, -_flipWordTextInfo.richInfo.depth * 0.5f - PnaleZPositionOffset);
                    }
                    else
                    {
                        background.transform.localPosition = new Vector3(0, 0, -(backgroundBoxCollider.size.z) * 0.5f - PnaleZPositionOffset);
                    }
                }

                GameObject reversePart = null;
                // The back face, turned 180 degrees about y and z, normally shows the next digit:
                // (d+1)%10 counting up, (d+9)%10 counting down. Example: counting up from "99" to
                // "100" in frame 3, slot 0 keeps '1' and slots 1 and 2 get '0'. Counting down from
                // "100" to "99", slot 0 gets no back face and slots 1 and 2 get '9'.
                if (downString.Length <= upString.Length || one.Key >= downString.Length - upString.Length)
                {
                    if (upString.Length == downString.Length || (one.Key > (_maxWordNum - _currentShowingTextCount)))
                    {
                        var val = int.Parse(_flipWordTextInfo.text);
                        if (_startVal > _endVal)
                        {
                            val = (val - 1 + 10) % 10;
                        }
                        else
                        {
                            val = (val + 1) % 10;
                        }
                        _flipWordTextInfo.text = val.ToString();
                    }
                    reversePart = CreateTextByWordFromPool(_flipWordTextInfo);
                    reversePart.transform.SetParent(root.transform, false);
                    var reversePartBoxCollider = reversePart.GetComponentInChildren<BoxCollider>();
                    if (reversePartBoxCollider == null)
                    {
                        reversePart.transform.localPosition = new Vector3(0, 0, _flipWordTextInfo.richInfo.depth * 0.5f + PnaleZPositionOffset);
                    }
                    else
                    {
                        reversePart.transform.localPosition = new Vector3(0, 0, (reversePartBoxCollider.size.z) * 0.5f + PnaleZPositionOffset);
                    }
                    reversePart.transform.localRotation = Quaternion.Euler(0, 180, 180);
                }

                // Each flip root gets its own panel, one slot wide and one line high, when there
                // is no background effect.
                Transform panel = null;
                if (!HasBackground())
                {
                    panel = root.transform.Find("ClockPanel");
                    if (panel == null)
                    {
                        panel = CreatePanel().transform;
                        panel.name = "ClockPanel";
                        panel.SetParent(root.transform, false);
                        panel.localScale = new Vector3(_maxWordWidth, _maxWordHeight, PanelZScale);
                    }
                }

                // Keys count from the left of the _maxWordNum frame; subtracting the unused
                // leading slots turns a key into a position in the row now shown.
                root.transform.localPosition = new Vector3(GetXPosition(one.Key - (_maxWordNum - _currentShowingTextCount), _currentShowingTextCount), 0, 0);

                DynamicNumberUtility.CullingGameObject(background, false, 0.5f);
                DynamicNumberUtility.CullingGameObject(reversePart, true, 0.5f);
                DynamicNumberUtility.CullingGameObject(panel?.gameObject, false, 0.5f);

                var animation = new ClockAnimation();
                // The ones digit flips in one interval; a digit p places to its left gets p*10
                // intervals, cut to whole intervals within 0.3 s and never below one interval.
                // Example: a 0.01 s interval gives 0.1 s for tens, 0.2 s for hundreds and about
                // 0.3 s from there up.
                float animationTimer = _intervalTime;
                // 不是低3位, 但和个位一致, 都要快速翻转
                if ((_maxWordNum - one.Key - 1) > 0)
                {
                    // 需要Clamp
                    animationTimer = (_maxWordNum - one.Key - 1) * 10 * _intervalTime;
                    if (animationTimer > 0.3f)
                    {
                        animationTimer = Mathf.FloorToInt(0.3f / _intervalTime) * _intervalTime;
                    }
                    animationTimer = Mathf.Max(animationTimer, _intervalTime);
                }
                // When this flip ends, onOver calls OnOneClockAnimationOver with the slot key,
                // which removes its piece.
                animation.SetData(root.transform, animationTimer, one.Key);
                animation.onOver.AddListener(OnOneClockAnimationOver);
                animation.Play();
                _dicAnimation[one.Key] = animation;
            }

            // 在这里重新排布一下动画的图片的位置
            // 如果之前就做完了动画, 这一次将不需要做
            if (_flipWordInfo.Count > 0)
            {
                foreach (var one in _dicAnimation)
                {
                    if (one.Value.animationTran != null)
                    {
                        one.Value.animationTran.localPosition = new Vector3(GetXPosition(one.Key - (_maxWordNum - _currentShowingTextCount), _currentShowingTextCount), 0, 0);
                    }
                }
            }

            // onPlayUpdate is only raised on updates where the integer changed.
            UpdateCollider();
            if (onPlayUpdate != null) this.onPlayUpdate.Invoke(_data);
        }

        private void OnOneClockAnimationOver(ClockAnimation animation, int index)
        {
            // Destroying the root removes the front, back and panel of this flip together.
            Destroy(animation.animationTran.gameObject);
            animation.animationTran = null;

            // 更新一下背景的状态
            if (HasBackground())
            {
                if (_upTextObj != null)
                {
                    var childCount = _upTextObj.transform.childCount;
                    // The next-value text is right-aligned, so a slot key maps to child childCount
                    // - _maxWordNum + key: with 2 children in frame 3, slot 2 is child 1; slots
                    // left of its digits are skipped.
                    var backGroundIndex = childCount - _maxWordNum + index;
                    if (backGroundIndex >= 0 && backGroundIndex < childCount)
                    {
                        DynamicNumberUtility.CullingGameObject(_upTextObj.transform.GetChild(backGroundIndex).gameObject, false, 0f);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the final value's digits in place; only the down text, pooled objects and flip
        /// table are cleared before onPlayOver.
        /// </summary>
        private void OnAnimationOver()
        {
            this.aniState = AnimationState.Stop;
            ResetData();
            ResetTextToDefault();
            onPlayOver.Invoke(_data);
        }

        private void CreateStartText()
        {
            // Builds nothing unless the base IsValid check passes, leaving the fields as they
            // were.
            if (IsValid())
            {
                CalcWordMaxSize();
                var scale = _data.startScale;
                _upTextObj = new GameObject("NumberRoot");
                _upTextObj.transform.SetParent(this.transform, false);
                _currentShowingTextCount = _data.startValue.Length;
                var upWords = CreateTextByWord(_data.startValue);
                // Passing 0 makes SortWordPosition use the word count, so the start value is
                // centred on its own width.
                SortWordPosition(upWords, 0);
                for (int i = 0; i < upWords.Count; ++i)
                {
                    upWords[i].transform.SetParent(_upTextObj.transform, false);
                }
                _upTextObj.transform.localScale = new Vector3(scale, scale, scale);

                if (HasBackground())
                {
                    if (_panel != null)
                    {
                        Destroy(_panel.gameObject);
                        _panel = null;
                    }
                }
                else
                {
                    if (_panel == null)
                    {
                        _panel = CreatePanel().transform;
                        _panel.SetParent(this.transform, false);
                        // The panel sits at the text's depth on z, behind the digits; with a
                        // background effect it is removed instead.
                        _panel.transform.localPosition = new Vector3(0, 0, _data.textInfo.richInfo.depth);
                    }
                }

                _clockNumber = new GameObject("ClockNumber");
                _clockNumber.transform.SetParent(this.transform, false);
                _clockNumber.transform.localScale = new Vector3(scale, scale, scale);
                // Flip pieces live under ClockNumber, in front of the text by its depth plus the
                // offset, scaled like the number.
                _clockNumber.transform.localPosition = new Vector3(0, 0, -_data.textInfo.richInfo.depth - PnaleZPositionOffset);

                UpdateCollider();
            }
        }

        /// <summary>
        /// Drops the tween reference and the flip table without stopping anything; callers stop the
        /// animations first when needed.
        /// </summary>
        private void ResetData()
        {
            _tweener = null;
            _dicAnimation.Clear();
        }

        /// <summary>
        /// Pooled objects are destroyed rather than kept between runs, and the remaining number
        /// text has its culling set back to 0.
        /// </summary>
        private void ResetTextToDefault()
        {
            if (_downTextObj != null)
            {
                Destroy(_downTextObj);
                _downTextObj = null;
            }

            if (_upTextObj != null)
            {
                DynamicNumberUtility.CullingGameObject(_upTextObj, false, 0f);
            }

            for (int i = 0; i < _poolsText.Count; i++)
            {
                Destroy(_poolsText[i]);
            }
            _poolsText.Clear();

            _flipWordInfo.Clear();
        }

        /// <summary>
        /// One new text object per character, in string order, not parented yet.
        /// </summary>
        private List<GameObject> CreateTextByWord(string text)
        {
            var result = new List<GameObject>();
            for (int i = 0; i < text.Length; i++)
            {
                result.Add(CreateText(text[i].ToString(), null));
            }
            return result;
        }

        /// <summary>
        /// Reuses the oldest pooled object when there is one, reactivating it before the base
        /// CreateText fills it.
        /// </summary>
        private GameObject CreateTextByWordFromPool(char c)
        {
            var obj = GetFromPool();
            if (obj == null)
            {
                return CreateText(c.ToString(), null);
            }
            else
            {
                obj.SetActive(true);
                return CreateText(c.ToString(), obj);
            }
        }

        /// <summary>
        /// Same pooling as the char overload, but builds from a full TextInfo, used for the flip
        /// faces.
        /// </summary>
        private GameObject CreateTextByWordFromPool(TextInfo textInfo)
        {
            var go = GetFromPool();
            if (go == null)
            {
                return base.CreateText(textInfo, null);
            }
            else
            {
                go.SetActive(true);
                return base.CreateText(textInfo, go);
            }
        }

        /// <summary>
        /// Sends every child of root to the pool first, so the old digits are detached and the new
        /// text can reuse them.
        /// </summary>
        private List<GameObject> CreateTextByWord(string text, GameObject root)
        {
            if (root == null)
            {
                return CreateTextByWord(text);
            }
            for (int i = root.transform.childCount - 1; i >= 0; i--)
            {
                AddToPool(root.transform.GetChild(i).gameObject);
            }
            var result = new List<GameObject>();
            for (int i = 0; i < text.Length; i++)
            {
                result.Add(CreateTextByWordFromPool(text[i]));
            }
            return result;
        }

        /// <summary>
        /// Right-aligns the objects in a row of maxWordCount slots centred on zero. Example: width
        /// 1, three slots and two objects give slots at -1, 0, 1 and the objects at 0 and 1.
        /// </summary>
        private void SortWordPosition(List<GameObject> objs, int maxWordCount)
        {
            if (objs.Count > maxWordCount)
            {
                maxWordCount = objs.Count;
            }
            var totalWidth = maxWordCount * _maxWordWidth;
            var deltaX = -totalWidth * 0.5f + _maxWordWidth * 0.5f;
            deltaX += (maxWordCount - objs.Count) * _maxWordWidth;
            for (int i = 0; i < objs.Count; i++)
            {
                objs[i].transform.localPosition = new Vector3(deltaX, 0, 0);
                deltaX += _maxWordWidth;
            }
        }

        /// <summary>
        /// Clamps index into 0 to maxWordCount-1 and returns that slot's centre. Example: width 1
        /// and three slots give -1, 0 or 1.
        /// </summary>
        private float GetXPosition(int index, int maxWordCount)
        {
            if (index >= maxWordCount)
            {
                index = maxWordCount - 1;
            }

            if (index < 0)
            {
                index = 0;
            }

            var totalWidth = maxWordCount * _maxWordWidth;
            var deltaX = -totalWidth * 0.5f + _maxWordWidth * 0.5f;
            return deltaX + index * _maxWordWidth;
        }

        /// <summary>
        /// The widest advance of the ten digits becomes the slot width, so every digit gets the
        /// same cell; ratio turns font units into text size. Without a font the previous sizes
        /// stay.
        /// </summary>
        private void CalcWordMaxSize()
        {
            var font = FlyingText.GetFont(_data.textInfo.richInfo.fontFamilyName, true);
            if (font != null)
            {
                float maxWidth = 0;
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '0'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '1'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '2'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '3'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '4'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '5'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '6'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '7'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '8'), maxWidth);
                maxWidth = Mathf.Max(GetCharAdvanceX(font, '9'), maxWidth);
                var ratio = _data.textInfo.richInfo.size / font.unitsPerEM;

                _maxWordWidth = maxWidth * ratio;
                _maxWordHeight = font.lineHeight * ratio;
            }
        }

        /// <summary>
        /// Returns 0 for a digit whose glyph data cannot be set, so it does not widen the slot.
        /// </summary>
        private float GetCharAdvanceX(SharpFontInfo font, char c)
        {
            // 刷新之
            if (font.SetGlyphBaseData(c))
            {
                return font.glyphs[c].advanceX;
            }
            return 0;
        }

        /// <summary>
        /// Resets culling, hides and unparents the object and clears its rotation, so a reused
        /// object starts plain.
        /// </summary>
        private void AddToPool(GameObject obj)
        {
            DynamicNumberUtility.CullingGameObject(obj, false, 0f);
            _poolsText.Add(obj);
            obj.SetActive(false);
            obj.transform.SetParent(null, false);
            obj.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Takes the oldest pooled object, or returns null when the pool is empty.
        /// </summary>
        private GameObject GetFromPool()
        {
            GameObject obj = null;
            if (_poolsText.Count > 0)
            {
                obj = _poolsText[0];
                _poolsText.RemoveAt(0);
            }
            return obj;
        }

        /// <summary>
        /// Destroys only the number, down text and flip roots among the children, plus the panel;
        /// other children stay. Unity's Destroy takes effect at the end of the frame.
        /// </summary>
        public override void DestroyDNChild()
        {
            for (int i = this.transform.childCount - 1; i >= 0; i--)
            {
                var obj = this.transform.GetChild(i).gameObject;
                if (obj == _upTextObj || obj == _downTextObj || obj == _clockNumber)
                {
                    Destroy(obj);
                }
            }

            if (_panel != null)
            {
                Destroy(_panel.gameObject);
                _panel = null;
            }
        }

        /// <summary>
        /// Builds a unit square centred on the origin, so its local scale sets its size directly,
        /// with its own instance of the shared material.
        /// </summary>
        private GameObject CreatePanel()
        {
            List<Vector3> vertsList = new List<Vector3>();
            vertsList.Add(new Vector3(-0.5f, 0.5f, 0f));
            vertsList.Add(new Vector3(0.5f, 0.5f, 0f));
            vertsList.Add(new Vector3(0.5f, -0.5f, 0f));
            vertsList.Add(new Vector3(-0.5f, -0.5f, 0f));
            return ConvexPolygonPlaneMesh.CreateMesh(vertsList, GameObject.Instantiate(ObjectPool<Material>.Get(StringDefine.TEXT_3D_MAINT)), new Color32(245, 245, 245, 255), true, 3000);
        }

        /// <summary>
        /// Any background effect type other than None removes the panels, the down text and the
        /// flip front faces.
        /// </summary>
        private bool HasBackground()
        {
            return _data.textInfo.effectBackTypeEnum != TextInfo.EffectBackType.None;
        }
    }
}
