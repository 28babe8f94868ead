/*
 * Logs in to the cloud account before each test, then checks what the overview, attack-analysis
 * and warning-center view models load, and posts one feedback form directly. Each view model loads
 * in the background after it is constructed, so every test first waits with WaitFor until a
 * collection the model fills is no longer null. The expected counts and dictionaries are what the
 * test server process returns for this account. The paging tests run PageNumSelectionCommand and
 * then read the page's rows and the page-style value that the same model sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CydeDex.ViewModels;
using Sellaro.WebAPI;
using Xunit;

namespace CydeDex.Tests
{
    public class CloudReportTests : ClientTest
    {
        /// <summary>
        /// This runs after the ClientTest constructor has reset the Messenger and built a new
        /// ViewModelLocator, so the login goes through a fresh shell. LoginCloud returns only once
        /// the main grid is unlocked.
        /// </summary>
        public CloudReportTests()
        {
            LoginCloud();
        }

        [Fact]
        public void Overview_ShowsTodaysFigures()
        {
            CloudViewModel model = new CloudViewModel();
            // The asserts below assume that PrologChartItems and ServerProLogList are already set
            // once TitleScoreItems is.
            WaitFor(() => model.TitleScoreItems != null);

            Assert.Equal(new Dictionary<string, int> { { "outline", 3 }, { "online", 10 }, { "unsafe", 3 }, { "warnlog", 4 }, { "prolog", 170 } }, model.TitleScoreItems);
            Assert.Equal(new Dictionary<string, int> { { "ddos", 120 }, { "cc", 35 }, { "sql", 8 }, { "xss", 5 }, { "webshell", 2 } }, model.PrologChartItems);
            Assert.Equal(5, model.ServerProLogList.Count);
        }

        [Fact]
        public void AttackAnalysis_ListsChartsAndPages()
        {
            CloudAnalysisCenterViewModel model = new CloudAnalysisCenterViewModel();
            WaitFor(() => model.ChartsPrologItems != null);

            Assert.Equal(10, model.AllProLogList.Count);
            Assert.Equal(new Dictionary<string, int> { { "ddos", 420 }, { "cc", 99 }, { "sql", 20 }, { "xss", 14 }, { "webshell", 42 } }, model.ChartsPrologItems);
            // Each row is keyed by alias plus time, so the second page can be checked to share no
            // row with the first.
            List<string> firstPage = model.AllProLogList.Select(log => log.alias + log.time).ToList();

            // A first page of 10 rows followed by a page of 3 means the list holds 13 entries in
            // all, and PrologPageShowStyle then reads 2.
            model.PageNumSelectionCommand.Execute(1);
            Assert.Equal(3, model.AllProLogList.Count);
            Assert.Empty(model.AllProLogList.Select(log => log.alias + log.time).Intersect(firstPage));
            Assert.Equal(2, model.PrologPageShowStyle);
        }

        [Fact]
        public void WarningCenter_ListsAndPages()
        {
            CloudWarnCenterViewModel model = new CloudWarnCenterViewModel();
            WaitFor(() => model.AllWarnsLogList != null);

            Assert.Equal(10, model.AllWarnsLogList.Count);
            Assert.Equal("cache-01", model.AllWarnsLogList[0].alias);

            model.PageNumSelectionCommand.Execute(1);
            Assert.Equal(2, model.AllWarnsLogList.Count);
            Assert.Equal(2, model.WarnlogPageShowStyle);

            // PageNextCommand followed by the same page selection again leaves 2 rows, but
            // WarnlogPageShowStyle changes to 1. The style value therefore depends on the paging
            // state and not only on the row count.
            model.PageNextCommand.Execute(1);
            model.PageNumSelectionCommand.Execute(1);
            Assert.Equal(2, model.AllWarnsLogList.Count);
            Assert.Equal(1, model.WarnlogPageShowStyle);
        }

        [Fact]
        public void Feedback_IsTakenByTheServer()
        {
            // As PageSubmit builds the form: Base64 of UTF-8, then escaped, so a '+' in it stays a '+'.
            Func<string, string> base64 = text => Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)));
            // The post goes straight through ApiHelper, with no view model involved. The OS and
            // runtime version strings fill os and framework, and only q_result is checked in the
            // reply.
            Dictionary<string, object> result = ApiHelper.RequestPost("a/transfer/feedback",
                string.Format("type={0}&detail={1}&contact_way={2}&os={3}&framework={4}",
                    base64("程序错误"), base64("希望支持批量导出"), base64("未填写"), base64(Environment.OSVersion.ToString()), base64(Environment.Version.ToString())));

            Assert.Equal("1", result["q_result"].ToString());
        }
    }
}
