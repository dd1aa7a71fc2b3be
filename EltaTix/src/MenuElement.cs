/*
 * Base for menu parts: both virtual methods only log a message, and Create returns null unless it
 * is overridden.
 */
using UnityEngine;
using PriviZo.InputEvent;
using UnityEngine.UI;
using PRIRAVEXCommon;
namespace EltaTix {
    class MenuElement {

        virtual  public GameObject Create() {
            LogHelper.Log("Create调用错误");
            return null;
        }

        virtual public void DestoryMouseListener() {
            LogHelper.Log("DestoryMouseListener调用错误");
        }
    }
}
