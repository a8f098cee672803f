<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Label id="lblNone" runat="server" Text="Choose a check type." />
