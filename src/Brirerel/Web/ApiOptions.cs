/*
 * Holds per-provider switches for the request body limit, for what responses report and for extra
 * response headers, plus an optional default controller type. By default the body is unlimited and
 * cross-origin access is on with a 60-second max age. All other switches start off.
 */
using System;

namespace Brirerel.Web
{
    using System.Diagnostics;

    public class ApiOptions
    {
        #region 属性

        /// <summary>取得或设置总共允许接收请求体的最大长度。如需解除限制，请指定为 -1。</summary>
        public long MaxRequestBody { get; set; } = -1;

        /// <summary>取得或设置是否允许调用类的所有可公开访问的方法。</summary>
        public bool AllowEnumerate { get; set; }

        /// <summary>取得或设置是否提供 favicon.ico。</summary>
        public bool AllowFavIcon { get; set; }

        /// <summary>取得或设置是否提供 Robots.txt。</summary>
        public bool AllowRobots { get; set; }

        /// <summary>取得或设置是否需要将所有 JSON 响应格式化（包含缩进和换行符）。</summary>
        public bool JsonIndent { get; set; }

        /// <summary>取得或设置是否需要将链接升级到 HTTPS。</summary>
        public bool UpgradeHttps { get; set; }

        /// <summary>取得或设置是否需要在响应头中加入 `X-Action-Clock` 和 `X-Action-Duration`。</summary>
        public bool WithClock { get; set; }

        /// <summary>取得或设置是否需要允许跨域访问。默认值为 True。</summary>
        public bool WithAccessControl { get; set; } = true;

        /// <summary>取得或设置查询毗邻区时长的最大限值（区别于来自客户端的指定值），单位：秒。默认值为 1 分钟。</summary>
        public int AccessControlMaxAge { get; set; } = 1 * 60;

        /// <summary>取得或设置是否需要在响应头中加入 X-Content-Type-Options。</summary>
        public bool WithContentTypeOptions { get; set; }

        /// <summary>取得或设置是否需要报告执行时长。</summary>
        public bool WithDuration { get; set; }

        /// <summary>取得或设置指示是否在 <see cref="ApiResponse.Message"/> 包含异常信息。</summary>
        public bool WithException { get; set; }

        /// <summary>取得或设置是否需要报告模块名称。</summary>
        public bool WithModuleName { get; set; }

        /// <summary>取得或设置是否需要报告参数。</summary>
        public bool WithParameters { get; set; }

        /// <summary>取得或设置是否需要报告方法。</summary>
        public bool WithTarget { get; set; }

        /// <summary>取得或设置是否需要报告类型名称。</summary>
        public bool WithTypeName { get; set; }
        
        #endregion

        /// <summary>
        /// Null means no default controller. It is set only through the two SetDefault overloads.
        /// </summary>
        private Type _default;

        /// <summary>取得默认控制器。</summary>
        public Type Default { get { return _default; } }

        /// <summary>设置默认控制器。</summary>
        public void SetDefault<T>() where T : ApiController, new()
        {
            // The constraint accepts only ApiController subclasses with a public parameterless
            // constructor, so the stored type can be created without arguments.
            _default = typeof(T);
        }

        /// <summary>将默认控制器设置为无。</summary>
        public void SetDefault()
        {
            _default = null;
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are compiled only when DEBUG is
        /// defined. It switches on indented JSON plus exception, duration and parameter reporting.
        /// </summary>
        [Conditional("DEBUG")]
        private void Debug()
        {
            JsonIndent = true;
            WithException = true;
            WithDuration = true;
            WithParameters = true;
        }
    }
}
