namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The animation templates. The item actions carry the numeric ids of the action table
    /// (ThirdPlugins/ActionComponent/DefaultAction.json): 1xx enter, 2xx emphasis, 3xx exit, 4xx motion paths.
    /// </summary>
    public enum ActionTypeID
    {
        None = 0,
        ActionEnter = 1,
        ActionEmphasis = 2,
        ActionEffect_FlyText3D = 10,
        ActionEffect_Interval_FlyText3D = 11,
        ActionEffect_FlyText2D = 12,
        ActionEffect_Swing = 13,
        ActionEffect_ExpandPicture = 14,
        ActionEffect_WaterFlow = 15,
        ActionEffect_ModelLoop = 16,
        ActionEffect_ModelOneTime = 17,
        ActionEffect_SelfieSelection = 18,
        TextByOneFlop = 20,
        TextByOneSwing = 21,
        ID_SWING = 22,
        ID_FLOW_LIGHT = 23,

        ActionItem_None = 99,
        ActionItem_BlindsIn = 100,
        ActionItem_FlyIn = 101,
        ActionItem_RhombusIn = 102,
        ActionItem_WheelIn = 103,
        ActionItem_CircleIn = 104,
        ActionItem_BoxIn = 105,
        ActionItem_JumpIn = 106,
        ACTIONITEM_TOYCAR = 108,
        ActionItem_RotateMoveIn = 109,
        ActionItem_FadeIn = 110,
        ActionItem_Appear = 112,
        ActionItem_RotateIn = 113,

        Action_Item_EnlargeShrink = 200,
        Action_Item_Gyroscope = 201,
        Action_Item_BoldShow = 205,

        ActionItem_BlindsOut = 301,
        ActionItem_FlyOut = 302,
        ActionItem_RhombusOut = 303,
        ActionItem_WheelOut = 304,
        ActionItem_CircleOut = 305,
        ActionItem_BoxOut = 306,
        ActionItem_JumpOut = 307,
        ActionItem_RotateMoveOut = 309,
        ActionItem_FadeOut = 310,
        ActionItem_Disappear = 312,
        ActionItem_RotateOut = 313,

        ActionItem_MoveUp = 400,
        ActionItem_MoveDown = 401,
        ActionItem_MoveLeft = 402,
        ActionItem_MoveRight = 403,
        Action_Item_MoveRuteup = 404,
        Action_Item_MoveRuteDown = 405,
    }
}
