<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Label id="lblAllCodes" runat="server" Text="This group shows all codes." />
