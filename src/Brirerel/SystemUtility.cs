/*
 * Appends a Ctrl+C hint to the console title once and, given a callback, lets it decide whether
 * Ctrl+C ends the process.
 */
using System;

namespace Brirerel {

    public class SystemUtility {

        public static void SetConsoleCtrlCancel(Func<bool> exit) {
            // Change Title
            var title = Console.Title;
            if(!title.EndsWith(" - 按 CTRL + C 可安全退出")) {
                title = title + " - 按 CTRL + C 可安全退出";
                Console.Title = title; //适合 Console 应用程序的标题。
            }

            // Bind Event
            if(exit == null) return;
            // Cancel is set when exit returns false, so the process keeps running.
            Console.CancelKeyPress += (object s, ConsoleCancelEventArgs e) => { e.Cancel = !exit(); }; // 注册事件，监视用户输入的组合键
        }
    }
}
