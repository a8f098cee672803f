<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:EditBox id="ebMinimumBalance" runat="server" Bind="FeeType.MinimumBalance" />
