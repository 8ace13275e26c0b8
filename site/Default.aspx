<%@ Page Language="C#" Theme="Day" %>
<script runat="server">
    void Login1_Authenticate(object sender, AuthenticateEventArgs e)
    {
        e.Authenticated = FormsAuthentication.Authenticate(Login1.UserName, Login1.Password);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Day theme</title>
</head>
<body>
    <form id="form1" runat="server">
        <div style="background-color:#525252;padding:4px">
            <asp:Label ID="HeaderLabel" runat="server" SkinID="PageHeader" Text="Day theme" />
            <asp:LoginName ID="LoginName1" runat="server" />
            <asp:LoginStatus ID="LoginStatus1" runat="server" />
        </div>

        <p><asp:Label ID="PlainLabel" runat="server" Text="A label without SkinID" /></p>
        <p><asp:Label ID="CaptionLabel" runat="server" SkinID="PageCaption" Text="PageCaption" /></p>
        <p><asp:Label ID="AgentLabel" runat="server" SkinID="AgentCaption" Text="AgentCaption" /></p>

        <asp:XmlDataSource ID="Agents" runat="server" XPath="agents/agent">
            <Data>
                <agents>
                    <agent name="Ada" city="Lyon" />
                    <agent name="Ben" city="Oslo" />
                    <agent name="Cleo" city="Porto" />
                </agents>
            </Data>
        </asp:XmlDataSource>

        <h3>GridView</h3>
        <asp:GridView ID="DefaultGrid" runat="server" DataSourceID="Agents" />
        <h3>GridView SkinID="archived"</h3>
        <asp:GridView ID="ArchivedGrid" runat="server" DataSourceID="Agents" SkinID="archived" />
        <h3>GridView SkinID="sideTable"</h3>
        <asp:GridView ID="SideTableGrid" runat="server" DataSourceID="Agents" SkinID="sideTable" />
        <h3>GridView SkinID="PagerView"</h3>
        <asp:GridView ID="PagerGrid" runat="server" DataSourceID="Agents" SkinID="PagerView" AllowPaging="true" PageSize="2" />

        <h3>DataList SkinID="sideList"</h3>
        <asp:DataList ID="SideList" runat="server" DataSourceID="Agents" SkinID="sideList">
            <HeaderTemplate>Agents</HeaderTemplate>
            <ItemTemplate><%# XPath("@name") %>, <%# XPath("@city") %></ItemTemplate>
        </asp:DataList>

        <h3>Login</h3>
        <asp:Login ID="Login1" runat="server" OnAuthenticate="Login1_Authenticate" />
        <h3>ChangePassword</h3>
        <asp:ChangePassword ID="ChangePassword1" runat="server" />
    </form>
</body>
</html>
