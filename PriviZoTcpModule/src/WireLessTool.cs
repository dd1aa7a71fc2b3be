using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PriviZo.TcpModule;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public class WirelessMouseHelper
{
     public enum WIRELESSMOUSE_ACTION
    {
        MOUSE_TOUCH_NONE = 0,

        MOUSE_TOUCH_OPEN = 1,
        MOUSE_TOUCH_CLOSE = 2,
        MOUSE_TOUCH_MOVE = 3,
        MOUSE_TOUCH_DRAY = 4,

        MOUSE_TOUCH_LEFT_DOWN = 5,
        MOUSE_TOUCH_LEFT_UP = 6,

        MOUSE_TOUCH_LEFT_SINGLE_CLICK = 7,
        MOUSE_TOUCH_RIGHT_SINGLE_CLICK = 8,
        MOUSE_TOUCH_LEFT_DOUBLE_CLICK = 9,

        MOUSE_TOUCH_LEFT_WHEEL_UP = 10,
        MOUSE_TOUCH_LEFT_WHEEL_DOWN = 11
    }
}

public class WirelessMousePackage : SubjectToolPackage
{
    public int ActionIndex;
    public List<Vector2> Offsets = new List<Vector2>();

    public WirelessMousePackage(int toolID, bool bvisible):base(toolID,bvisible)
    {

    }

    public void Parse(JObject data)
    {
        if (data == null)
        {
            return;
        }

        ActionIndex = this.GetJObjIntValByKey(data,"action");

        JArray offsetArr = this.GetJArrayByKey(data,"offsets");
        
        Offsets.Clear();

        if(offsetArr != null)
        {
            for(int i = 0;i < offsetArr.Count;i++)
            {
                float offsetX = 0f;
                float offsetY = 0f;

                float.TryParse(offsetArr[i]["offset_x"].ToString(),out offsetX);
                float.TryParse(offsetArr[i]["offset_y"].ToString(),out offsetY);

                if(offsetX != 0f && offsetY != 0f)
                {
                    Offsets.Add(new Vector2(offsetX,offsetY));
                }
            }
        }

    }

    public Vector2 CalTotalOffset()
    {
        Vector2 offset = Vector2.zero;

        if(Offsets != null)
        {
            for(int i = 0;i < Offsets.Count;i++)
            {
                offset.x += Offsets[i].x * Screen.width;
                offset.y += Offsets[i].y * Screen.width;
            }
        }

        return offset;
    }

    private int GetJObjIntValByKey(JObject jObj, string key)
    {
        int ret = 0;
        JToken token;
        if (jObj.TryGetValue(key, out token))
        {
            int.TryParse(jObj[key].ToString(), out ret);
        }
        return ret;
    }
    private JArray GetJArrayByKey(JObject jObj, string key)
    {
        JArray ret = null;
        JToken token;
        if (jObj.TryGetValue(key, out token))
        {
            Debug.Log("## Uni Output ## cls:JsonHelper func:GetObjByKey info: obj json " + jObj[key].ToString()); 
            ret = JArray.Parse(jObj[key].ToString());
        }
        return ret;
    }
}

public class WirelessMousePackageManager : MonoBehaviour
{
    public static WirelessMousePackageManager _instance;
    public static WirelessMousePackageManager Instance
    {
        get
        {
            if(_instance == null)
            {
                lock(locker)
                {
                    if(_instance == null)
                    {
                        _instance = new WirelessMousePackageManager();
                    }
                }
            }

            return _instance;
        }
    }

    public WirelessMousePackage CreatePackage(string content)
    {
        WirelessMousePackage package = new WirelessMousePackage(917,true);

        JObject jdata = JsonConvert.DeserializeObject<JObject>(content);
        package.Parse(jdata);
        Vector2 offset = Vector2.zero;
        switch((WirelessMouseHelper.WIRELESSMOUSE_ACTION)package.ActionIndex)
        {
            case WirelessMouseHelper.WIRELESSMOUSE_ACTION.MOUSE_TOUCH_LEFT_SINGLE_CLICK:
                offset = Input.mousePosition;
                WirelessMouseWin.CallMouseButtonClick(0,offset.x,offset.y);
                break;
            case WirelessMouseHelper.WIRELESSMOUSE_ACTION.MOUSE_TOUCH_RIGHT_SINGLE_CLICK:
                offset = Input.mousePosition;
                WirelessMouseWin.CallMouseButtonClick(1, offset.x, offset.y);
                break;
            case WirelessMouseHelper.WIRELESSMOUSE_ACTION.MOUSE_TOUCH_MOVE:
                offset = package.CalTotalOffset();
                WirelessMouseWin.CallMouseMove(offset.x,offset.y);
                break;
        }
        return package;
    }

    private static readonly object locker = new object();
}

public class WirelessMouseWin
{
    [DllImport("user32")]
    public static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, int dwExtraInfo);

    private static int MOUSEEVENTF_LEFTDOWN = 0x0002;
    private static int MOUSEEVENTF_MOVE = 0x0001;
    private static int MOUSEEVENTF_LEFTUP = 0x0004;
    private static int MOUSEEVENTF_ABSOLUTE = 0x8000;
    private static int MOUSEEVENTF_RIGHTDOWN = 0x0008;
    private static int MOUSEEVENTF_RIGHTUP = 0x0010;
    private static int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
    private static int MOUSEEVENTF_MIDDLEUP = 0x0040;

    public static void CallMouseButtonClick(int btnCode,float x,float y)
    {
        if(btnCode == 0)
        {
            mouse_event(MOUSEEVENTF_LEFTDOWN, (int)x, (int)y, 0, 0);    
            mouse_event(MOUSEEVENTF_LEFTUP, (int)x, (int)y, 0, 0);  
        }
        else if(btnCode == 1)
        {
            mouse_event(MOUSEEVENTF_RIGHTDOWN, (int)x, (int)y, 0, 0);    
            mouse_event(MOUSEEVENTF_RIGHTUP, (int)x, (int)y, 0, 0);
        }
    }

    public static void CallMouseMove(float x,float y)
    {
        mouse_event(MOUSEEVENTF_MOVE, (int)x, (int)y, 0, 0);
    }

}
