using System.Collections.Generic;
using System.IO;
using Xunit;
namespace BELLERIO.Tests
{
    public class ZzSalesDebug
    {
        static Dictionary<string, string> D(params string[] kv) { var d = new Dictionary<string, string>(); for (var i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1]; return d; }
        [Fact]
        public void ZzSalesDebugQuote()
        {
            var c = WebClient.LoggedIn(); int n = 0;
            void S() { File.WriteAllText("/tmp/sal/q" + (n++) + ".html", c.Html); }
            c.Get("/Sales/SalesQuotation.aspx"); S();
            c.PostBack("txtPOS", "", D("txtPOS", "1", "txtQuotationDate", "14/12/2026", "txtCustomer", "cust", "txtRefDate", "14/12/2026")); S();
            c.PostBack("txtName", "", D("txtName", "SA639328440037714460")); S();
            c.PostBack("txtQty", "", D("txtQty", "3")); S();
            c.Click("lblSave"); S();
            c.Click("btnAdd"); S();
        }
    }
}
