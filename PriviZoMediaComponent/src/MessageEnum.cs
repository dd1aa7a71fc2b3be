namespace PriviZo.MediaComponent
{
	public delegate void DelegateFor(int i);
	public delegate void DelegateProcess(int from, int to);

	public enum EMouseEvent
	{
		None,
		Click,     //单击
		Moving,    //不拖拽状态下鼠标在模型上移动
		Draging,   //拖拽
		Scrolling, //滚动 
		DoubleClick, //双击
		Down,      //按下
		Up,        //抬起
		Enter,   //进入
		Hover,   //停留
		Exit,    //脱离
	}
	
	public enum EMouseKey
	{
		/// <summary>
		/// Left, Right and Middle use Unity's mouse button indices 0 to 2; None is -1, outside
		/// them.
		/// </summary>
		None = -1,
		Left = 0,        //鼠标左键
		Right = 1,       //鼠标右键
		Middle = 2,      //鼠标中键
	}
}
