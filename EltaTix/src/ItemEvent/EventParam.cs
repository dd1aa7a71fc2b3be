/*
 * Holds string constants: EventParamKey lists parameter keys, and TriggerEventType lists trigger
 * event names. Each value equals its member name, so stored data must use exactly these spellings
 * to match.
 */
namespace EltaTix.ItemEvent
{
    //此处参数名称，为Inspect面板中追加的字段的名称
    public class EventParamKey
    {
        //程序集、类、方法
        public const string Path = "Path";
		public const string Assembly = "Assembly";
		public const string Class = "Class";
        public const string DlgName = "DlgName";
		public const string Method = "Method";
        public const string PPTState = "PPTState";
        public const string CustomData = "CustomData";
	}

    //触发事件类型，与IScriptItem.cs中的定义类型不一样。
    //此处类型定义为新添加的触发事件类型值
    public class TriggerEventType
    {
		public const string MouseDown = "MouseDown";
		public const string MouseUp = "MouseUp";
		public const string MouseClick = "MouseClick";
		public const string MouseEnter = "MouseEnter";
		public const string MouseExit = "MouseExit";
		public const string OnEnable = "OnEnable";
		public const string OnDisable = "OnDisable";
	}


}
