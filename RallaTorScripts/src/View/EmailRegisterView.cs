/*
 * Unity view for the email registration panel. On Start it looks up its input fields and buttons
 * by child path, exposes them as read-only properties, and then hands itself to an EmailRegister
 * presenter. All properties stay null until Start has run, and the identify-code panel starts
 * hidden.
 */
using RallaTor.Scripts.View;
using UnityEngine;
using UnityEngine.UI;
using RallaTor.Scripts.State;
using RallaTor.Scripts.ViewModel;

public class EmailRegisterView : MonoBehaviour
{
    /// <summary>
    /// 邮箱输入框
    /// </summary>
    private InputField _inputFieldEmail;

    public InputField InputFieldEmail { get { return _inputFieldEmail; } }

    /// <summary>
    /// 密码输入框
    /// </summary>
    private InputField _inputPassword;

    public InputField InputPassword { get { return _inputPassword; } }

    /// <summary>
    /// 重复密码输入框
    /// </summary>
    private InputField _inputConfirmPassword;

    public InputField InputConfirmPassword { get { return _inputConfirmPassword; } }

    /// <summary>
    /// 验证码输入框
    /// </summary>
    private InputField _inputIdentifyCode;
    public InputField InputIdentifyCode { get { return _inputIdentifyCode; } }

    /// <summary>
    /// 获取验证码按钮
    /// </summary>
    private Button _btnIdentifyCode;

    public Button BtnIdentifyCode { get { return _btnIdentifyCode; } }
    /// <summary>
    /// 立即注册按钮
    /// </summary>
    private Button _btnRegister;
    public Button BtnRegister { get { return _btnRegister; } }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button _btnClose;

    public Button BtnClose { get { return _btnClose; } }
    /// <summary>
    /// 输入验证码面板
    /// </summary>
    private Transform _inputIdentifyPanel;
    public Transform InputIdentifyPanel { get { return _inputIdentifyPanel; } }

    private Transform _panel;
    private void Start()
    {
        // The child paths below are relative to this object, so renaming or moving those children
        // in the prefab breaks the lookups.
        _panel = transform;
        _inputFieldEmail = _panel.GetChildCompoenet<InputField>("EmailPanel/EmailInputField");
        _inputPassword = _panel.GetChildCompoenet<InputField>("PasswordPanel/PasswordInputField");
        _inputConfirmPassword =  _panel.GetChildCompoenet<InputField>("ConfirmPasswordPanel/ConfirmPasswordInputField");
        _inputIdentifyCode = _panel.GetChildCompoenet<InputField>("IdentifyCodePanel/IdentifyCodeInputField");
        _btnIdentifyCode = _panel.GetChildCompoenet<Button>("IdentifyCodePanel/IdentifyCode/IdentifyCodeBtn");
        _btnRegister = _panel.GetChildCompoenet<Button>("RegisterNowPanel/RegisterNowBtn");
        _btnClose = _panel?.GetChildCompoenet<Button>("ReturnPanel/CloseBtn");
        // Transform.Find returns null when the path is missing, and the null-conditional call
        // below allows for that.
        _inputIdentifyPanel = _panel.Find("IdentifyCodePanel");

        // Created last so that every property is already set when the presenter receives this
        // view.
        var presenter = new EmailRegister(this);
        InputIdentifyPanel?.gameObject.SetActive(false);
    }
}
