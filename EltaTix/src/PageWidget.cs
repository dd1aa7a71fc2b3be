/*
 * Pagination bar with previous, next, first and last buttons and an input field for jumping to a
 * page. The current page lives in a ReactiveProperty whose changes decide which buttons are
 * enabled. SetPageData supplies the page count and current page; button clicks and confirmed input
 * go through SetPage, which ignores pages outside 1 to the total and otherwise raises
 * onPageChanged and refreshes the label. The field swaps between a rich-text label (FaceText)
 * shown at rest and the editable text shown while typing. onEndEdit raises a short-lived flag that
 * Update reads to tell an Enter press from simply leaving the field.
 */
using System;
using System.Timers;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    public class PageWidget : MonoBehaviour
    {
        /// <summary>
        /// onPageChanged fires for every accepted page change; the four callbacks below fire only
        /// from their own button and carry the requested page.
        /// </summary>
        public Action<int> onPageChanged;
        public Action<int> OnPagePreChanged;
        public Action<int> OnPageNextChanged;
        public Action<int> OnPageFirstChanged;
        public Action<int> OnPageEndChanged;

        private Button _prevBtn, _nextBtn,_headBtn,_endBtn;
        private InputField _inputField;
        private Text _placeHolderText,_valueText,_faceText;

        private int _totalPage = 0;
        /// <summary>
        /// Starts at 0, so before SetPageData all four buttons are disabled (0 &gt; 1 and 0 &lt; 0
        /// are both false).
        /// </summary>
        private ReactiveProperty<int> _currentPage = new ReactiveProperty<int>(0);

        /// <summary>
        /// Set by onEndEdit when the field holds text; cleared by Update on the next frame it runs,
        /// or by a 0.1 s timer.
        /// </summary>
        private bool _endEdit = false;

        void Awake()
        {
            
            Debug.Log("PageWidget:OnEnter");

            _prevBtn = transform.Find("Middle/Previous").GetComponent<Button>();
            _prevBtn.onClick.AddListener(OnPrevClick);

            _nextBtn = transform.Find("Middle/Next").GetComponent<Button>();
            _nextBtn.onClick.AddListener(OnNextClick);

            _headBtn = transform.Find("Head").GetComponent<Button>();
            _headBtn.onClick.AddListener(OnHeadClick);

            _endBtn = transform.Find("End").GetComponent<Button>();
            _endBtn.onClick.AddListener(OnEndClick);

            _currentPage.Subscribe((int value) => { OnPageValueChanaged(value); });

            _inputField = transform.Find("Middle/InputField").GetComponent<InputField>();
            _valueText = _inputField.transform.Find("Text").GetComponent<Text>();
            _faceText = _inputField.transform.Find("FaceText").GetComponent<Text>();
            _faceText.text = getColorPageStr();
            _placeHolderText = _inputField.transform.Find("Placeholder").GetComponent<Text>();

                // Clicking the label switches to edit mode: the placeholder shows "current /
                // total" as a hint, and the field is emptied and focused.
                _faceText.GetComponent<Button>().onClick.AddListener(()=> {
                //此时这里显示的文字是FaceText
                _inputField.enabled = true;
                _valueText?.gameObject.SetActive(true);
                _faceText?.gameObject.SetActive(false);
                _placeHolderText?.gameObject.SetActive(true);
                _placeHolderText.text = getPageStr();
                _inputField.text = string.Empty;
                _valueText.text = string.Empty;
                _inputField.ActivateInputField();
            });

            //输入数字检验不符合条件的标红
            _inputField.onValueChanged.AddListener((string x) => {
                Debug.LogFormat("onValueChanged:{0}", x);
                try
                {
                    // Non-numeric text makes Convert.ToInt32 throw FormatException, and the catch
                    // clears the field; numbers outside 1 to _totalPage turn red but stay
                    // editable.
                    if(!string.IsNullOrEmpty(x) && !IsValid(Convert.ToInt32(x)))
                    {
                        _valueText.color = Color.red;
                    }
                    else
                    {
                        _valueText.color = Color.white;
                    }
                    _placeHolderText.gameObject.SetActive(string.IsNullOrEmpty(x));
                }
                catch (FormatException ex)
                {
                    Console.WriteLine(ex);
                    _inputField.text = string.Empty;
                }
            });

            //改变和失去焦点都会出发该代理
            _inputField.onEndEdit.AddListener((string x) => {
                // Leaving edit mode always restores the label; the flag is raised only when
                // something was typed, so an empty field never commits.
                _valueText?.gameObject.SetActive(false);
                _faceText?.gameObject.SetActive(true);
                _placeHolderText?.gameObject.SetActive(false);
                //这句代码放在Update按键的前面
                if (!string.IsNullOrEmpty(_inputField.text))
                {
                    _endEdit = true;
                    Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_=> {
                        _endEdit = false;
                    });
                }
            });
        }

        void Update()
        {
            if(_endEdit)
            {
                // The flag is cleared on the first frame it is seen, so only an Enter press
                // registered in that frame commits the input; otherwise the field reverts to the
                // placeholder text and the label is rebuilt.
                _endEdit = false;
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    _placeHolderText.gameObject.SetActive(false);
                    string pageStr = _inputField.text;
                    //这个判断检查输入是否合法
                    if (string.IsNullOrEmpty(pageStr))
                    {
                        _inputField.text = _placeHolderText.text;
                        _faceText.text = _placeHolderText.text;
                    }
                    else
                    {
                        int inputPage = Convert.ToInt32(pageStr);
                        // Out-of-range numbers revert as if cancelled; e.g. with 5 pages, typing 7
                        // leaves the current page unchanged.
                        if (inputPage < 1 || inputPage > _totalPage)
                        {
                            _inputField.text = _placeHolderText.text;
                            _faceText.text = getColorPageStr();
                        }
                        else
                        {
                            SetPage(inputPage);
                        }
                    }

                    // The field stays disabled until the label is clicked, which re-enables it.
                    _inputField.enabled = false;
                }
                else
                {
                    _inputField.text = _placeHolderText.text;
                    _faceText.text = getColorPageStr();
                }
            }
        }

        /// <summary>
        /// 设置分页数据
        /// </summary>
        /// <param name="totalPage"></param>
        /// <param name="currentPage"></param>
        public void SetPageData(int totalPage, int currentPage)
        {
            _totalPage = totalPage;
            // ReactiveProperty only notifies when the value changes, so the button states are
            // refreshed directly for the case where only the total changed.
            _currentPage.Value = currentPage;
            _faceText.text = getColorPageStr();

            OnPageValueChanaged(currentPage);
        }

        /// <summary>
        /// 页面改变状态
        /// </summary>
        /// <param name="value"></param>
        private void  OnPageValueChanaged(int value)
        {
            Debug.LogFormat("OnPageValueChanaged:{0}", value);
            
            // First/previous are enabled above page 1, and next/last below the total: on page 3 of
            // 5 all four are on, and on page 5 next and last are off.
            _prevBtn.interactable = value > 1;
            _headBtn.interactable = _prevBtn.interactable;

            _nextBtn.interactable = value < _totalPage;
            _endBtn.interactable = _nextBtn.interactable;

          

        }

        private void OnPrevClick()
        {
            int pageValue = _currentPage.Value - 1;
            SetPage(pageValue);

            // Fires with the computed page whether or not SetPage accepted it.
            OnPagePreChanged?.Invoke(pageValue);
        }

        private void OnNextClick()
        {
            int pageValue = _currentPage.Value + 1;
            SetPage(pageValue);

            OnPageNextChanged?.Invoke(pageValue);
        }

        /// <summary>
        ///  回到第一页
        /// </summary>
        private void OnHeadClick()
        {
            SetPage(1);

            OnPageFirstChanged?.Invoke(1);
        }

        /// <summary>
        /// 最后一页
        /// </summary>
        private void OnEndClick()
        {
            // With a total of 0 this is SetPage(0), which is rejected, but OnPageEndChanged still
            // fires with 0.
            SetPage(_totalPage);

            OnPageEndChanged?.Invoke(_totalPage);
        }

        private string getPageStr()
        {
            return string.Format("{0} / {1}", _currentPage, _totalPage);
        }

        private string getColorPageStr()
        {
            // Rich-text label: the current page is tinted and drawn at size 16, and the total is
            // plain.
            return string.Format("<color=#E1AF2BFF><size=16>{0}</size></color> / {1}", _currentPage, _totalPage);
        }

        /// <summary>
        /// 设置页面
        /// </summary>
        /// <param name="page"></param>
        private bool SetPage(int page)
        {
            // Same range as IsValid: valid pages are 1 to _totalPage, so with a total of 0 every
            // page is rejected.
            if (page < 1 || page > _totalPage)
            {
                return false;
            }
            _currentPage.Value = page;
            // Listeners run after the new value is stored, before the input and label are reset.
            onPageChanged?.Invoke(_currentPage.Value);
            _inputField.text = string.Empty;
            _placeHolderText?.gameObject.SetActive(false);
            _placeHolderText.text = string.Empty;
            _faceText.text = getColorPageStr();
            return true;
        }

        /// <summary>
        /// 检验页数是否合法
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private bool IsValid(int page)
        {
            if (page <= 0 || page > _totalPage)
            {
                return false;
            }
            return true;
        }
    }
}
