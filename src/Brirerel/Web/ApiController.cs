/*
 * Holds the request and response that a request handler works on, together with an initializer and
 * a default action given at construction. The second constructor wraps an initializer that returns
 * nothing into one that always returns false, and keeps a null initializer as null.
 */
using System;

namespace Brirerel.Web
{
    /// <summary>表示处理请求的控制器。</summary>
    public abstract class ApiController
    {
        internal ApiOptions _options;
        internal Func<ApiController, bool> _func;
        internal Action<ApiController> _default;

        /// <summary>取得或设置请求。</summary>
        public ApiRequest Request { get; set; }

        /// <summary>取得或设置响应。</summary>
        public ApiResponse Response { get; set; }

        /// <summary>初始化类的新实例。</summary>
        /// <param name="initializer">处理请求的初始化器。</param>
        /// <param name="default">默认动作。</param>
        public ApiController(Func<ApiController, bool> initializer, Action<ApiController> @default)
        {
            // Neither argument is checked, so either may be null.
            _func = initializer;
            _default = @default;
        }

        /// <summary>初始化类的新实例。没有返回值的初始化器按返回 False 处理。</summary>
        /// <param name="initializer">处理请求的初始化器。</param>
        /// <param name="default">默认动作。</param>
        public ApiController(Action<ApiController> initializer, Action<ApiController> @default)
            : this(initializer == null ? null : new Func<ApiController, bool>(c => { initializer(c); return false; }), @default)
        {
        }
    }
}
