using Quarelio.Common.Configuration;
using Quarelio.Unity.Injection;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quarelio.Unity.Dialog
{
    /// <summary>
    /// 对话框数据实体示例，外部应用应自行实现数据实体类
    /// </summary>
    public class DialogBase : IDialogData
    {
        /// <summary>
        /// 对话框标题
        /// </summary>
        protected string _title;
        /// <summary>
        /// 对话框内容，显示在标题下方的文本
        /// </summary>
        protected string _content;
        /// <summary>
        /// 对话框优先级，用于出队列时按优先级顺序显示
        /// </summary>
        protected int _priority;
        /// <summary>
        /// 按钮回调会发生器，在显示对话框前配置，object为callbackobj的原样传入
        /// </summary>
        protected Action<object> _buttonClickCallback;
        /// <summary>
        /// 按钮名，object为callbackobj的原样传入
        /// </summary>
        protected Func<object, string> _buttonName;
        /// <summary>
        /// 是否在队列中，置为false时，由系统创建或销毁自动置为true
        /// </summary>
        protected bool _isInQueue;
        /// <summary>
        /// 对话框关闭时的回调
        /// </summary>
        protected Action _onDestroy;
        /// <summary>
        /// 点击关闭按钮后回调
        /// </summary>
        protected Action _onBack;
        /// <summary>
        /// 是否必须点击按钮才能关闭
        /// </summary>
        protected bool _isRequired;
        /// <summary>
        /// 点击按钮时先进行判断，返回true时才关闭对话框，否则保持显示
        /// </summary>
        protected Func<bool> _isValid;
        /// <summary>
        /// 对话框标题
        /// </summary>
        public virtual string Title { get => _title; set => _title = value; }
        /// <summary>
        /// 对话框内容，显示在标题下方的文本
        /// </summary>
        public virtual string Content { get => _content; set => _content = value; }

        public virtual bool IsInQueue { get => _isInQueue; set => _isInQueue = value; }
        /// <summary>
        /// 对话框优先级，用于出队列时按优先级顺序显示
        /// </summary>
        public virtual int Priority { get => _priority; set => _priority = value; }
        /// <summary>
        /// 按钮回调会发生器，在显示对话框前配置，object为callbackobj的原样传入
        /// </summary>
        public virtual Action<object> ButtonClick { get => _buttonClickCallback; set => _buttonClickCallback = value; }
        /// <summary>
        /// 按钮名，object为callbackobj的原样传入
        /// </summary>
        public virtual Func<object, string> ButtonName { get => _buttonName; set => _buttonName = value; }
        /// <summary>
        /// 点击按钮时先进行判断，返回true时才关闭对话框，否则保持显示
        /// </summary>
        public virtual Func<bool> IsValid { get => _isValid; set => _isValid = value; }
        /// <summary>
        /// 是否必须点击按钮才能关闭
        /// </summary>
        public virtual bool IsRequired { get => _isRequired; set => _isRequired = value; }
        /// <summary>
        /// 对话框关闭时的回调
        /// </summary>
        public virtual Action OnDestroy { get => _onDestroy; set => _onDestroy = value; }
        /// <summary>
        /// 点击关闭按钮后回调
        /// </summary>
        public virtual Action OnBack { get => _onBack; set => _onBack = value; }
        /// <summary>
        /// 按钮名默认委托方法返回string.Empty
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected virtual string GetButtonName(object index)
        {
            // The argument is ignored, so every button gets an empty label.
            return string.Empty;
        }
        /// <summary>
        /// 默认模型判断委托会方法返回true
        /// </summary>
        /// <returns></returns>
        public virtual bool IsValidation()
        {
            // Always true, so a button click closes the dialog unless this is overridden or
            // IsValid is replaced.
            return true;
        }
        /// <summary>
        /// 显示对话框，内部通过注入的项目接口调用ShowDialog(this)
        /// </summary>
        public virtual void ShowDialog()
        {
            // The project service is resolved again on every call, under the name
            // "Assembly-CSharp".
            var unity = ServiceProvider.CreateInjection<IQuarelioUnityProject>("Assembly-CSharp");
            // If nothing resolves, the dialog is silently not shown. The project receives this
            // instance, so it reads the property values current at show time.
            if (unity != null) unity.ShowDialog(this);
        }
        /// <summary>
        /// 对话框数据实体的构造函数
        /// </summary>
        /// <param name="onClickCallback"></param>
        protected DialogBase(Action<object> onClickCallback = null)
        {
            // The method group binds through virtual dispatch, so a subclass that overrides
            // IsValidation changes this default without touching the field. Assigning IsValid
            // later replaces it entirely.
            _isValid = IsValidation;
            // Like the validator, this binds to the most derived GetButtonName override. It stays
            // in effect until ButtonName is assigned.
            _buttonName = GetButtonName;
            // A null callback is accepted here.
            _buttonClickCallback = onClickCallback;
        }
    }
}
