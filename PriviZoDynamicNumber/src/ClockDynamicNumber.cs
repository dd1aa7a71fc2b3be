/*
 * Shows a number counting from the start value to the end value as a flip clock. CreateStartText
 * builds the digit row, an optional backing panel and a ClockNumber root. Play starts a linear
 * DOTween whose clock advances one unit per second. On each whole step, OnUpdateAnimation rebuilds
 * the resting digits, finds the columns that change and spawns one ClockAnimation per changed
 * column under ClockNumber. Columns are counted in a right-aligned grid _maxWordNum wide, and
 * _dicAnimation, keyed by column, is shared with OnOneClockAnimationOver, which removes each flip
 * as it ends.
 */
using DG.Tweening;
using PriviZo.FlyingText3D;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.DynamicNumber
{
    /// <summary>
    /// 时钟翻页
    /// </summary>
    public sealed class ClockDynamicNumber : DynamicNumber
    {
        /// <summary>
        /// Every panel gets this Z scale; its width and height come from the digit cell size.
        /// </summary>
        private const float PanelZScale = 1f;
        private const float PnaleZPositionOffset = 0.08f;

        private GameObject _upTextObj = null;//上半部分文字

        private GameObject _downTextObj = null;//下半部分文字

        private GameObject _clockNumber = null;//时钟

        private BoxCollider _boxCollider = null;

        private Tween _tweener = null;

        private decimal _startVal = 0;
        private decimal _endVal = 0;

        /// <summary>
        /// Keyed by column in the right-aligned grid of _maxWordNum slots. An entry can outlive its
        /// flip: once OnOneClockAnimationOver has destroyed the flip, its animationTran is null.
        /// </summary>
        private Dictionary<int, ClockAnimation> _dicAnimation = new Dictionary<int, ClockAnimation>();//保存每一段的翻页动画

        private float totalPlayTime = 1;//总播放时间

        private float _intervalTime = 0.01f;//每次改变文字的间隔时间

        private float _checkTime = 0;//判定是否该改变文字的时间点

        /// <summary>
        /// Keys are grid columns; each value is the digit shown in that column before it flips.
        /// </summary>
        private Dictionary<int, char> _flipWordInfo = new Dictionary<int, char>();//保存的需要翻页文字

        /// <summary>
        /// Play sets this one step before the start value, so the first update lands on the start
        /// value itself.
        /// </summary>
        private decimal _prevDownValue = -1;//记录下半部分上次值

        private float _maxWordWidth;//可能出现的字体的最大宽度

        private float _maxWordHeight;//可能出现的字体的最大高度

        private int _maxWordNum = 0;//最大的位数

        private int _currentShowingTextCount = 0;//当前显示的文字个数

        /// <summary>
        /// Digit objects detached by CreateTextByWord wait here, inactive, to be reused as parents
        /// for new digits. ResetTextToDefault destroys them.
        /// </summary>
        private List<GameObject> _poolsText = new List<GameObject>();

        private Transform _panel = null;//版幅

        private TextInfo _flipWordTextInfo = default(TextInfo);//创建要翻页文字的信息

        public override void SetData(DynamicNumberData data)
        {
            base.SetData(data);
            // A BoxCollider must exist on this object before the start text is built, because
            // UpdateCollider writes its size.
            _boxCollider = GetComponent<BoxCollider>();
            if (_boxCollider == null)
            {
                _boxCollider = gameObject.AddComponent<BoxCollider>();
            }
            ShowStartText();
        }

        public override void ShowStartText()
        {
            // Stopping first keeps a running animation from flipping children that are about to be
            // destroyed.
            Stop();
            DestroyDNChild();
            CreateStartText();
        }

        public override void UpdateCollider()
        {
            if (_upTextObj != null)
            {
                // The collider of the first up digit supplies the starting depth. The result
                // reaches the root BoxCollider through GetRealSize.
                TextObjectInfo textinfo = _upTextObj.GetComponentInChildren<TextObjectInfo>();
                var collider = textinfo.gameObject.GetComponent<BoxCollider>();
                Vector3 colliderSize = collider.size;
                // When stopped, the box covers the larger of the start and end rows. Example:
                // start "9" at scale 1 and end "10" at scale 2, with cell width w, give max(w, 4w)
                // = 4w plus horizontal padding.
                if (aniState == AnimationState.Stop)//动画开始前或者动画结束后
                {
                    float startWidth = _data.startValue.Length * _maxWordWidth * _data.startScale + this._data.textInfo.padding.Horizontal;
                    float endWidth = _data.endValue.Length * _maxWordWidth * _data.endScale + this._data.textInfo.padding.Horizontal;
                    colliderSize.x = Mathf.Max(startWidth, endWidth);
                    colliderSize.y = Mathf.Max(_maxWordHeight * _data.startScale + this._data.textInfo.padding.Vertical, _maxWordHeight * _data.endScale + this._data.textInfo.padding.Vertical);
                    colliderSize.z = colliderSize.z * Mathf.Max(_data.startScale, _data.endScale);
                    _boxCollider.size = GetRealSize(textinfo, colliderSize);
                }
                else
                {
                    // During play, the box follows the digits now shown and the current animated
                    // scale.
                    Vector3 scal = _upTextObj.transform.localScale;
                    colliderSize.x = _currentShowingTextCount * _maxWordWidth * scal.x + this._data.textInfo.padding.Horizontal;
                    colliderSize.y = _maxWordHeight * scal.y + this._data.textInfo.padding.Vertical;
                    colliderSize.z = colliderSize.z * scal.z;
                    _boxCollider.size = GetRealSize(textinfo, colliderSize);
                }
                if (_panel != null)
                {
                    Vector3 scale = _upTextObj.transform.localScale;
                    // The panel is a unit quad, so its scale equals the row's width and height in
                    // local units.
                    _panel.localScale = new Vector3(_currentShowingTextCount * _maxWordWidth * scale.x + this._data.textInfo.padding.Horizontal, _maxWordHeight * scale.y + this._data.textInfo.padding.Vertical, PanelZScale);
                }
            }
        }

        public override void Play()
        {
            // Play restarts from scratch. totalPlayTime is one unit per integer step plus one, and
            // the tween lasts that many seconds. With _intervalTime at 1, one step happens each
            // second. For start 5 and end 8, totalPlayTime is 4, and the updates at 0, 1, 2 and 3
            // put the resting digits at 5, 6, 7 and 8.
            Stop();
            aniState = AnimationState.Play;
            CalcWordMaxSize();
            // If either value is not a number, decimal.Parse throws before any tween is created.
            _startVal = decimal.Parse(_data.startValue);
            _endVal = decimal.Parse(_data.endValue);
            // This is the width of the column grid; all flip keys are counted from its left edge.
            _maxWordNum = Mathf.Max(_data.startValue.Length, _data.endValue.Length);
            LoadAudioSource();
            if (_startVal >= _endVal)
            {
                _prevDownValue = _startVal + 1;
            }
            else
            {
                _prevDownValue = _startVal - 1;
            }
            totalPlayTime = Mathf.Abs((float)(_startVal - _endVal)) + 1;//保证能播完，显示最后结果
            _intervalTime = 1;
            // Flip digits are built from this copy of the text settings.
            _flipWordTextInfo = (TextInfo)(_data.textInfo.Clone());
            _flipWordTextInfo.richInfo.depth = _flipWordTextInfo.richInfo.depth * 0.5f;//将复制进来的文字厚度缩小
            _flipWordTextInfo.paragraphInfo = null;//重置反转的字体的段落
            var time = 0f;
            // The tween moves a local float from 0 to totalPlayTime over totalPlayTime seconds.
            // OnUpdate hands the value to OnUpdateAnimation, and completion runs OnAnimationOver.
            _tweener = DOTween.To(() => time, x => time = x, totalPlayTime, totalPlayTime).SetEase(Ease.Linear).OnUpdate(() => { OnUpdateAnimation(time); }).OnComplete(OnAnimationOver);
            _checkTime = 0;
            // The first step is drawn at once instead of waiting for the first tween update;
            // _checkTime then points at the next step, 1.
            OnUpdateAnimation(0);//手动刷新一次
            _checkTime = _intervalTime;
        }

        public override void Pause()
        {
            // Pause acts only while the main tween is playing. It also pauses the audio and every
            // flip still held in _dicAnimation.
            if (_tweener != null && _tweener.IsPlaying())
            {
                aniState = AnimationState.Pause;
                _tweener.Pause();
                PauseAudio();
                if (_dicAnimation != null)
                {
                    foreach (var animation in _dicAnimation)
                    {
                        animation.Value.Pause();
                    };
                }
            }
        }

        public override void Resume()
        {
            // Resume mirrors Pause: it acts only on a paused main tween and resumes the audio and
            // all held flips.
            if (_tweener != null && !_tweener.IsPlaying())
            {
                aniState = AnimationState.Play;
                _tweener.TogglePause();
                ResumeAudio();
                if (_dicAnimation != null)
                {
                    foreach (var animation in _dicAnimation)
                    {
                        animation.Value.Resume();
                    }
                }
            }
        }

        public override void Stop()
        {
            // With a live tween, this kills it without completing, stops the flips, rebuilds the
            // start text and raises onPlayStop. With no tween, it only clears the down row, the
            // pool and the flip state. In both cases _tweener and _dicAnimation end up empty.
            if (_tweener != null)
            {
                aniState = AnimationState.Stop;
                _tweener.Kill();
                if (_dicAnimation != null)
                {
                    foreach (var animation in _dicAnimation)
                    {
                        animation.Value.Stop();
                    };
                }
                // Rebuilding puts the start value back on screen, not whatever step was showing.
                DestroyDNChild();
                CreateStartText();
                StopAudio();
                onPlayStop?.Invoke(_data);
            }
            ResetTextToDefault();
            ResetData();
        }

        private void OnEnable()
        {
            // A component disabled mid-play was left paused by OnDisable. Re-enabling it resets it
            // to the start text rather than resuming.
            if (aniState != AnimationState.Stop)
            {
                Stop();
            }
        }

        private void OnDisable()
        {
            // Only a playing animation is paused; a stopped one is left alone.
            if (aniState == AnimationState.Play)
            {
                Pause();
            }
        }

        /// <summary>
        /// 动画时间的改变
        /// </summary> 
        private void OnUpdateAnimation(float time)
        {
            // Scale reaches endScale when time equals totalPlayTime, the end of the tween.
            float scale = _data.startScale + (_data.endScale - _data.startScale) * (time / totalPlayTime);
            // The up row, down row and flip root share one scale, so flipping digits line up with
            // the resting ones.
            _upTextObj.transform.localScale = new Vector3(scale, scale, scale);
            if (_downTextObj != null)
            {
                _downTextObj.transform.localScale = _upTextObj.transform.localScale;
            }
            _clockNumber.transform.localScale = _upTextObj.transform.localScale;

            // At the end no new step is drawn; OnAnimationOver finishes the run.
            if (time >= totalPlayTime)//动画播放结束
            {
                return;
            }

            // A step runs only when the tween time crosses _checkTime, which then moves forward by
            // _intervalTime. Many frames within one second therefore draw only once.
            if (time < _checkTime)//不到改变时间
            {
                return;
            }

            _checkTime += _intervalTime;

            decimal currentDownValue;
            // The down value moves one step from the previous step toward the end value.
            if (_startVal < _endVal)
            {
                currentDownValue = _prevDownValue + 1;
            }
            else
            {
                currentDownValue = _prevDownValue - 1;
            }

            if (_prevDownValue == currentDownValue)//数字没有变化，则不播放翻页
            {
                return;
            }

            _prevDownValue = currentDownValue;

            // The up value is the next step, but it is held at the end value on the last step.
            // With end 8 and down 8, up stays 8 instead of becoming 9.
            decimal decimalCurUpValue = currentDownValue;
            if (_startVal < _endVal)
            {
                if (decimalCurUpValue + 1 <= _endVal)
                {
                    decimalCurUpValue += 1;
                }
            }
            else
            {
                if (decimalCurUpValue - 1 >= _endVal)
                {
                    decimalCurUpValue -= 1;
                }
            }
            string currentUpValue = decimalCurUpValue.ToString("f0");

            string currentDown = currentDownValue.ToString("f0");
            // The shown width is the longer of the two strings; stepping between 99 and 100 gives
            // 3.
            _currentShowingTextCount = Mathf.Max(currentUpValue.Length, currentDown.Length);

            //创建下半部分
            if (HasBackground() == true)
            {
                // With a background there is no separate down row, so any left from an earlier
                // step is removed.
                if (_downTextObj != null)
                {
                    GameObject.Destroy(_downTextObj);
                    _downTextObj = null;
                }
            }
            else
            {
                // The down row is built once. Later steps reuse it through CreateTextByWord, which
                // pools its old children.
                if (_downTextObj == null)
                {
                    _downTextObj = new GameObject("DownText");
                    _downTextObj.transform.SetParent(this.transform, false);
                    var chars = CreateTextByWord(currentDown);
                    for (int i = 0; i < chars.Count; i++)
                    {
                        chars[i].transform.SetParent(_downTextObj.transform, false);
                    }
                    SortWordPosition(chars, _currentShowingTextCount);
                }
                else
                {
                    var chars = CreateTextByWord(currentDown, _downTextObj);
                    for (int i = 0; i < chars.Count; i++)
                    {
                        chars[i].transform.SetParent(_downTextObj.transform, false);
                    }
                    SortWordPosition(chars, _currentShowingTextCount);
                }
                DynamicNumberUtility.CullingGameObject(_downTextObj, true, 0.5f);
            }

            //找出要翻页的文字信息
            _flipWordInfo.Clear();
            // Each branch right-aligns the two strings and records, by grid column, the down digit
            // wherever they differ. The extra leading digits of the longer string are recorded as
            // they are. Example with grid width 3, down "99" and up "100": columns 2 and 1 get
            // '9', and column 0 gets '1'.
            if (currentUpValue.Length > currentDown.Length)
            {
                int offset = currentUpValue.Length - currentDown.Length;
                for (int i = currentDown.Length - 1; i >= 0; i--)
                {
                    if (currentDown[i] != currentUpValue[i + offset])
                    {
                        _flipWordInfo[_maxWordNum - currentDown.Length + i] = currentDown[i];
                    }
                }
                for (int i = 0; i < offset; ++i)
                {
                    _flipWordInfo[_maxWordNum - currentUpValue.Length + i] = currentUpValue[i];
                }
            }
            else if (currentUpValue.Length < currentDown.Length)
            {
                // This branch handles a longer down string, as when counting from 100 to 99.
                // Columns 2 and 1 get '0', and column 0 gets '1'.
                int offset = currentDown.Length - currentUpValue.Length;
                for (int i = currentUpValue.Length - 1; i >= 0; i--)
                {
                    if (currentUpValue[i] != currentDown[i + offset])
                    {
                        _flipWordInfo[_maxWordNum - currentUpValue.Length + i] = currentDown[i + offset];
                    }
                }
                for (int i = 0; i < offset; ++i)
                {
                    _flipWordInfo[_maxWordNum - currentDown.Length + i] = currentDown[i];
                }
            }
            else
            {
                // With equal lengths, only columns whose digit changes flip. Example: "12" to "13"
                // records column 1 with '2'.
                for (int i = 0; i < currentUpValue.Length; ++i)
                {
                    if (currentUpValue[i] != currentDown[i])
                    {
                        _flipWordInfo[_maxWordNum - currentUpValue.Length + i] = currentDown[i];
                    }
                }
            }

            //创建上半部分
            var upChars = CreateTextByWord(currentUpValue, _upTextObj);
            for (int i = 0; i < upChars.Count; ++i)
            {
                upChars[i].transform.SetParent(_upTextObj.transform, false);
                // With a background, an up digit uses the 0.5 culling value, like the flip pieces,
                // if its column is flipping or still has a flip running. Other up digits use 0,
                // the value OnOneClockAnimationOver restores when a flip ends.
                if (HasBackground() == true)
                {
                    // The up row is right-aligned in _maxWordNum slots, so this maps the character
                    // position to its grid column.
                    var index = _maxWordNum - upChars.Count + i;
                    bool isHasAni = false;//判断上半部分文字是否会播放动画
                    if (_flipWordInfo.ContainsKey(index))
                    {
                        isHasAni = true;
                    }
                    else
                    {
                        //如果在动画播放过程中，增加了一位数值
                        if (_dicAnimation.TryGetValue(index, out ClockAnimation clockAni) && clockAni.animationTran != null)
                        {
                            isHasAni = true;
                        }
                    }
                    if (isHasAni)
                    {
                        DynamicNumberUtility.CullingGameObject(upChars[i], false, 0.5f);
                    }
                    else
                    {
                        DynamicNumberUtility.CullingGameObject(upChars[i], false, 0);
                    }
                }
                else
                {
                    DynamicNumberUtility.CullingGameObject(upChars[i], false, 0.5f);
                }
            }
            // Right-aligning the up digits within the shown width places them on the same cells
            // GetXPosition uses.
            SortWordPosition(upChars, _currentShowingTextCount);

            // Each changed column gets one flip. Any older flip in that column is stopped and its
            // object destroyed before the new one replaces it in _dicAnimation.
            for (int i = 0; i < _flipWordInfo.Count; ++i)
            {
                var info = _flipWordInfo.ElementAt(i);
                if (_dicAnimation.TryGetValue(info.Key, out ClockAnimation animation))//如果正在翻页则停止，并删除旧的翻页动画
                {
                    animation.Stop();
                    if (animation.animationTran != null)
                    {
                        GameObject.Destroy(animation.animationTran.gameObject);
                        animation.animationTran = null;
                    }
                }
                // Each flip gets a fresh root under ClockNumber, named after its digit;
                // ClockAnimation rotates this root.
                GameObject animationTran = new GameObject(info.Value.ToString());
                animationTran.transform.SetParent(_clockNumber.transform, false);

                //创建翻页文字信息
                _flipWordTextInfo.text = info.Value.ToString();

                //创建上半部分翻页文字
                GameObject upFlipText = null;
                // Without a background, a front copy of the current digit is moved toward -Z by
                // half its depth plus the gap. The created text's collider depth is used when it
                // has a collider.
                if (HasBackground() == false)
                {
                    upFlipText = this.CreateText(_flipWordTextInfo);
                    upFlipText.transform.SetParent(animationTran.transform, false);
                    var upCollider = upFlipText.GetComponentInChildren<BoxCollider>();
                    if (upCollider == null)
                    {
                        upFlipText.transform.localPosition = new Vector3(0, 0, -_flipWordTextInfo.richInfo.depth * 0.5f - PnaleZPositionOffset);//往上平移一点，避免Z冲突
                    }
                    else
                    {
                        upFlipText.transform.localPosition = new Vector3(0, 0, -upCollider.size.z * 0.5f - PnaleZPositionOffset);//往上平移一点，避免Z冲突
                    }
                }


                //创建下半部分翻页文字
                GameObject downFlipText = null;
                // A back face is made only for columns covered by the up string. A leading column
                // that only the longer down string has, such as column 0 going from 100 to 99,
                // gets none.
                if (currentDown.Length <= currentUpValue.Length || info.Key >= currentDown.Length - currentUpValue.Length)
                {
                    //这里需要将文字反转，并将数值减去1，实际才会与上面的文字正确匹配
                    if (currentUpValue.Length == currentDown.Length || info.Key > _maxWordNum - _currentShowingTextCount)
                    {
                        // The flipped character is parsed as a digit, and the back face shows the
                        // digit one step on, wrapping within 0 to 9. Counting up, '9' becomes '0';
                        // counting down, '0' becomes '9'. A new leading column, such as column 0
                        // from 99 to 100, keeps '1' on both faces.
                        int index = int.Parse(_flipWordTextInfo.text);
                        if (_startVal > _endVal)
                        {
                            index = (index - 1 + 10) % 10;
                        }
                        else
                        {
                            index = (index + 1) % 10;
                        }
                        _flipWordTextInfo.text = index.ToString();
                    }
                    downFlipText = this.CreateText(_flipWordTextInfo);
                    downFlipText.transform.SetParent(animationTran.transform, false);
                    var downCollider = downFlipText.GetComponentInChildren<BoxCollider>();
                    if (downCollider == null)
                    {
                        downFlipText.transform.localPosition = new Vector3(0, 0, _flipWordTextInfo.richInfo.depth * 0.5f + PnaleZPositionOffset);//往下平移一点，避免Z冲突
                    }
                    else
                    {
                        downFlipText.transform.localPosition = new Vector3(0, 0, downCollider.size.z * 0.5f + PnaleZPositionOffset);//往下平移一点，避免Z冲突
                    }
                    // Euler(0, 180, 180) equals a half turn about X. So once the root has rotated
                    // to -180 on X, this back face ends upright and facing the front.
                    downFlipText.transform.localRotation = Quaternion.Euler(0, 180, 180);
                }

                Transform panel = null;
                if (HasBackground() == false)
                {
                    // The flip panel is one digit cell in size; the row's scaling comes through
                    // ClockNumber instead.
                    panel = animationTran.transform.Find("ClockPanel");
                    if (panel == null)//动画版幅不用大小改变
                    {
                        panel = CreatePanel().transform;
                        panel.name = "ClockPanel";
                        panel.SetParent(animationTran.transform, false);
                        panel.localScale = new Vector3(this._maxWordWidth, this._maxWordHeight, PanelZScale);
                    }
                }

                // This turns the key into a position inside the shown width. With grid 3 and 2
                // digits shown, column 2 becomes index 1; a column left of the shown row is
                // clamped to index 0.
                animationTran.transform.localPosition = new Vector3(GetXPosition(info.Key - (_maxWordNum - _currentShowingTextCount), _currentShowingTextCount), 0, 0);//改变位置至要翻页的位置
                DynamicNumberUtility.CullingGameObject(upFlipText, false, 0.5f);
                DynamicNumberUtility.CullingGameObject(downFlipText, true, 0.5f);
                DynamicNumberUtility.CullingGameObject(panel?.gameObject, false, 0.5f);
                var clockAni = new ClockAnimation();
                // Columns left of the last one get 10 intervals per place. That is capped at 0.3,
                // rounded down to whole intervals, then raised back to at least one interval. With
                // _intervalTime at 1 the cap floors to 0, so every flip lasts 1.
                var aniTime = _intervalTime;
                if (_maxWordNum - info.Key - 1 > 0)
                {
                    aniTime = (_maxWordNum - info.Key - 1) * 10 * _intervalTime;
                    if (aniTime > 0.3f)
                    {
                        aniTime = Mathf.FloorToInt(0.3f / _intervalTime) * _intervalTime;
                    }
                    aniTime = Mathf.Max(aniTime, _intervalTime);
                }
                clockAni.SetData(animationTran.transform, aniTime, info.Key);
                clockAni.onOver.AddListener(OnOneClockAnimationOver);
                clockAni.Play();
                // Storing the flip by column lets the next step, and Pause, Resume and Stop, reach
                // it.
                _dicAnimation[info.Key] = clockAni;
            }

            // When any column flips, every flip still alive is repositioned, because a change in
            // shown width shifts all column positions.
            if (_flipWordInfo.Count > 0)
            {
                foreach (var item in _dicAnimation)
                {
                    if (item.Value.animationTran != null)
                    {
                        item.Value.animationTran.localPosition = new Vector3(GetXPosition(item.Key - (_maxWordNum - _currentShowingTextCount), _currentShowingTextCount), 0, 0);
                    }
                }
            }

            if (_flipWordInfo.Count > 0)
            {
                PlayAudio();
            }

            // The collider and panel are resized for the new width before listeners hear about the
            // step.
            UpdateCollider();

            this.onPlayUpdate?.Invoke(_data);
        }

        private void OnOneClockAnimationOver(ClockAnimation animation, int index)
        {
            // This runs when a single flip ends: its root is destroyed. With a background, the up
            // digit in that column gets culling value 0 back. childIndex maps the column into the
            // right-aligned children; for example, 2 children in grid 3 turn column 2 into child
            // 1. Out-of-range columns are skipped.
            GameObject.Destroy(animation.animationTran.gameObject);
            animation.animationTran = null;
            if (HasBackground() == true && _upTextObj != null)
            {
                var count = _upTextObj.transform.childCount;
                var childIndex = count - _maxWordNum + index;
                if (childIndex >= 0 && childIndex < count)
                {
                    DynamicNumberUtility.CullingGameObject(_upTextObj.transform.GetChild(childIndex).gameObject, false, 0);
                }
            }
        }

        /// <summary>
        /// 动画播放结束
        /// </summary>
        private void OnAnimationOver()
        {
            // This is the natural end of the tween. Unlike Stop, it keeps the final digits on
            // screen and raises onPlayOver rather than onPlayStop.
            aniState = AnimationState.Stop;
            StopAudio();
            ResetData();
            ResetTextToDefault();
            onPlayOver.Invoke(_data);
        }

        /// <summary>
        /// 设置初始状态值
        /// </summary>
        private void CreateStartText()
        {
            // Nothing is built when IsValid returns false.
            if (IsValid() == false)
            {
                return;
            }
            CalcWordMaxSize();
            float maxScale = Mathf.Max(_data.startScale, _data.endScale);
            _upTextObj = new GameObject("NumberRoot");
            _upTextObj.transform.SetParent(this.transform, false);
            _currentShowingTextCount = _data.startValue.Length;
            var chars = CreateTextByWord(_data.startValue);
            // A width of 0 makes SortWordPosition use the digit count, so the start row is
            // centred.
            SortWordPosition(chars, 0);
            for (int i = 0; i < chars.Count; ++i)
            {
                chars[i].transform.SetParent(_upTextObj.transform, false);
            }
            _upTextObj.transform.localScale = new Vector3(maxScale, maxScale, maxScale);//保证每个数字监听与生成的大小保持一致
            if (HasBackground() == true)
            {
                if (_panel != null)
                {
                    GameObject.Destroy(_panel.gameObject);
                    _panel = null;
                }
            }
            else
            {
                if (_panel == null)
                {
                    _panel = CreatePanel().transform;
                    _panel.SetParent(this.transform, false);
                    // The panel sits one text depth along +Z from the digits.
                    _panel.transform.localPosition = new Vector3(0, 0, _data.textInfo.richInfo.depth);
                }
            }
            _clockNumber = new GameObject("ClockNumber");
            _clockNumber.transform.SetParent(this.transform, false);
            _clockNumber.transform.localScale = new Vector3(maxScale, maxScale, maxScale);
            _clockNumber.transform.localPosition = new Vector3(0, 0, -_data.textInfo.richInfo.depth - PnaleZPositionOffset);//往下平移一点，避免Z冲突
            UpdateCollider();
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        private void ResetData()
        {
            // This drops references only; it neither kills the tween nor stops the flips.
            _tweener = null;
            _dicAnimation.Clear();
        }

        /// <summary>
        /// 重置字体
        /// </summary>
        private void ResetTextToDefault()
        {
            // The down row and the pooled digits are removed, and the up row is set back to
            // culling value 0; the up row itself stays.
            if (_downTextObj != null)
            {
                GameObject.Destroy(_downTextObj);
                _downTextObj = null;
            }
            if (_upTextObj != null)
            {
                DynamicNumberUtility.CullingGameObject(_upTextObj, false, 0);
            }
            for (int i = 0; i < _poolsText.Count; i++)
            {
                GameObject.Destroy(_poolsText[i]);
            }
            _poolsText.Clear();
            _flipWordInfo.Clear();
        }

        /// <summary>
        /// 按照单个文字创建
        /// </summary>
        private List<GameObject> CreateTextByWord(string text)
        {
            // One text object per character lets each digit be placed and swapped on its own.
            List<GameObject> objs = new List<GameObject>();
            for (int i = 0; i < text.Length; ++i)
            {
                objs.Add(this.CreateText(text[i].ToString()));
            }
            return objs;
        }

        /// <summary>
        /// 按照单个文字创建
        /// </summary>
        private List<GameObject> CreateTextByWord(string text, GameObject root)
        {
            if (root == null)
            {
                return CreateTextByWord(text);
            }
            else
            {
                // Every current child goes to the pool first; the loop runs from the end because
                // AddToPool unparents each one. New digits then reuse pooled objects as parents in
                // order, and fresh ones are created when the pool runs dry.
                for (int i = root.transform.childCount - 1; i >= 0; i--)
                {
                    AddToPool(root.transform.GetChild(i).gameObject);
                }

                List<GameObject> objs = new List<GameObject>();
                for (int i = 0; i < text.Length; ++i)
                {
                    var parentObj = GetFromPool();
                    if (parentObj == null)
                    {
                        objs.Add(this.CreateText(text[i].ToString()));
                    }
                    else
                    {
                        parentObj.SetActive(true);
                        objs.Add(this.CreateText(text[i].ToString(), parentObj));
                    }
                }
                return objs;
            }
        }

        /// <summary>
        /// 排序单词位置 
        /// </summary>
        private void SortWordPosition(List<GameObject> objs, int maxWordCount)
        {
            // The digits are right-aligned in maxWordCount cells centred on 0; a count smaller
            // than the number of digits is raised to match. With cell width w, 2 digits in 3 cells
            // sit at 0 and w, matching GetXPosition indices 1 and 2.
            if (objs.Count > maxWordCount)
            {
                maxWordCount = objs.Count;
            }
            var blockTotalWidth = maxWordCount * _maxWordWidth;
            float startX = -blockTotalWidth * 0.5f + _maxWordWidth * 0.5f + (maxWordCount - objs.Count) * _maxWordWidth;
            for (int i = 0; i < objs.Count; ++i)
            {
                objs[i].transform.localPosition = new Vector3(startX, 0, 0);
                startX += _maxWordWidth;
            }
        }

        /// <summary>
        /// 获取X位置
        /// </summary>
        private float GetXPosition(int index, int maxWordCount)
        {
            // This returns cell centres for maxWordCount cells of width _maxWordWidth, centred on
            // 0, with the index clamped into range. With 3 cells, index 0 is at -w and index 2 at
            // w.
            if (index >= maxWordCount)
            {
                index = maxWordCount - 1;
            }
            if (index < 0)
            {
                index = 0;
            }
            var blockTotalWidth = maxWordCount * _maxWordWidth;
            float startX = -blockTotalWidth * 0.5f + _maxWordWidth * 0.5f;
            return startX + index * _maxWordWidth;
        }

        /// <summary>
        /// 计算文字最大的宽和高
        /// </summary>
        private void CalcWordMaxSize()
        {
            // Cell width is the largest advance among the digits '0' to '9', and cell height is
            // the line height. Both are scaled by text size over units per em. If the font is not
            // found, the previous sizes stay.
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
                var scale = _data.textInfo.richInfo.size / font.unitsPerEM;
                _maxWordWidth = maxWidth * scale;
                _maxWordHeight = font.lineHeight * scale;
            }
        }

        /// <summary>
        /// 获取字符的advanceX宽度
        /// </summary>
        /// <param name="font"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private float GetCharAdvanceX(SharpFontInfo font, char c)
        {
            // A digit whose glyph data cannot be set counts as width 0.
            if (font.SetGlyphBaseData(c) == true)
            {
                return font.glyphs[c].advanceX;
            }
            return 0;
        }

        private void AddToPool(GameObject obj)
        {
            // Pooled objects are reset to culling value 0, hidden, detached and given no rotation,
            // so nothing carries over from earlier use.
            DynamicNumberUtility.CullingGameObject(obj, false, 0);
            _poolsText.Add(obj);
            obj.SetActive(false);
            obj.transform.SetParent(null, false);
            obj.transform.localRotation = Quaternion.identity;
        }

        private GameObject GetFromPool()
        {
            // Objects are taken from the front, so they are reused in the order they were pooled;
            // null means the pool is empty.
            GameObject go = null;
            if (_poolsText.Count > 0)
            {
                go = _poolsText[0];
                _poolsText.RemoveAt(0);
            }
            return go;
        }

        //清除自身节点下的所有孩子节点
        public override void DestroyDNChild()
        {
            // Only the up row, the down row, the ClockNumber root and the panel are destroyed;
            // other children stay.
            for (int i = transform.childCount - 1; i >= 0; --i)
            {
                var go = transform.GetChild(i).gameObject;
                if ((go == _upTextObj) || (go == _downTextObj) || go == _clockNumber)
                {
                    GameObject.Destroy(go);
                }
            }
            if (_panel != null)
            {
                GameObject.Destroy(_panel.gameObject);
                _panel = null;
            }
        }

        /// <summary>
        /// 创建长方体识别区
        /// </summary>
        private GameObject CreatePanel()
        {
            // The panel is a unit square from -0.5 to 0.5, so callers set its size through
            // localScale.
            List<Vector3> pointList = new List<Vector3> {
                  new Vector3(-0.5f, 0.5f, 0f),
                  new Vector3(0.5f, 0.5f, 0f),
                  new Vector3(0.5f, -0.5f, 0f),
                  new Vector3(-0.5f, -0.5f, 0f)};
            var targetObj = ConvexPolygonPlaneMesh.CreateMesh(pointList, Instantiate(ObjectPool<Material>.Get(StringDefine.TEXT_3D_MAINT)), new Color32(245, 245, 245, 255), true, 3000);
            return targetObj;
        }

        /// <summary>
        /// 是否有背景
        /// </summary> 
        private bool HasBackground()
        {
            // Any background effect other than None turns off the down row, the panels and the
            // front flip copies.
            return _data.textInfo.effectBackTypeEnum != TextInfo.EffectBackType.None;
        }
    }
}
