/*
 * Checks WcfCaller.Query_Button_Right against the endpoint in the test configuration. A granted
 * button answers 1 and a refused one answers 0, both with no exception. With the endpoint moved to
 * a closed port, the answer is 0 and an exception is handed to the callback.
 */
using System;
using System.IO;
using UploadIV.Classes;
using Xunit;

namespace UploadIV.Tests
{
    public class WcfCallerTests
    {
        /// <summary>
        /// Returns null unless the callback has run before Query_Button_Right returns.
        /// </summary>
        static Tuple<int, Exception> Query(string user, string button)
        {
            Tuple<int, Exception> got = null;
            WcfCaller.Query_Button_Right((right, e) => got = Tuple.Create(right, e), new object[] { user, button });
            return got;
        }

        [Fact]
        public void ServiceAnswersWhetherTheUserHasTheButton()
        {
            var granted = Query("operator1", "Setup");
            Assert.Null(granted.Item2);
            Assert.Equal(1, granted.Item1);
            var refused = Query("operator1", "Other");
            Assert.Null(refused.Item2);
            Assert.Equal(0, refused.Item1);
        }

        [Fact]
        public void ServiceDownHandsOnTheException()
        {
            // A domain of its own, whose config file points the endpoint at a closed port.
            var config = Path.GetTempFileName();
            // The configuration file is read per application domain, so the copy with port 1 only
            // takes effect in a new domain.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("127.0.0.1:8733", "127.0.0.1:1"));
            var domain = AppDomain.CreateDomain("down", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                // Domain data must cross the domain boundary, so the callback stores the int and
                // the exception's type name rather than the exception itself.
                domain.DoCallBack(QueryInDomain);
                Assert.Equal(0, domain.GetData("right"));
                Assert.NotNull(domain.GetData("error"));
            }
            finally
            {
                // Unloads the domain before deleting its configuration file.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        static void QueryInDomain()
        {
            var got = Query("operator1", "Setup");
            AppDomain.CurrentDomain.SetData("right", got.Item1);
            AppDomain.CurrentDomain.SetData("error", got.Item2?.GetType().FullName);
        }
    }
}
