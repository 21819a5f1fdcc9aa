using System.Collections.Generic;
using System.IO;
using Xunit;
namespace BELLERIO.Tests
{
    public class ZzSalesDebug
    {
        [Fact]
        public void ZzSalesDebugQuote()
        {
            var c = WebClient.LoggedIn();
            c.Get("/Sales/SalesQuotation.aspx"); File.WriteAllText("/tmp/sal/q1.html", c.Html);
            c.PostBack("txtPOS", "", new Dictionary<string,string>{{"txtPOS","1"},{"txtQuotationDate","14/12/2026"}}); File.WriteAllText("/tmp/sal/q2.html", c.Html);
        }
    }
}
