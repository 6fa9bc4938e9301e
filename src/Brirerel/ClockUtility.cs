using System;

namespace Brirerel {
    /// <summary>
    /// 提供时间功能。
    /// </summary>
    public static class ClockUtility {

        /// <summary>
        /// 获取时间戳：自 1970-01-01 00:00:00 UTC 起的毫秒数。未指定类型的时间按本地时间处理。
        /// </summary>
        public static long Stamp(this DateTime value) { return new DateTimeOffset(value).ToUnixTimeMilliseconds(); }
    }
}
