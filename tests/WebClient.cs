using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace BELLERIO.Tests
{
    /// <summary>
    /// Drives the started program as a browser does (with a browser's user agent): keeps the session cookie, reads the form of the
    /// page it has open (view state and every field's current value) and posts it back with changes.
    /// Fields are named by control ID; the client finds their full names (ctl00$ContentPlaceHolder1$...).
    /// </summary>
    public class WebClient
    {
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("BELLERIO_URL") ?? "http://127.0.0.1:8080";
        public const string AdminUser = "admin", AdminPassword = "admin123";

        private readonly HttpClient http;
        public string Html { get; internal set; } = "";
        public Uri Url { get; internal set; }

        public WebClient()
        {
            http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true }) { BaseAddress = new Uri(BaseUrl) };
            http.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/131.0 Safari/537.36");
        }

        public static WebClient LoggedIn(string user = AdminUser, string password = AdminPassword)
        {
            var client = new WebClient();
            client.Get("/Login.aspx");
            client.Click("btnLogin", new Dictionary<string, string> { ["txtUsername"] = user, ["txtPassword"] = password });
            return client;
        }

        public string Get(string path)
        {
            return Read(http.GetAsync(path).Result);
        }

        /// <summary>Posts the open form back as a click on the button with this ID.</summary>
        public string Click(string buttonId, IDictionary<string, string> changes = null)
        {
            var fields = Fields(changes);
            var button = FullName(buttonId);
            fields[button] = Attr(Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(button) + "\"[^>]*>").Value, "value") ?? buttonId;
            return Post(fields);
        }

        /// <summary>Posts the open form back as __doPostBack(target, argument) does (link buttons, grids, auto post-back).</summary>
        public string PostBack(string targetId, string argument = "", IDictionary<string, string> changes = null)
        {
            var fields = Fields(changes);
            fields["__EVENTTARGET"] = targetId.Contains("$") ? targetId : FullName(targetId);
            fields["__EVENTARGUMENT"] = argument;
            return Post(fields);
        }

        /// <summary>The first __doPostBack target on the page whose name contains this part (e.g. a link in a grid row).</summary>
        public string Target(string namePart)
        {
            return Regex.Matches(WebUtility.HtmlDecode(Html), @"__doPostBack\('([^']+)'").Cast<Match>().Select(m => m.Groups[1].Value)
                .Concat(Regex.Matches(Html, "name=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value))
                .First(n => n.Contains(namePart));
        }

        /// <summary>The text of the messages that Common.ShowMessage put on the page.</summary>
        public string Messages => string.Join("\n", Regex.Matches(Html, @"ShowMessage\('([^']*)','(\w+)'\)").Cast<Match>().Select(m => m.Groups[2].Value + ": " + Regex.Unescape(m.Groups[1].Value)));

        /// <summary>The form changes as name, value pairs: D("txtQty", "2", "txtBatchNo", "B1").</summary>
        public static Dictionary<string, string> D(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            for (var i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        /// <summary>Posts the open form back as a click on the image button whose name contains this part (with the click position).</summary>
        public string ClickImage(string namePart)
        {
            var name = Target(namePart);
            return PostBack("", "", D(name + ".x", "1", name + ".y", "1"));
        }

        /// <summary>The cell texts of each data row of a grid (the rows with a Select link).</summary>
        public List<string[]> Rows(string gridId)
        {
            var table = Regex.Match(Html, "<table[^>]*id=\"[^\"]*" + gridId + "\"[^>]*>(.*?)</table>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Where(r => r.Value.Contains("Select$"))
                .Select(r => Regex.Matches(r.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                    .Select(td => WebUtility.HtmlDecode(Regex.Replace(td.Groups[1].Value, "<[^>]+>", "")).Trim()).ToArray()).ToList();
        }

        /// <summary>The index of the grid's first data row with a cell of this text (-1 if none).</summary>
        public int RowOf(string gridId, string text) => Rows(gridId).FindIndex(r => r.Contains(text));

        public string Value(string id) => Fields(null).TryGetValue(FullName(id), out var v) ? v : null;

        /// <summary>The options (value, text) of a drop-down list.</summary>
        public List<KeyValuePair<string, string>> Options(string id)
        {
            var select = Regex.Match(Html, "<select[^>]*name=\"" + Regex.Escape(FullName(id)) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(select, "<option[^>]*value=\"([^\"]*)\"[^>]*>(.*?)</option>", RegexOptions.Singleline).Cast<Match>()
                .Select(m => new KeyValuePair<string, string>(WebUtility.HtmlDecode(m.Groups[1].Value), WebUtility.HtmlDecode(m.Groups[2].Value).Trim())).ToList();
        }

        public string FullName(string id)
        {
            if (id.Contains("$")) return id;
            var names = Regex.Matches(Html, "name=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value)
                .Concat(Regex.Matches(WebUtility.HtmlDecode(Html), @"__doPostBack\('([^']+)'").Cast<Match>().Select(m => m.Groups[1].Value));
            return names.FirstOrDefault(n => n == id || n.EndsWith("$" + id)) ?? id;
        }

        private Dictionary<string, string> Fields(IDictionary<string, string> changes)
        {
            var form = Regex.Match(Html, "<form.*?</form>", RegexOptions.Singleline).Value;
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(form, "<input[^>]*>"))
            {
                var name = Attr(input.Value, "name");
                var type = (Attr(input.Value, "type") ?? "text").ToLowerInvariant();
                if (name == null || type == "submit" || type == "button" || type == "image") continue;
                if ((type == "checkbox" || type == "radio") && !input.Value.Contains("checked")) continue;
                fields[name] = Attr(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match select in Regex.Matches(form, "<select[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var options = Regex.Matches(select.Groups[1].Value, "<option[^>]*>").Cast<Match>().Select(m => m.Value).ToList();
                var chosen = options.FirstOrDefault(o => o.Contains("selected")) ?? options.FirstOrDefault();
                if (chosen != null) fields[Attr(select.Value, "name")] = Attr(chosen, "value") ?? "";
            }
            foreach (Match area in Regex.Matches(form, "<textarea[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            {
                fields[Attr(area.Value, "name")] = WebUtility.HtmlDecode(area.Groups[1].Value.TrimStart('\r', '\n'));
            }
            fields["__EVENTTARGET"] = "";
            fields["__EVENTARGUMENT"] = "";
            foreach (var change in changes ?? new Dictionary<string, string>())
            {
                var name = FullName(change.Key);
                if (change.Value == null) fields.Remove(name); else fields[name] = change.Value;
            }
            return fields;
        }

        private string Post(Dictionary<string, string> fields)
        {
            var action = WebUtility.HtmlDecode(Attr(Regex.Match(Html, "<form[^>]*>").Value, "action") ?? "");
            var target = new Uri(Url, action);
            return Read(http.PostAsync(target, new FormUrlEncodedContent(fields)).Result);
        }

        private string Read(HttpResponseMessage response)
        {
            Url = response.RequestMessage.RequestUri;
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }

        private static string Attr(string tag, string name)
        {
            var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }
    }
}
