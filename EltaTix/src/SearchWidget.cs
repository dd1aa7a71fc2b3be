/*
 * Search bar that raises onSearch with the typed text and shows up to five suggestion rows below
 * the input while typing. Typing in the focused field asks ResourcesCenterDataMgr for suggestions
 * and keeps the hash code the request returns. The callback ignores any answer whose code is not
 * the latest, fills the rows with the keyword highlighted, and moves the panel under the scene's
 * "Canvas" so it draws above other UI. CloseSearchPanel hides the rows and moves the panel back
 * under the input field; it runs on every search, clear, pick, disable and destroy. A search
 * starts from the button, the field's submit event, Enter just after editing, or a click on a
 * suggestion.
 */
using System.Collections.Generic;
using System;
using MultiLanguage;
using EltaTix.ResourcesCenterData;
using Newtonsoft.Json.Linq;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace EltaTix
{
    public class SearchWidget : MonoBehaviour
    {
        /// <summary>
        /// Every invocation in this class passes true for the bool.
        /// </summary>
        public Action<string,bool> onSearch;
        public Action onClear;

        [TransformBind("SearchArea/Dropdown", typeof(Dropdown))]
        Dropdown _dropdown;
        [TransformBind("SearchArea/InputField", typeof(InputField))]
        public InputField _inputField;
        [TransformBind("SearchArea/Split", typeof(InputField))]
        Image _split;
        [TransformBind("SearchBtn", typeof(Button))]
        Button _searchBtn;
        [TransformBind("SearchBtn/Text", typeof(Text))]
        Text _searchBtnText;
        [TransformBind("SearchArea/InputField/ClearBtn", typeof(Button))]
        Button _clearBtn;
        [TransformBind("SearchArea/InputField/wordpanel", typeof(RectTransform))]
        RectTransform _wordPanel;
        [TransformBind("SearchArea/InputField/wordpanel/txt1", typeof(RectTransform))]
        RectTransform _wordTxt1;
        [TransformBind("SearchArea/InputField/wordpanel/txt2", typeof(RectTransform))]
        RectTransform _wordTxt2;
        [TransformBind("SearchArea/InputField/wordpanel/txt3", typeof(RectTransform))]
        RectTransform _wordTxt3;
        [TransformBind("SearchArea/InputField/wordpanel/txt4", typeof(RectTransform))]
        RectTransform _wordTxt4;
        [TransformBind("SearchArea/InputField/wordpanel/txt5", typeof(RectTransform))]
        RectTransform _wordTxt5;
        /// <summary>
        /// One node per suggestion row, built in Awake in order txt1 to txt5; the callback fills
        /// them by index.
        /// </summary>
        List<WordAssociateNode> associateNode;

        /// <summary>
        /// Text of the last picked suggestion, emptied by the clear button. Typing text equal to it
        /// requests no suggestions, so filling the field with a pick does not reopen the panel.
        /// </summary>
        string _searchMes;
        /// <summary>
        /// Hash code of the most recent suggestion request; the callback compares against it so
        /// late answers for older text are discarded.
        /// </summary>
        int _searchAssoicateHasCode;


        /// <summary>
        /// Raised when text changes or editing ends with text in the field. Update searches if
        /// Enter is pressed while it is set, and the delayed close clears it after 0.1 s.
        /// </summary>
        private bool _endEdit = false;

        void Awake()
        {
            this.AutoSetField(transform);
            associateNode = new List<WordAssociateNode>();
            associateNode.Add(new WordAssociateNode(_wordTxt1, OnAssoicatePointerDown));
            associateNode.Add(new WordAssociateNode(_wordTxt2, OnAssoicatePointerDown));
            associateNode.Add(new WordAssociateNode(_wordTxt3, OnAssoicatePointerDown));
            associateNode.Add(new WordAssociateNode(_wordTxt4, OnAssoicatePointerDown));
            associateNode.Add(new WordAssociateNode(_wordTxt5, OnAssoicatePointerDown));
            // The panel starts hidden and attached under the input field.
            CloseSearchPanel();
            //搜索按钮
            _searchBtn.onClick.AddListener(OnSearchBtnClick);

            _inputField.onValueChanged.AddListener((string mes) =>
            {
                _clearBtn.gameObject.SetActive(!string.IsNullOrEmpty(mes));

                // isFocused keeps text set from code while the field is unfocused from requesting
                // suggestions.
                if (!string.IsNullOrEmpty(mes) && _searchMes != mes && _inputField.isFocused)
                {
                    _endEdit = true;
                    _searchAssoicateHasCode = ResourcesCenterDataMgr.Instance.OnSearchAssoicate(mes
                        , OnSearchAssoicateCallBack, 5);
                }
                else
                {
                    if (string.IsNullOrEmpty(mes))
                    {
                        //清空
                        CloseSearchPanel();
                    }
                }
            });

            // Submitting the field runs the same path as the button, which also refocuses the
            // field.
            _inputField.OnSubmitAsObservable().Subscribe(_ =>
            {
                OnSearchBtnClick();
            });

            _clearBtn.onClick.AddListener(OnClearBtnClick);

            //这个是监听失去焦点鼠标点击事件
            _inputField.onEndEdit.AddListener(
               (string x) =>
               {
               // Both branches close the panel 0.1 s later instead of at once, so the suggestion
               // rows stay live briefly after focus leaves; only non-empty text arms Enter
               // detection.
               if (!string.IsNullOrEmpty(_inputField.text))
                   {
                       _endEdit = true;
                       CloseSearchPanelWithTime();
                   }
                   else
                   {
                       CloseSearchPanelWithTime();
                   }
               });

            SetLanguage();
            MultiLanguageManager.Instance.OnLanguageChanged += Instance_OnLanguageChanged;
        }

        private void Instance_OnLanguageChanged(object sender, EventArgs e)
        {
            SetLanguage();
        }

        private void SetLanguage()
        {
            if (_searchBtnText)
            {
                _searchBtnText.text = MultiLanguageDef.Ndr_Search;
            }
        }

        private void CloseSearchPanelWithTime()
        {
            // When the timer fires, it also clears _endEdit, closing Update's window for an Enter
            // press.
            Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_ => {
                _endEdit = false;
                CloseSearchPanel();
            });
        }

        void Update()
        {

            if (_endEdit)
            {
                // Enter must arrive while the flag is up; the flag is cleared before searching, so
                // one press gives one search from here.
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    _endEdit = false;
                    Debug.LogFormat("_pressedReturnKey");
                    CloseSearchPanel();
                    onSearch?.Invoke(_inputField.text,true);
                }
            }       
        }

        void OnSearchBtnClick()
        {
            Debug.LogFormat("OnSearchBtnClick:{0}", _inputField.text);
            CloseSearchPanel();
            // With empty text the panel closes and the field is refocused, but no search is
            // raised.
            if(!string.IsNullOrEmpty(_inputField.text)) onSearch?.Invoke(_inputField.text,true);
            _inputField.ActivateInputField();
        }

        void OnClearBtnClick()
        {
            Debug.LogFormat("OnClearBtnClick");
            CloseSearchPanel();
            // Emptying _searchMes lets the same text request suggestions again.
            _searchMes = string.Empty;
            _inputField.text = string.Empty;
            onClear?.Invoke();
        }

        private void OnSearchAssoicateCallBack(int hashCode, string searchWord, string[] words)
        {
            if (_searchAssoicateHasCode != hashCode)
            {
                return;
            }

            // An empty word list closes the panel instead of showing an empty one.
            var hasWords = words.Length >= 1;
            if (!hasWords)
            {
                CloseSearchPanel();
                return;
            }
            // The panel moves under the object named "Canvas" and becomes its last sibling, so it
            // renders on top of that canvas's other children.
            var fxRoot = (GameObject.Find("Canvas").transform);
            _wordPanel.SetParent(fxRoot);
           
            _wordPanel.transform.SetAsLastSibling();
            _wordPanel.gameObject.SetActive(true);
            // Height is 30 per word, e.g. three words give 90.
            _wordPanel.sizeDelta = new Vector2(_wordPanel.sizeDelta.x, words.Length * 30);

            // Rows beyond the word count are hidden; words beyond the five rows are not shown.
            for (int i = 0, len = associateNode.Count; i < len; i++)
            {
                if (i < words.Length)
                {
                    var highLightStr = GetKeyWordHighlight(words[i], searchWord);
                    associateNode[i].nameText.text = highLightStr;
                    // mes keeps the plain word, so a pick searches without the color markup.
                    associateNode[i].mes = words[i];
                    associateNode[i].root.gameObject.SetActive(true);
                }
                else
                {
                    associateNode[i].root.gameObject.SetActive(false);
                }
            }   
        }

        void CloseSearchPanel()
        {
            foreach (var item in associateNode)
            {
                item.HideSelect();
            }
            _wordPanel.gameObject.SetActive(false);
            // Moving the panel back under the input field means it is disabled and destroyed with
            // this widget instead of staying under Canvas.
            _wordPanel.SetParent(_inputField.transform);
        }

        string GetKeyWordHighlight(string word, string keyword)
        {
            // Case-insensitive, first occurrence only; the keyword is inserted as typed, e.g. word
            // "UnityEngine" with keyword "unity" gives "<color=#27ace6>unity</color>Engine".
            var index = word.IndexOf(keyword,StringComparison.OrdinalIgnoreCase);
            if (index == -1)
                return word;

            var leftStr = word.Substring(0, index);
            var highStr = keyword;
            var rightStr = word.Substring(index+ keyword.Length);

            return $"{leftStr}<color=#27ace6>{highStr}</color>{rightStr}";

        }

        void OnAssoicatePointerDown(string mes)
        {
            CloseSearchPanel();
            _searchMes = mes;
            _inputField.text = mes;
            // Clearing the flag stops Update from raising a second search for this pick.
            _endEdit = false;
            onSearch?.Invoke(mes, true);
        }

        void OnDestroy() 
        {
            CloseSearchPanel();
        }

        void OnDisable()
        {
            CloseSearchPanel();
        }

        public void ShowIcon(bool isVisable)
        {
            if(_dropdown) _dropdown.gameObject.SetActive(isVisable);
            if(_split) _split.gameObject.SetActive(isVisable);
        }


        /// <summary>
        /// One suggestion row; its root must have children named "text" and "bg". bg shows while
        /// the pointer is over the row, and pointer down reports mes as read at that moment, so it
        /// reflects the latest fill.
        /// </summary>
        class WordAssociateNode
        {
            public Transform root;
            public Text nameText;
            public RectTransform bg;

            public string mes;

            public WordAssociateNode(Transform root, Action<string> pointDown)
            {
                this.root = root;
                nameText = root.Find("text").GetComponent<Text>();
                bg = root.Find("bg").GetComponent<RectTransform>();
                HideSelect();

                UIEventListen.Get(this.root.gameObject).onEnter = (PointerEventData data) =>
                {
                    bg.gameObject.SetActive(true);
                };

                UIEventListen.Get(this.root.gameObject).onExit = (PointerEventData data) =>
                {
                    HideSelect();
                };

                UIEventListen.Get(this.root.gameObject).onDown = (PointerEventData data) =>
                {
                    pointDown?.Invoke(mes);
                };
            }

            public void HideSelect()
            {
                bg.gameObject.SetActive(false);
            }
        }
    }
}
