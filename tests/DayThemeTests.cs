/*
 * Integration tests that fetch the example page over HTTP and check the markup rendered for each
 * themed control. Most tests take a fresh copy of the page and use Section to cut out the HTML
 * under one <h3> heading, so an assertion only matches inside that control's example. SignIn is
 * the one flow that keeps state: it uses its own cookie-keeping client, reads the hidden form
 * fields from a GET and posts them back with the login fields. The site must already be running at
 * the address in PageUrl.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// Requests the example page from the site that start.sh serves (DAY_URL names it) and checks the
// markup that each skin of ASP.Day gives its controls.
public class DayThemeTests
{
    static readonly Uri PageUrl = new(Environment.GetEnvironmentVariable("DAY_URL")
        ?? "http://127.0.0.1:8080/FENTARO/Default.aspx");

    /// <summary>
    /// Shared by every test. SignIn builds its own client so that login cookies stay out of this
    /// one.
    /// </summary>
    static readonly HttpClient Client = new();

    /// <summary>
    /// Each call sends a new GET, so no test reads a page string left over from another test.
    /// </summary>
    static Task<string> Page() => Client.GetStringAsync(PageUrl);

    // The part of the page under the example's <h3>heading</h3>, up to the next heading.
    static string Section(string page, string heading)
    {
        // The search is ordinal and must match the exact heading text. "GridView" finds only
        // "<h3>GridView</h3>", not the headings with a SkinID, because "</h3>" must follow
        // straight after the text.
        int start = page.IndexOf($"<h3>{heading}</h3>", StringComparison.Ordinal);
        Assert.True(start >= 0, $"no section {heading}");
        // Starting at start + 4 skips this heading's own "<h3>". When no later heading is found
        // (-1), the section runs to the end of the page.
        int end = page.IndexOf("<h3>", start + 4, StringComparison.Ordinal);
        return page[start..(end < 0 ? page.Length : end)];
    }

    [Fact]
    public async Task PageLinksTheStylesheetThatDefinesTheSkinClasses()
    {
        Assert.Contains("<link href=\"App_Themes/Day/day.css\" type=\"text/css\" rel=\"stylesheet\" />", await Page());
        using var response = await Client.GetAsync(new Uri(PageUrl, "App_Themes/Day/day.css"));
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("text/css", response.Content.Headers.ContentType?.MediaType);
        var css = await response.Content.ReadAsStringAsync();
        // The pattern needs a dot, the class name, a word boundary, then only non-brace characters
        // before "{". So ".rowStyle {" passes, while ".rowStyleX {" fails at the boundary.
        foreach (var name in new[] { "rowStyle", "altRowStyle", "table-style", "header-style", "row-style", "alternating-row-style" })
            Assert.Matches(@"\." + name + @"\b[^{}]*\{", css);
        // The header-style declarations must appear in this order with these values, but any
        // whitespace is allowed between them.
        Assert.Matches(@"\.header-style\s*\{\s*background-color:\s*#525252;\s*color:\s*Gold;\s*font-weight:\s*bold;\s*font-size:\s*10pt;", css);
    }

    [Fact]
    public async Task GridViewWithoutSkinIdGetsTheDefaultSkin()
    {
        var grid = Section(await Page(), "GridView");
        Assert.Contains("cellpadding=\"4\" rules=\"all\"", grid);
        Assert.Contains("style=\"color:#333333;width:100%;border-collapse:collapse;\"", grid);
        // The default skin writes the header style inline, while data rows get only class names.
        Assert.Contains("<tr style=\"background-color:#525252;color:Gold;font-weight:bold;font-size:10pt;\">", grid);
        Assert.Contains("<tr class=\"rowStyle\">", grid);
        Assert.Contains("<tr class=\"altRowStyle\">", grid);
    }

    [Fact]
    public async Task ArchivedGridViewUsesTheHyphenatedClasses()
    {
        var grid = Section(await Page(), "GridView SkinID=\"archived\"");
        // The archived skin moves the table's look into the table-style class, but the inline
        // colour and width stay.
        Assert.Contains("<table class=\"table-style\" cellspacing=\"0\" cellpadding=\"4\" rules=\"all\"", grid);
        Assert.Contains("style=\"color:#333333;width:100%;border-collapse:collapse;\"", grid);
        Assert.Contains("<tr class=\"header-style\">", grid);
        Assert.Contains("<tr class=\"row-style\">", grid);
        Assert.Contains("<tr class=\"alternating-row-style\">", grid);
    }

    [Fact]
    public async Task SideTableGridViewHasALightHeader()
    {
        var grid = Section(await Page(), "GridView SkinID=\"sideTable\"");
        Assert.Contains("style=\"color:#333333;width:100%;border-collapse:collapse;\"", grid);
        Assert.Contains("<tr style=\"background-color:#E9E9E9;color:Black;font-weight:bold;\">", grid);
        Assert.Contains("<tr class=\"rowStyle\">", grid);
        Assert.Contains("<tr class=\"altRowStyle\">", grid);
    }

    [Fact]
    public async Task PagerViewGridViewShowsItsPagerAboveAndBelowTheRows()
    {
        var grid = Section(await Page(), "GridView SkinID=\"PagerView\"");
        var pager = "<tr align=\"center\" style=\"background-color:#CCCCEE;border-color:#FFC080;border-style:Dotted;"
            + "color:White;font-family:Verdana;font-size:Smaller;\">";
        // Asserting a range from 0 up fails when the header is missing (-1), before the order
        // checks use it.
        var header = grid.IndexOf("<tr style=\"background-color:#525252;color:White;font-weight:bold;\">", StringComparison.Ordinal);
        Assert.InRange(header, 0, grid.Length);
        // The first pager row must come before the header, so it is the pager above the rows.
        Assert.InRange(grid.IndexOf(pager, StringComparison.Ordinal), 0, header);
        // The last pager row must come after the last row that has a class attribute, so it is the
        // pager below the rows.
        Assert.InRange(grid.LastIndexOf(pager, StringComparison.Ordinal), grid.LastIndexOf("<tr class=", StringComparison.Ordinal), grid.Length);
        Assert.Contains("<tr class=\"rowStyle\">", grid);
        Assert.Contains("<tr class=\"altRowStyle\">", grid);
    }

    [Fact]
    public async Task SideListDataListGetsItsHeaderAndRowClasses()
    {
        var list = Section(await Page(), "DataList SkinID=\"sideList\"");
        Assert.Contains("cellpadding=\"4\" rules=\"all\" border=\"1\" style=\"color:#333333;width:100%;border-collapse:collapse;\"", list);
        // The header cell text "Agents" and the two item texts pin the order: the first item gets
        // rowStyle and the second gets altRowStyle.
        Assert.Contains("<td style=\"background-color:#E9E9E9;color:#5D7B9D;font-weight:bold;\">Agents</td>", list);
        Assert.Contains("<td class=\"rowStyle\">Ada, Lyon</td>", list);
        Assert.Contains("<td class=\"altRowStyle\">Ben, Oslo</td>", list);
    }

    [Fact]
    public async Task LoginGetsTheDefaultSkin()
    {
        var login = Section(await Page(), "Login");
        Assert.Contains("cellpadding=\"4\" style=\"background-color:#F7F6F3;border-color:#525252;border-width:1px;border-style:Solid;"
            + "color:#333333;font-family:Verdana;", login);
        Assert.Contains("style=\"background-color:#525252;color:White;font-weight:bold;\">Log In</td>", login);
        // The expected text ends at "0.8", so any digits or unit after it still match.
        Assert.Contains("id=\"Login1_LoginButton\" style=\"background-color:#FFFBFF;border-color:#CCCCCC;border-width:1px;"
            + "border-style:Solid;color:#284775;font-family:Verdana;font-size:0.8", login);
    }

    [Fact]
    public async Task ChangePasswordShowsTheUserNameFieldAtFullWidth()
    {
        var change = Section(await Page(), "ChangePassword");
        Assert.Contains("style=\"background-color:#F7F6F3;border-color:#E6E2D8;border-width:1px;border-style:Solid;width:100%;", change);
        Assert.Contains("id=\"ChangePassword1_ChangePasswordContainerID_UserName\"", change);
        Assert.Contains("style=\"background-color:#525252;color:White;font-weight:bold;\">Change Your Password</td>", change);
        Assert.Contains("style=\"background-color:White;border-color:#C5BBAF;border-width:1px;border-style:Solid;color:#1C5E55;", change);
    }

    [Fact]
    public async Task LabelsGetTheSkinOfTheirSkinId()
    {
        var page = await Page();
        Assert.Contains("<span id=\"PlainLabel\" style=\"color:#525252;font-family:Verdana;font-weight:bold;font-size:10pt;\">", page);
        Assert.Contains("<span id=\"HeaderLabel\" style=\"color:Gold;font-family:Verdana;font-weight:bold;font-size:10pt;\">", page);
        Assert.Contains("<span id=\"CaptionLabel\" style=\"color:#525252;font-family:Verdana;font-weight:bold;font-size:12pt;\">", page);
        Assert.Contains("<span id=\"AgentLabel\" style=\"background-color:#525252;color:Gold;font-family:Verdana;font-weight:bold;font-size:10pt;\">", page);
    }

    [Fact]
    public async Task SigningInShowsTheUserOnlyWithTheRightPassword()
    {
        // "day" is the password that should work for user demo; the name then shows in LoginName1.
        var signedIn = await SignIn("day");
        Assert.Contains("<span id=\"LoginName1\" style=\"color:Gold;font-weight:bold;font-size:9pt;\">demo</span>", signedIn);
        Assert.Contains(">Logout</a>", signedIn);

        // With a wrong password, LoginName1 must not render and the status link still offers
        // Login.
        var refused = await SignIn("night");
        Assert.DoesNotContain("id=\"LoginName1\"", refused);
        Assert.Contains(">Login</a>", refused);
    }

    // Posts the Login control back as a browser would, keeping the cookies, and returns the page.
    static async Task<string> SignIn(string password)
    {
        // The cookie container keeps any cookies from the GET and the post and sends them with
        // later requests from this client.
        using var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        var page = await client.GetStringAsync(PageUrl);
        // Expects the id attribute before value. If nothing matches, Groups[1].Value is an empty
        // string, and that empty value is posted.
        string Hidden(string name) => Regex.Match(page, $"id=\"{name}\" value=\"([^\"]*)\"").Groups[1].Value;
        // The button's name and value are posted so the server handles the request as a click on
        // Login1's button.
        var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["__VIEWSTATE"] = Hidden("__VIEWSTATE"),
            ["__EVENTVALIDATION"] = Hidden("__EVENTVALIDATION"),
            ["Login1$UserName"] = "demo",
            ["Login1$Password"] = password,
            ["Login1$LoginButton"] = "Log In",
        });
        using var response = await client.PostAsync(PageUrl, form);
        // The body is returned whatever the status code, so the assertions in the test decide the
        // outcome.
        return await response.Content.ReadAsStringAsync();
    }
}
