using System.Collections.Generic;
using PriviZo.InputEvent;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The editor's shortcut table: which key combination calls which function. Ctrl, Shift and Alt
    /// in a combination accept the left or the right key. While shortcuts are released or shielded,
    /// no combination is reported as pressed.
    /// </summary>
    public class ShortcutKeysManager
    {
        public enum ShortcutKeysFunctionName
        {
            None,
            ShowBegin, ShowCurrentPage, EndShow, SaveFile, SaveAs, OpenFile, CreateNewFile, CreateNewPage,
            RotateObjectClockwise, RotateObjectAnticlockwise, RotateObjectClockwiseSlowly, RotateObjectAnticlockwiseSlowly, ChangeRotateDirection,
            MoveObjectLeft, MoveObjectRight, MoveObjectUp, MoveObjectDown,
            MoveObjectLeftSlowly, MoveObjectRightSlowly, MoveObjectUpSlowly, MoveOjbectDownSlowly,
            ExpandWidthEqualRatio, ShrinkWidthEqualRatio, ExpandHeightEqualRatio, ShrinkHeightEqualRatio,
            ExpandWidthEqualRatioSlowly, ShrinkWidthEqualRatioSlowly, ExpandHeightEqualRatioSlowly, ShrinkHeightEqualRatioSlowly,
            SelectTextToObj, SelectObjToText, SelectAll, SelectOther, CopyResourceInMouse,
            Copy, Cut, Paste, Delete, Undo, Redo, Hyperlink, ShowNote,
            NextPage, PrevPage, ItemNextPage, ItemPrePage, PageViewListNextPage, PageViewListPrePage,
            ChangePageOrderUp, ChangePageOrderDown, TurnToPage, SwitchFile,
            Ctrl, Esc, Return, ImmediatelyClose, ShowLogViewer,
        }

        private static ShortcutKeysManager _instance;
        public static ShortcutKeysManager Instance
        {
            get { return _instance ?? (_instance = new ShortcutKeysManager()); }
        }

        private ShortcutControlObj _shorcutControlObj;
        public ShortcutControlObj shorcutControlObj
        {
            get { return _shorcutControlObj ?? (_shorcutControlObj = new ShortcutControlObj()); }
        }

        /// <summary>
        /// The function a pressed check matched on the key event before the current one.
        /// </summary>
        public ShortcutKeysFunctionName LastFunction { get; private set; }

        private KeyboardManager.ResonseInfo _currentEvent;
        private ShortcutKeysFunctionName _currentFunction;

        private bool _enabled;
        private readonly List<object> _shields = new List<object>();
        private readonly Dictionary<ShortcutKeysFunctionName, List<KeyCode[][]>> _table = new Dictionary<ShortcutKeysFunctionName, List<KeyCode[][]>>();

        private static readonly KeyCode[] CtrlKeys = { KeyCode.LeftControl, KeyCode.RightControl };
        private static readonly KeyCode[] ShiftKeys = { KeyCode.LeftShift, KeyCode.RightShift };
        private static readonly KeyCode[] AltKeys = { KeyCode.LeftAlt, KeyCode.RightAlt };

        private ShortcutKeysManager()
        {
            Add(ShortcutKeysFunctionName.ShowBegin, "F5");
            Add(ShortcutKeysFunctionName.ShowCurrentPage, "Shift+F5");
            Add(ShortcutKeysFunctionName.EndShow, "Escape");
            Add(ShortcutKeysFunctionName.SaveFile, "Ctrl+S");
            Add(ShortcutKeysFunctionName.SaveAs, "Ctrl+Shift+S");
            Add(ShortcutKeysFunctionName.OpenFile, "Ctrl+O");
            Add(ShortcutKeysFunctionName.CreateNewFile, "Ctrl+N");
            Add(ShortcutKeysFunctionName.CreateNewPage, "Ctrl+M");
            Add(ShortcutKeysFunctionName.RotateObjectClockwise, "Alt+RightArrow");
            Add(ShortcutKeysFunctionName.RotateObjectAnticlockwise, "Alt+LeftArrow");
            Add(ShortcutKeysFunctionName.RotateObjectClockwiseSlowly, "Alt+Ctrl+RightArrow");
            Add(ShortcutKeysFunctionName.RotateObjectAnticlockwiseSlowly, "Alt+Ctrl+LeftArrow");
            Add(ShortcutKeysFunctionName.ChangeRotateDirection, "Alt+R");
            Add(ShortcutKeysFunctionName.MoveObjectLeft, "LeftArrow");
            Add(ShortcutKeysFunctionName.MoveObjectRight, "RightArrow");
            Add(ShortcutKeysFunctionName.MoveObjectUp, "UpArrow");
            Add(ShortcutKeysFunctionName.MoveObjectDown, "DownArrow");
            Add(ShortcutKeysFunctionName.MoveObjectLeftSlowly, "Ctrl+LeftArrow");
            Add(ShortcutKeysFunctionName.MoveObjectRightSlowly, "Ctrl+RightArrow");
            Add(ShortcutKeysFunctionName.MoveObjectUpSlowly, "Ctrl+UpArrow");
            Add(ShortcutKeysFunctionName.MoveOjbectDownSlowly, "Ctrl+DownArrow");
            Add(ShortcutKeysFunctionName.ExpandWidthEqualRatio, "Shift+RightArrow");
            Add(ShortcutKeysFunctionName.ShrinkWidthEqualRatio, "Shift+LeftArrow");
            Add(ShortcutKeysFunctionName.ExpandHeightEqualRatio, "Shift+UpArrow");
            Add(ShortcutKeysFunctionName.ShrinkHeightEqualRatio, "Shift+DownArrow");
            Add(ShortcutKeysFunctionName.ExpandWidthEqualRatioSlowly, "Ctrl+Shift+RightArrow");
            Add(ShortcutKeysFunctionName.ShrinkWidthEqualRatioSlowly, "Ctrl+Shift+LeftArrow");
            Add(ShortcutKeysFunctionName.ExpandHeightEqualRatioSlowly, "Ctrl+Shift+UpArrow");
            Add(ShortcutKeysFunctionName.ShrinkHeightEqualRatioSlowly, "Ctrl+Shift+DownArrow");
            Add(ShortcutKeysFunctionName.SelectTextToObj, "Escape");
            Add(ShortcutKeysFunctionName.SelectObjToText, "Return", "KeypadEnter");
            Add(ShortcutKeysFunctionName.SelectAll, "Ctrl+A");
            Add(ShortcutKeysFunctionName.SelectOther, "Tab");
            Add(ShortcutKeysFunctionName.CopyResourceInMouse, "Ctrl+Mouse0");
            Add(ShortcutKeysFunctionName.Copy, "Ctrl+C");
            Add(ShortcutKeysFunctionName.Cut, "Ctrl+X");
            Add(ShortcutKeysFunctionName.Paste, "Ctrl+V");
            Add(ShortcutKeysFunctionName.Delete, "Delete", "Backspace");
            Add(ShortcutKeysFunctionName.Undo, "Ctrl+Z");
            Add(ShortcutKeysFunctionName.Redo, "Ctrl+Y");
            Add(ShortcutKeysFunctionName.Hyperlink, "Ctrl+K");
            Add(ShortcutKeysFunctionName.ShowNote, "Ctrl+Shift+N");
            Add(ShortcutKeysFunctionName.NextPage, "RightArrow", "DownArrow", "PageDown", "Space", "N");
            Add(ShortcutKeysFunctionName.PrevPage, "LeftArrow", "UpArrow", "PageUp", "Backspace", "P");
            Add(ShortcutKeysFunctionName.ItemNextPage, "PageDown");
            Add(ShortcutKeysFunctionName.ItemPrePage, "PageUp");
            Add(ShortcutKeysFunctionName.PageViewListNextPage, "DownArrow", "PageDown");
            Add(ShortcutKeysFunctionName.PageViewListPrePage, "UpArrow", "PageUp");
            Add(ShortcutKeysFunctionName.ChangePageOrderUp, "Ctrl+UpArrow");
            Add(ShortcutKeysFunctionName.ChangePageOrderDown, "Ctrl+DownArrow");
            Add(ShortcutKeysFunctionName.TurnToPage, "Alpha0", "Alpha1", "Alpha2", "Alpha3", "Alpha4", "Alpha5", "Alpha6", "Alpha7", "Alpha8", "Alpha9",
                "Keypad0", "Keypad1", "Keypad2", "Keypad3", "Keypad4", "Keypad5", "Keypad6", "Keypad7", "Keypad8", "Keypad9", "Return", "KeypadEnter");
            Add(ShortcutKeysFunctionName.SwitchFile, "F6");
            Add(ShortcutKeysFunctionName.Ctrl, "Ctrl");
            Add(ShortcutKeysFunctionName.Esc, "Escape");
            Add(ShortcutKeysFunctionName.Return, "Return", "KeypadEnter");
            Add(ShortcutKeysFunctionName.ImmediatelyClose, "Ctrl+Alt+Q", "Ctrl+Alt+Shift+Q");
            Add(ShortcutKeysFunctionName.ShowLogViewer, "Ctrl+Alt+L");
        }

        // Each combination is written "Ctrl+Shift+S"; key names are KeyCode names.
        private void Add(ShortcutKeysFunctionName name, params string[] combinations)
        {
            List<KeyCode[][]> list = new List<KeyCode[][]>();
            foreach (string combination in combinations)
            {
                string[] parts = combination.Split('+');
                KeyCode[][] keys = new KeyCode[parts.Length][];
                for (int i = 0; i < parts.Length; i++)
                {
                    switch (parts[i])
                    {
                        case "Ctrl": keys[i] = CtrlKeys; break;
                        case "Shift": keys[i] = ShiftKeys; break;
                        case "Alt": keys[i] = AltKeys; break;
                        default: keys[i] = new[] { (KeyCode)System.Enum.Parse(typeof(KeyCode), parts[i]) }; break;
                    }
                }
                list.Add(keys);
            }
            _table[name] = list;
        }

        public void Init()
        {
            _enabled = true;
        }

        public void Release()
        {
            _enabled = false;
        }

        // While any owner shields them, the shortcuts are off.
        public void StartShieldShortcutKeys(object owner)
        {
            if (!_shields.Contains(owner))
                _shields.Add(owner);
        }

        public void EndShieldShortcutKeys(object owner)
        {
            _shields.Remove(owner);
        }

        private bool Active
        {
            get { return _enabled && _shields.Count == 0; }
        }

        /// <summary>
        /// True on a key going down or repeating while the held keys are exactly one combination of
        /// the function; a key-up event never counts (GetShortcutKeysUp answers that).
        /// </summary>
        public bool GetShortcutKeysPressed(ShortcutKeysFunctionName name, KeyboardManager.ResonseInfo eventinfo)
        {
            if (!Active || eventinfo == null || !(eventinfo.isKeyDown || eventinfo.isKeyPress) || eventinfo.keys == null)
                return false;
            List<KeyCode[][]> list;
            if (!_table.TryGetValue(name, out list))
                return false;
            foreach (KeyCode[][] combination in list)
            {
                if (Matches(combination, eventinfo.keys))
                {
                    if (eventinfo != _currentEvent)
                    {
                        LastFunction = _currentFunction;
                        _currentEvent = eventinfo;
                    }
                    _currentFunction = name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a key of one of the function's combinations went up; the caller reads from
        /// the event which keys went up and which are still held.
        /// </summary>
        public bool GetShortcutKeysUp(ShortcutKeysFunctionName name, KeyboardManager.ResonseInfo eventinfo)
        {
            if (!Active || eventinfo == null || !eventinfo.isKeyUp || eventinfo.upKeys == null)
                return false;
            List<KeyCode[][]> list;
            if (!_table.TryGetValue(name, out list))
                return false;
            foreach (KeyCode[][] combination in list)
            {
                bool released = false;
                foreach (KeyCode[] key in combination)
                {
                    foreach (KeyCode code in key)
                        released |= eventinfo.upKeys.Contains(code);
                }
                if (released)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True while Ctrl, Alt and Shift are all held.
        /// </summary>
        public bool GetShortcutCombinationKeysPressed(KeyboardManager.ResonseInfo eventinfo)
        {
            if (eventinfo == null || eventinfo.keys == null)
                return false;
            return ContainsAll(new[] { CtrlKeys, AltKeys, ShiftKeys }, eventinfo.keys);
        }

        private static bool Matches(KeyCode[][] combination, List<KeyCode> keys)
        {
            return keys.Count == combination.Length && ContainsAll(combination, keys);
        }

        private static bool ContainsAll(KeyCode[][] combination, List<KeyCode> keys)
        {
            foreach (KeyCode[] key in combination)
            {
                bool found = false;
                foreach (KeyCode code in key)
                    found |= keys.Contains(code);
                if (!found)
                    return false;
            }
            return true;
        }
    }
}
